using System.Windows.Controls;

namespace BootstrapperApp.View;

/// <summary>
/// Interaction logic for FeaturesView.xaml
/// </summary>
public partial class FeaturesView : ContentControl
{
    /// <summary>
    /// Only loads the markup; this view carries no behaviour itself.
    /// </summary>
    public FeaturesView()
    {
        InitializeComponent();
    }
}
