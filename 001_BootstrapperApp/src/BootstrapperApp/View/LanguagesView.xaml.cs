using System.Windows.Controls;

namespace BootstrapperApp.View;

/// <summary>
/// Interaktionslogik für LanguagesView.xaml
/// </summary>
public partial class LanguagesView : ContentControl
{
    public LanguagesView()
    {
        // Loads LanguagesView.xaml; must run before its content is used.
        InitializeComponent();
    }
}
