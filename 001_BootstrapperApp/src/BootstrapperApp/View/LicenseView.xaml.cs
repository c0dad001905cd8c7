using System.Windows.Controls;

namespace BootstrapperApp.View;

/// <summary>
/// Interaktionslogik für LicenseView.xaml
/// </summary>
public partial class LicenseView : ContentControl
{
    public LicenseView()
    {
        // Loads LicenseView.xaml; must run before its content is used.
        InitializeComponent();
    }
}
