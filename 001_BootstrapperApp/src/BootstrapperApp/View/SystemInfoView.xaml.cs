using System.Windows.Controls;

namespace BootstrapperApp.View;

/// <summary>
/// Interaction logic for SystemInfoView.xaml
/// </summary>
public partial class SystemInfoView : ContentControl
{
    /// <summary>
    /// Only loads the markup; this view carries no behaviour itself.
    /// </summary>
    public SystemInfoView()
    {
        InitializeComponent();
    }
}
