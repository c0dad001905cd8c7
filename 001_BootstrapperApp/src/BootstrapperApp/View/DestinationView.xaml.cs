using System.Windows.Controls;

namespace BootstrapperApp.View;

/// <summary>
/// Interaction logic for DestinationView.xaml
/// </summary>
public partial class DestinationView : ContentControl
{
    /// <summary>
    /// Only loads the markup; this view carries no behaviour itself.
    /// </summary>
    public DestinationView()
    {
        InitializeComponent();
    }
}
