using BootstrapperApp.RelayCommand;
using System.Windows.Controls;

namespace BootstrapperApp.View;

/// <summary>
/// Interaction logic for ComponentsView.xaml
/// </summary>
public partial class ComponentsView : ContentControl
{
    /// <summary>
    /// Only loads the markup; this view has no logic of its own.
    /// </summary>
    public ComponentsView()
    {
        InitializeComponent();
    }
}
