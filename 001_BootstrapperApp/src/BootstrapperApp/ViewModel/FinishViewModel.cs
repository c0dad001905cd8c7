/*
 * Backs the last wizard page: it shows the final installation state and the components that
 * failed, and closes the installer when the user moves on. A command collects the bundle's log
 * files and zips them to a location picked in a save dialog. Its button text starts as "Close" and
 * is replaced by the localized close string once a language message arrives.
 */
using static BootstrapperApp.Installer.WiXBoostrapperApp;
using BootstrapperApp.Model;
using BootstrapperApp.RelayCommand;
using BootstrapperApp.Services.IOService;
using BootstrapperApp.Services.LogService;
using BootstrapperApp.Services.ZipService;
using Caliburn.Micro;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BootstrapperApp.ViewModel
{
    internal class FinishViewModel : BaseViewModel
    {
        private readonly IIOService _ioService;
        private readonly IEventAggregator _eventAggregator;
        private IEnumerable<Component> _components;
        public ICommand SaveLogsCommand => new RelayCommand.RelayCommand(SaveLogs);

        public FinishViewModel(IEventAggregator eventAggregator)
        {
            PageName = "Finish";
            PageId = "LM_FINISH";

            NextStepAction = "Close";

            _ioService = new IOService();

            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);
        }

        /// <summary>
        /// Read from the model on each access, so it reflects the state set by the installation
        /// page.
        /// </summary>
        public InstallationState FinalInstallationState => WiXBaModel.InstallState;

        public override bool CanExecute()
        {
            return true;
        }

        public override void PerformPageSteps()
        {
            WiXBaModel.CloseInstaller();
        }

        /// <summary>
        /// Filtered again on each read; an install with no failures yields an empty sequence.
        /// </summary>
        public IEnumerable<Component> Components => WiXBaModel.ComponentsToInstall.Where(a => a.ComponentState == ComponentState.Failed);

        private void SaveLogs(object param)
        {
            try
            {
                // The log folder is taken from the engine's WixBundleLog path, so the other logs
                // are looked for next to the bundle log.
                var logDirectory = Path.GetDirectoryName(WiXBaModel.Engine.GetVariableString("WixBundleLog"));

                var logService = new LogService();
                // Spaces in the installer name become underscores, e.g. "My App" matches logs
                // under "My_App" and suggests "My_App_logs.zip" below.
                List<string> logs = logService.GetLogFiles(logDirectory, WiXBaModel.InstallerName.Replace(" ", "_"));

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "Zip file (*.zip)|*.zip|All files (*.*)|*.*";
                saveFileDialog.FileName = WiXBaModel.InstallerName.Replace(" ", "_") + "_logs.zip";
                saveFileDialog.RootDirectory = "C:\\";
                saveFileDialog.InitialDirectory = "C:\\";

                // A cancelled dialog returns false or null, and nothing is written.
                if (saveFileDialog.ShowDialog() == true)
                {
                    ZipService zipService = new ZipService();
                    zipService.ZipFiles(logs.ToArray(), saveFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                // The exception is printed, then rethrown to the caller.
                Console.WriteLine(ex);
                throw;
            }
        }

        public override Task HandleAsync(Model.Language message, CancellationToken cancellationToken)
        {
            NextStepAction = Application.Current?.TryFindResource("IDS_CLOSE")?.ToString() ?? "";
            return Task.CompletedTask;
        }
    }
}
