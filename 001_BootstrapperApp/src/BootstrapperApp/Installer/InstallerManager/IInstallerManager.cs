using BootstrapperApp.Model;

namespace BootstrapperApp.Installer.InstallerManager
{
    /// <summary>
    /// What the pages ask of the installation: the components to offer and its start.
    /// </summary>
    internal interface IInstallerManager
    {
        List<Component> GetComponents();
        void StartInstallation();
    }
}
