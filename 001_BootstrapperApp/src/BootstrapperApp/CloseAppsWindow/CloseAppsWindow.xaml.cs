using System.Windows;

namespace BootstrapperApp.CloseAppsWindow;

/// <summary>
/// Lists the running applications that block the installation. ShowDialog gives true when the user confirms
/// they are closed (Continue), false on Cancel or when the window is closed.
/// </summary>
public partial class CloseAppsWindow : Window
{
    public CloseAppsWindow(List<string> applications)
    {
        InitializeComponent();
        ApplicationsList.ItemsSource = applications;
    }

    private void OnContinue(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }
}
