/*
 * Backs the summary page, whose Next action starts the installation. Components and Prerequisities
 * are recomputed from the shared WiXBaModel on every read. PerformPageSteps first stops a full-UI
 * run when there is nothing to install. It then looks for running processes that the selected
 * components require to be stopped, offers to close them, and retries. Finally it hands off to an
 * InstallerManager built over the same WiXBaModel. A Language message only updates the Install
 * button text.
 */
using BootstrapperApp.Installer.InstallerManager;
using static BootstrapperApp.Installer.WiXBoostrapperApp;
using BootstrapperApp.Model;
using Caliburn.Micro;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using WixToolset.BootstrapperApplicationApi;

namespace BootstrapperApp.ViewModel
{
    internal class SummaryViewModel : BaseViewModel
    {
        private readonly IInstallerManager _installerManager;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The page subscribes to the shared aggregator and creates its own InstallerManager over
        /// WiXBaModel.
        /// </summary>
        public SummaryViewModel(IEventAggregator eventAggregator)
        {
            PageName = "Summary";
            PageId = "LM_SUMMARY";
            NextStepAction = "Install";
            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);
            _installerManager = new Installer.InstallerManager.InstallerManager(WiXBaModel);
            _components = new ObservableCollection<Component>();
            _prerequisities = new ObservableCollection<Component>();
        }
        public override bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// With nothing to install, a full-UI run shows an error and closes the installer, and
        /// nothing is installed.
        /// </summary>
        public override void PerformPageSteps()
        {
            // Nothing to install means the selection is empty, or every selected component was
            // detected as Obsolete.
            if (Components.All(a => a.DetectedState == WixToolset.BootstrapperApplicationApi.PackageState.Obsolete)
                || Components.Count == 0)
            {
                // Outside Display.Full this block does nothing, and execution goes on to the
                // process check and installation.
                if (WiXBaModel.Command.Display == WixToolset.BootstrapperApplicationApi.Display.Full)
                {
                    var installerAlreadyInstalledMessage = Application.Current?.TryFindResource("IDS_INSTALLER_ALREADY_INSTALLED")?.ToString() ?? string.Empty;           
                    if (MessageBox.Show(installerAlreadyInstalledMessage, WiXBaModel.InstallerName
                        , MessageBoxButton.OK, MessageBoxImage.Error) == MessageBoxResult.OK)
                    {
                        WiXBaModel.CloseInstaller();
                        return;
                    }
                }
            }

            // Installation starts only when no blocking process is running.
            var processState = IsSomeApplicationRunningThatDeniesStartInstallation();
            if (processState.isProcess == false)
            {
                _installerManager.StartInstallation();
            }
            else
            {
                // A true dialog result reruns the whole method, so both the nothing-to-install
                // check and the process check repeat. This continues until no blocking process is
                // left or the user declines. Any other result closes the installer.
                if (new CloseAppsWindow.CloseAppsWindow(processState.processNames).ShowDialog() == true)
                {
                    PerformPageSteps();
                }
                else
                {
                    WiXBaModel.CloseInstaller();
                }
            }
        }

        /// <summary>
        /// Collects the component names, not the process names, of selected components whose
        /// configured process has at least one running instance. For example, two components that
        /// name the same running process add two entries.
        /// </summary>
        private (bool isProcess, List<string> processNames) IsSomeApplicationRunningThatDeniesStartInstallation()
        {
            List<string> processList = new List<string>();
            foreach (var component in Components)
            {
                if (!string.IsNullOrEmpty(component.ProcessNameThatNeedsToBeStoppedBeforeInstallationBegin))
                {
                    if (Process.GetProcessesByName(component.ProcessNameThatNeedsToBeStoppedBeforeInstallationBegin).Length > 0)
                    {
                        processList.Add(component.Name);
                    }
                }
            }

            return (processList.Count > 0, processList);
        }

        public ObservableCollection<Component> Components
        {
            get
            {
                // Only components requested above Cache that are not suite items count as
                // selected. A new collection is built on every read.
                return new ObservableCollection<Component>(WiXBaModel.Components
                    .Where(a => a.RequestState > RequestState.Cache && a.IsSuiteItem == false));
            }
            set
            {
                _components = value;
                OnPropertyChanged(nameof(Components));
            }
        }
        private ObservableCollection<Component> _components;


        public ObservableCollection<Component> Prerequisities
        {
            get
            {
                // The two SQL Server 2022 Express packages drop out of the list only when
                // RM_ServerFeature exists and is unchecked. Otherwise every prerequisite not yet
                // installed is listed.
                var rmServer = WiXBaModel.Components.FirstOrDefault(a => a.PackageId.Equals("RM_ServerFeature"));
                if (rmServer is not null)
                {
                    if (rmServer.Checked)
                    {
                        return new ObservableCollection<Component>(WiXBaModel.Components
                           .Where(a => a.IsAlreadyInstalled == false && a.IsPrerequisite));
                    }
                    return new ObservableCollection<Component>(WiXBaModel.Components
                           .Where(a => a is not null && a.IsAlreadyInstalled == false && a.IsPrerequisite 
                               && !a.PackageId.Equals("sqlServer2022Express") && !a.PackageId.Equals("sqlServer2022ExpressCu")));
                }
                return new ObservableCollection<Component>(WiXBaModel.Components
                    .Where(a => a.IsAlreadyInstalled == false && a.IsPrerequisite));
            }
            set
            {
                _prerequisities = new ObservableCollection<Component>(value);
                OnPropertyChanged(nameof(Prerequisities));
            }
        }
        private ObservableCollection<Component> _prerequisities;

        private void SetInstallationTimeForFeatures()
        {
            // Writes a localized time estimate onto each component in ComponentsToInstall.
            foreach (var feature in WiXBaModel.ComponentsToInstall)
            {
                feature.EstimatedInstallationTime = GetInstallationTimeForFeature(feature.PackageId);
            }
        }

        private string GetInstallationTimeForFeature(string componentId)
        {
            // Ids missing from the table get an empty string. Otherwise a time of 1 gives "1" plus
            // IDS_MINUTE, and any other value, such as 5 or 0, gives the number plus IDS_MINUTES.
            if (!Consts.Consts.EstimatedInstallationFeaturesTimeInMinutes.ContainsKey(componentId))
            {
                return "";
            }

            Consts.Consts.EstimatedInstallationFeaturesTimeInMinutes.TryGetValue(componentId, out int time);
            if (time == 1)
            {
                var unit = Application.Current?.TryFindResource("IDS_MINUTE")?.ToString() ?? string.Empty;
                return $"{time} {unit}";
            }
            else
            {
                var unit = Application.Current?.TryFindResource("IDS_MINUTES")?.ToString() ?? string.Empty;
                return $"{time} {unit}";
            }

        }

        public override Task HandleAsync(Language message, CancellationToken cancellationToken)
        {
            // Only the button text changes here. MainViewModel relabels PageName from PageId.
            NextStepAction = Application.Current?.TryFindResource("IDS_INSTALL")?.ToString() ?? string.Empty;
            return Task.CompletedTask;
        }
    }
}
