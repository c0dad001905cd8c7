using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using static BootstrapperApp.Installer.WiXBoostrapperApp;
using BootstrapperApp.Model;
using WixToolset.BootstrapperApplicationApi;

namespace BootstrapperApp.View;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        // The splash screen closes once the window has loaded.
        this.Loaded += (sender, e) =>
        {
            WiXBaModel.Engine.CloseSplashScreen();
        };
        InitializeComponent();
        // EnsureHandle creates the native handle without showing the window, so the engine gets
        // one even when the UI stays hidden.
        WiXBaModel.ViewWindowHandle = (new WindowInteropHelper(this)).EnsureHandle();
        if (WiXBaModel.Command.Display == Display.Full)
        {
            this.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Asks on every close. The answer is stored either way, and only Yes closes the installer; No keeps a shown
    /// window open, while a hidden one, which nobody could close later, still closes.
    /// </summary>
    private void OnClosing(object sender, CancelEventArgs e)
    {
        bool cancelInstall =
            MessageBox.Show(Application.Current?.TryFindResource("IDS_CANCEL_CONFIRMATION")?.ToString() ?? Constants.EMPTY_STRING, WiXBaModel.InstallerName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;

        WiXBaModel.IsInstallationCanceled = cancelInstall;
        e.Cancel = !cancelInstall && WiXBaModel.Command.Display == Display.Full;

        if (cancelInstall)
        {
            WiXBaModel.CloseInstaller();
        }
    }
}
