/*
 * Code-behind for the welcome page; its constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using static BootstrapperApp.Installer.WiXBoostrapperApp;

namespace BootstrapperApp.View;

/// <summary>
/// Interaction logic for WelcomeView.xaml
/// </summary>
public partial class WelcomeView : ContentControl
{
    public WelcomeView()
    {
        InitializeComponent();
    }
}
