using System.Windows.Controls;

namespace BootstrapperApp.View;

/// <summary>
/// Interaction logic for FinishView.xaml
/// </summary>
public partial class FinishView : ContentControl
{
    /// <summary>
    /// Only loads the markup; this view carries no behaviour itself.
    /// </summary>
    public FinishView()
    {
        InitializeComponent();
    }
}
