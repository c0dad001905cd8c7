using System.Windows.Controls;

namespace BootstrapperApp.View;

/// <summary>
/// Interaction logic for InstallationView.xaml
/// </summary>
public partial class InstallationView : ContentControl
{
    /// <summary>
    /// Only loads the markup; this view carries no behaviour itself.
    /// </summary>
    public InstallationView()
    {
        InitializeComponent();
    }
}
