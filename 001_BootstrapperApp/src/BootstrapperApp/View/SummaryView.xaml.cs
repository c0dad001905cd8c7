using System.Windows.Controls;

namespace BootstrapperApp.View;

/// <summary>
/// Interaction logic for SummaryView.xaml
/// </summary>
public partial class SummaryView : ContentControl
{
    /// <summary>
    /// Only loads the markup; this view carries no behaviour itself.
    /// </summary>
    public SummaryView()
    {
        InitializeComponent();
    }
}
