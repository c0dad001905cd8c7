using System.Windows;

namespace BootstrapperApp;

/// <summary>
/// Interaktionslogik für MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        // Loads MainWindow.xaml; named elements stay null until this has run.
        InitializeComponent();
    }
}
