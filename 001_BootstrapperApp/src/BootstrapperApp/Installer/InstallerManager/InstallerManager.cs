using BootstrapperApp.Model;
using WixToolset.BootstrapperApplicationApi;

namespace BootstrapperApp.Installer.InstallerManager
{
    internal class InstallerManager : IInstallerManager
    {
        private readonly WiXBootstrapperModel _model;

        public InstallerManager(WiXBootstrapperModel model)
        {
            _model = model;
        }

        /// <summary>
        /// The components that can still be installed: a package that detection found obsolete (a newer version is
        /// on the machine) is left out, so with a newer bundle installed at most the suite entry and the packages
        /// that newer bundle did not install remain.
        /// </summary>
        public List<Component> GetComponents()
        {
            return _model.Components.Where(c => c.DetectedState != PackageState.Obsolete).ToList();
        }

        /// <summary>
        /// Plans the command's action (install, or the uninstall a user drives from the wizard); the model applies
        /// the plan when it completes.
        /// </summary>
        public void StartInstallation()
        {
            _model.Plan(_model.Command.Action);
        }
    }
}
