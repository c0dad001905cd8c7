/*
 * Drives a WiX Burn bundle install from a WPF view through detect, plan and apply. It builds a
 * list of selectable components from the bundle's package info and handles engine events to turn
 * the user's and command line's choices into per-package request states. During planning it sums
 * the disk space the plan needs and, via PlannedPackage, collects the components that will run.
 * PlanComplete starts Apply at once, and ApplyComplete sets the final state and closes or shuts
 * down according to the display mode. Most state lives in a private BootstrapperModel. Progress
 * handlers read its cancel flag under a lock on this object so the engine can be told to stop at
 * any step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using BootstrapperApp.BundleInfoLoader;
using BootstrapperApp.Consts;
using BootstrapperApp.Helpers;
using BootstrapperApp.Installer;
using BootstrapperApp.Installer.EngineManager;
using WixToolset.BootstrapperApplicationApi;
using System.Windows.Interop;

namespace BootstrapperApp.Model
{
    /// <summary>
    /// Most properties forward to the private BootstrapperModel and raise a change notice only when
    /// the new value differs. Engine-backed properties read and write Burn variables directly.
    /// </summary>
    public class WiXBootstrapperModel : BaseModel
    {
        /// <summary>
        /// Holds one entry per bundle package, plus a synthetic RmSuite entry at the front when any
        /// suite member exists; PlanPackageBegin finds entries by PackageId.
        /// </summary>
        public ObservableCollection<Component> Components { get; private set; }
        /// <summary>
        /// Two option entries that match no bundle package; PlanPackageBegin reads the Checked flag
        /// of AUTOUPDATE_FEATURE to decide the upgrade service.
        /// </summary>
        public ObservableCollection<Component> Features { get; private set; }

        /// <summary>
        /// Recomputed on every read, so it reflects the server feature's Checked flag at that
        /// moment; nothing here raises a change notice for it.
        /// </summary>
        public bool ShowSqlServerInSystemInfoAndFeatures => ShouldShowSqlSystemInfoAndFeatures();

        private bool ShouldShowSqlSystemInfoAndFeatures()
        {
            var serverFeature = Components.FirstOrDefault(c => c.PackageId.Equals("RM_ServerFeature"));

            return serverFeature != null && serverFeature.Checked;
        }

        /// <summary>
        /// Filled by PlannedPackage in planned execution order and emptied by Plan; PlanComplete
        /// and ApplyComplete walk it to set component states.
        /// </summary>
        public ObservableCollection<Component> ComponentsToInstall { get; private set; } = new ObservableCollection<Component>();
        /// <summary>
        /// Gigabytes of the checked packages, computed on each read by CalculateRequiredSpaceInGb.
        /// </summary>
        public float RequiredSpace => CalculateRequiredSpaceInGb();

        private BootstrapperModel _bootstrapperModel;

        private IEngineManager _engineManager;

        public BundleInfo BundleInfo { get; private set; }


        /// <summary>
        /// Counted in bytes, since PlanPackageBegin adds raw InstalledSize values to it; Plan
        /// resets it to zero before each plan.
        /// </summary>
        public int RequiredDiskSpace
        {
            get => _bootstrapperModel.RequiredDiskSpace;
            set
            {
                if (_bootstrapperModel.RequiredDiskSpace != value)
                {
                    _bootstrapperModel.RequiredDiskSpace = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Falls back to a fixed default folder when the bundle defines no InstallFolder variable;
        /// the setter stores the value as a plain, unformatted string.
        /// </summary>
        public string InstallDirectory
        {
            get =>
                Engine.ContainsVariable("InstallFolder")
                    ? Engine.GetVariableString("InstallFolder")
                    : @"C:\Program Files (x86)\Motorola";
            set => Engine.SetVariableString("InstallFolder", value, false);
        }

        public UpgradeDetectionState UpgradeDetectState
        {
            get => _bootstrapperModel.UpgradeDetectState;
            set
            {
                if (_bootstrapperModel.UpgradeDetectState != value)
                {
                    _bootstrapperModel.UpgradeDetectState = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Besides its own notice it raises notices for CanGoFurther and FinalInstallationState, so
        /// bindings to those re-read after every state change.
        /// </summary>
        public override InstallationState InstallState
        {
            get => _bootstrapperModel.InstallState;
            set
            {
                if (_bootstrapperModel.InstallState != value)
                {
                    _bootstrapperModel.InstallState = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(CanGoFurther));
                    OnPropertyChanged(nameof(FinalInstallationState));
                }
            }
        }

        public string InstallerName => _baManifest.Bundle.Name;

        /// <summary>
        /// Any bundle name containing "CPS" (case-sensitive) counts as CpsOrCpsLite; every other
        /// name is Rm, which ParseCommandLine uses to demand a feature list in silent mode.
        /// </summary>
        public InstallerType InstallerType => InstallerName.Contains("CPS") ? InstallerType.CpsOrCpsLite : InstallerType.Rm;

        public string LayoutDirectory
        {
            // Null when the engine has no WixBundleLayoutDirectory variable.
            get => Engine.ContainsVariable("WixBundleLayoutDirectory") ? Engine.GetVariableString("WixBundleLayoutDirectory") : null;
            set => Engine.SetVariableString("WixBundleLayoutDirectory", value, false);
        }

        /// <summary>
        /// Entry point for a plan started from the view; the engine answers with PlanPackageBegin,
        /// PlannedPackage and then PlanComplete.
        /// </summary>
        public void Plan(LaunchAction launchAction)
        {
            PlannedAction = launchAction;
            // A plan made again, after a cancel returned to the pre-apply state, starts afresh.
            _executingPackageOrderIndex.Clear();
            // Both are only ever added to during planning (RequiredDiskSpace with +=, the list
            // with Add), so without this reset a second plan would count sizes and list components
            // twice; the order dictionary's Add would also throw on a repeated package id.
            ComponentsToInstall.Clear();
            RequiredDiskSpace = 0;
            _engineManager.Plan(launchAction);
        }

        public void PlanLayout()
        {
            // Without a layout directory on the command line, the current directory is used; the
            // plan is started either way.
            if (string.IsNullOrEmpty(Command.LayoutDirectory))
            {
                LayoutDirectory = Directory.GetCurrentDirectory();
            }
            else
            {
                LayoutDirectory = Command.LayoutDirectory;
            }
            // Called only from DetectComplete when Command.Action is Layout, so this plans the
            // layout action with the directory just set.
            _engineManager.Plan(Command.Action);
        }

        public bool IsDowngrade
        {
            get => _bootstrapperModel.IsDowngrade;
            set
            {
                if (_bootstrapperModel.IsDowngrade != value)
                {
                    _bootstrapperModel.IsDowngrade = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Saved by PlanComplete just before the switch to Applying. ExecuteError puts it back on a
        /// user exit, and ApplyComplete leaves the state alone when the two match.
        /// </summary>
        public InstallationState PreApplyState { get; set; }

        /// <summary>
        /// The setter always notifies and writes "1" or "0" to IsAutoUpdateEnabled. The field
        /// starts true, but the engine variable is not written until the setter is called.
        /// </summary>
        public bool AutoUpdate
        {
            get => _autoUpdate;
            set
            {
                _autoUpdate = value;
                OnPropertyChanged();
                Engine.SetVariableString("IsAutoUpdateEnabled", _autoUpdate ? "1" : "0", false);
            }
        }

        /// <summary>
        /// Same pattern as AutoUpdate, with IsAutoAddEnabled; the field starts false.
        /// </summary>
        public bool AutoAddFeature
        {
            get => _autoAddFeature;
            set
            {
                _autoAddFeature = value;
                OnPropertyChanged();
                Engine.SetVariableString("IsAutoAddEnabled", _autoAddFeature ? "1" : "0", false);
            }
        }

        /// <summary>
        /// Read under lock by every progress handler, which copies it into the event's Cancel flag
        /// so the engine stops at its next progress callback.
        /// </summary>
        public bool IsInstallationCanceled
        {
            get => _bootstrapperModel.IsInstallationCanceled;
            set
            {
                if (_bootstrapperModel.IsInstallationCanceled != value)
                {
                    _bootstrapperModel.IsInstallationCanceled = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Version
        {
            get => _bootstrapperModel.Version;
            set
            {
                _bootstrapperModel.Version = value;
                OnPropertyChanged();
            }
        }

        public string Package
        {
            // Null is shown as an empty string so bindings never receive null.
            get => _bootstrapperModel.Package ?? string.Empty;
            set
            {
                if (_bootstrapperModel.Package != value)
                {
                    _bootstrapperModel.Package = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// In full UI mode a true value makes ApplyComplete close the window after any apply.
        /// </summary>
        public bool AutoClose { get; set; }

        public Dispatcher Dispatcher { get; set; }

        public IEngine Engine { get; }

        /// <summary>
        /// Starts as the value from WindowHelper and is replaced in DetectComplete with the main
        /// window's handle, which PlanComplete passes to Apply.
        /// </summary>
        public IntPtr ViewWindowHandle { get; set; }

        public Window ViewWindow { get; set; }

        public IBootstrapperCommand Command { get; }

        internal App App { get; private set; }

        public LaunchAction PlannedAction
        {
            get => _bootstrapperModel.PlannedAction;
            set
            {
                _bootstrapperModel.PlannedAction = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The HRESULT status of the last ApplyComplete.
        /// </summary>
        public int Result { get; set; }

        public IDefaultBootstrapperApplication Bootstrapper { get; }

        /// <summary>
        /// BundleInfo and _baManifest must be set before FillComponentsList, which reads both.
        /// Handlers are attached before the list is filled, so detect events that arrive later find
        /// the entries.
        /// </summary>
        public WiXBootstrapperModel(WiXBoostrapperApp bootstrapperApp)
        {
            ViewWindowHandle = WindowHelper.GetHandleToWindow;
            _bootstrapperModel = new BootstrapperModel();

            _baManifest = bootstrapperApp.BaManifest;

            Command = bootstrapperApp.Command;
            Engine = bootstrapperApp.Engine;
            Bootstrapper = bootstrapperApp;

            BundleInfo = BundleInfoLoader.BundleInfoLoader.Load();
            Dispatcher = bootstrapperApp.Dispatcher;
            App = bootstrapperApp.App;

            _engineManager = new EngineManager(Engine);

            // Written to the backing model directly, so no change notice is raised during
            // construction.
            _bootstrapperModel.Version = Engine.GetVariableVersion("WixBundleVersion");

            // Each run logs to a new file named by a fresh GUID in the temp folder, with no
            // extension, so runs never share a log.
            var logFileGuid = $@"{Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())}";

            Engine.SetVariableString("WixBundleLog", logFileGuid, false);
            Components = new ObservableCollection<Component>();

            // The initial Checked values match the field defaults _autoUpdate = true and
            // _autoAddFeature = false.
            Features = new ObservableCollection<Component>
                       {
                           new Component
                           {
                               PackageId = "AUTOUPDATE_FEATURE",
                               Name = "AutoUpdate",
                               Version = "",
                               Checked = true,
                               Description = "This enables the Auto-Update feature. Auto-Update feature provides the " +
                                             "ability to deploy the newer version of Radio Management Client, Device " +
                                             "Programmer, and Job Processor automatically over the network. User only needs " +
                                             "upgrade Radio Management Server through installation package manually with " +
                                             "Auto-Update feature enabled. This feature can be enabled or disabled through " +
                                             "the RM Server Utility. \n" +
                                             "\n" +
                                             "Warning: When upgrading from MOTOTRBO RM 2.4.11 or a older version, after " +
                                             "installation, use the RM Server Utility to set the \"Certificate Options\" to " +
                                             "SHA1 Certificates to enable auto-update of remote RMC, DP or JPs."
                           },
                           new Component
                           {
                               PackageId = "AUTOADD_FEATURE",
                               Name = "Auto Add Radio",
                               Version = "",
                               Checked = false,
                               Description = "This selection will enable RM to automatically add " +
                                            "new radios detected thru USB and WiFi to the RM " +
                                            "database in configuration mode.\n" +
                                            "\n" +
                                            "This will increase the efficiency of adding new radios " +
                                            "to your RM system, eliminating the need to manually enter " +
                                            "the radios' serial number."
                           }
                       };

            InitializeEvents();
            FillComponentsList();
        }

        /// <summary>
        /// Returns the manifest display name, or the id itself when the manifest has no such
        /// package.
        /// </summary>
        public string GetPackageName(string packageId)
        {
            return _baManifest.Bundle.Packages.TryGetValue(packageId, out var pkgValue) ? pkgValue.DisplayName : packageId;
        }

        /// <summary>
        /// Maps package id to its place in the planned execution order; Count gives the next index,
        /// so the third planned package gets 2.
        /// </summary>
        private Dictionary<string, int> _executingPackageOrderIndex = new Dictionary<string, int>();
        private readonly IBootstrapperApplicationData _baManifest;
        private int _executeProgress;
        private int _cacheProgress;
        private int _progressPhases;
        private bool _autoUpdate = true;

        /// <summary>
        /// Adds the RmSuite header first and every bundle package after it, then removes the header
        /// if none of the four suite member ids came from the bundle. A bundle with only non-suite
        /// packages shows no suite entry.
        /// </summary>
        private void FillComponentsList()
        {
            var rmSuiteComponents = new List<string> { "RM_Device_Programmer", "RMC", "RM_Job_Processor", "RM_ServerFeature" };
            Component rmSuite = new Component
                                {
                                    PackageId = "RmSuite",
                                    Name = "MOTOTRBO Radio Management suite",
                                    Version = string.Empty,
                                    Checked = false,
                                    IsSuiteItem = true,
                                    SuiteItemDependencies = rmSuiteComponents,
                                    Description = Application.Current?.TryFindResource("IDS_RmSuite_DESC")?.ToString() ?? ""
                                };

            Components.Add(rmSuite);
            foreach (var pkg in BundleInfo.Packages)
            {
                // Bytes to megabytes for the description text: 52428800 bytes shows as "50.0 MB".
                double packagedSizeMb = (double)pkg.InstalledSize / 1024 / 1024;
                // The upgrade service is listed but hidden; PlanPackageBegin decides whether it is
                // installed.
                var includePackage = !pkg.Id.Equals("RM_Upgrade_Service");

                // Packages with no entry get a null name, stored as an empty string below.
                Consts.Consts.ApplicationsProcessName.TryGetValue(pkg.Id, out var processName);

                Components.Add(new Component
                {
                    PackageId = pkg.Id,
                    Name = pkg.DisplayName,
                    Version = pkg.Version,
                    Checked = false,
                    Description = pkg.Description + "\n" + $"Required Disk Space: {packagedSizeMb:0.0} MB",
                    EstimatedInstallationTime = "1 minute",
                    IsPrerequisite = _baManifest.Bundle.Packages.FirstOrDefault(p => p.Value.Id == pkg.Id).Value.PrereqPackage,
                    IsSuiteComponentItem = rmSuiteComponents?.Contains(pkg.Id) ?? false,
                    ShouldBeVisibleInComponentsList = includePackage,
                    ComponentSizeInMb = pkg.InstalledSize / 1024.0 / 1024.0,
                    ProcessNameThatNeedsToBeStoppedBeforeInstallationBegin = processName ?? "",
                });
            }

            // Checks ids in Components, which at this point came from BundleInfo, since the
            // header's own id RmSuite is not a member id.
            var atLeastOneComponentIsInTheList = Components.Any(c => rmSuiteComponents.Contains(c.PackageId));

            if (!atLeastOneComponentIsInTheList)
            {
                Components.Remove(rmSuite);
            }
        }

        /// <summary>
        /// Sums only checked entries and skips RmSuite, which has no bundle package. Sizes are
        /// matched by display name, not id. Two checked packages of 536870912 bytes each give 0.5 +
        /// 0.5 = 1.0 GB.
        /// </summary>
        private float CalculateRequiredSpaceInGb()
        {
            // Assuming all required packages are added in the Components collection, this will return
            // the associated installed sizes and sum all the values to come up with a total required
            // space in GB
            return Components
                   .Where(c => c.Checked && !c.PackageId.Equals("RmSuite"))
                   .Sum(c => BundleInfo.Packages
                                       .First(p => p.DisplayName == c.Name).InstalledSize / 1024f / 1024f / 1024f);
        }

        /// <summary>
        /// Runs from DetectComplete, after detection has set each component's detected state and
        /// before any plan. Its Checked flags are what PlanPackageBegin later reads.
        /// </summary>
        private void ParseCommandLine()
        {
            var isFeatureInstalledProp = Array.Empty<string>();
            var commandLineArgs = BootstrapperCommand.ParseCommandLineToArgs(Command.CommandLine);
            for (var index = 0; index < commandLineArgs.Length; index++)
            {
                // The prefix test ignores case; for ISFeatureInstall below it does not.
                if (commandLineArgs[index].StartsWith("InstallFolder=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Splitting into at most two parts keeps any later '=' inside the path.
                    // Path.Combine returns parts[1] unchanged when it is already rooted, and
                    // otherwise resolves it against the current directory.
                    var parts = commandLineArgs[index].Split(new[] { '=' }, 2);

                    InstallDirectory = Path.Combine(Environment.CurrentDirectory, parts[1]);
                }

                if (commandLineArgs[index].StartsWith("ISFeatureInstall="))
                {
                    // "ISFeatureInstall=RMC,RM_Job_Processor" gives the ids RMC and
                    // RM_Job_Processor, and each component with one of those ids is checked.
                    isFeatureInstalledProp = commandLineArgs[index].Replace("ISFeatureInstall=", "").Split(',');
                    foreach (var component in Components)
                    {
                        if (isFeatureInstalledProp.Contains(component.PackageId))
                        {
                            component.Checked = true;
                        }

                        // The upgrade service is checked whenever any of these three entries
                        // exists in Components, whether or not its id was in the list.
                        if (component.PackageId.Equals("RM_ServerFeature") ||
                            component.PackageId.Equals("RM_Job_Processor") ||
                            component.PackageId.Equals("RM_Device_Programmer"))
                        {
                            // Retrieve the component with PackageId matching "RM_Upgrade_Service"
                            var upgradeServiceComponent = Components.FirstOrDefault(
                                                                                    a =>
                                                                                        a.PackageId.Equals("RM_Upgrade_Service"));

                            if (upgradeServiceComponent != null)
                            {
                                upgradeServiceComponent.Checked = true;
                            }
                        }
                    }
                }
            }

            // A silent Rm install with no feature list cannot choose anything. The exception goes
            // to DetectComplete's catch, which logs it, shuts down the dispatcher and quits the
            // engine with 1.
            if (Command.Display == Display.None && isFeatureInstalledProp.Length == 0 &&
                InstallerType == InstallerType.Rm)
            {
                MessageBox.Show("The setup command line is invalid. The setup cannot proceed.",
                                InstallerName,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);

                Console.WriteLine("No components selected for installation.");

                throw new Exception("No components selected for installation.");
            }
        }

        /// <summary>
        /// Gives a localized estimate such as "5 " plus the IDS_MINUTES text, using the singular
        /// resource for 0 or 1. Returns an empty string for ids with no estimate.
        /// </summary>
        private string GetInstallationTimeForFeature(string componentId)
        {
            Engine.Log(LogLevel.Standard, $"[GetInstallationTimeForFeature] for {componentId}...");

            if (!Consts.Consts.EstimatedInstallationFeaturesTimeInMinutes.ContainsKey(componentId))
            {
                return "";
            }

            Consts.Consts.EstimatedInstallationFeaturesTimeInMinutes.TryGetValue(componentId, out var minutes);

            Engine.Log(LogLevel.Standard, $"[GetInstallationTimeForFeature] for {componentId} value {minutes}...");

            if (minutes == 1 || minutes == 0)
            {
                var minuteText = Application.Current?.TryFindResource("IDS_MINUTE")?.ToString() ?? "";
                return $"{minutes} {minuteText}";
            }

            var minutesText = Application.Current?.TryFindResource("IDS_MINUTES")?.ToString() ?? "";
            return $"{minutes} {minutesText}";
        }

        /// <summary>
        /// Closing is refused while applying. After Applied or Failed with the server feature
        /// checked, it first offers a restart. The window is then hidden and the dispatcher shut
        /// down.
        /// </summary>
        public void CloseInstaller()
        {
            if (InstallState != InstallationState.Applying)
            {
                if (InstallState == InstallationState.Applied || InstallState == InstallationState.Failed)
                {
                    var rmServerFeatureComponent = Components.FirstOrDefault(c => c.PackageId == "RM_ServerFeature");

                    // Check if RM_ServerFeature is checked for installation
                    if (rmServerFeatureComponent != null && rmServerFeatureComponent.Checked)
                    {
                        var pendingRestartResult = MessageBox.Show(
                            "A computer restart is required. Do you want to restart your computer now?",
                            "Restart Required", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (pendingRestartResult == MessageBoxResult.Yes)
                        {
                            // shutdown /r /t 5 restarts Windows after a five-second delay.
                            Process.Start("shutdown", "/r /t 5");
                        }
                    }
                }
                ViewWindow.Hide();
                Dispatcher.InvokeShutdown();
            }
            // The first block leaves InstallState unchanged, so exactly one of the two branches
            // runs per call.
            if (InstallState == InstallationState.Applying)
            {
                MessageBox.Show("Installation is in progress. Please wait for the installation to complete before closing the window.", 
                    "PRITATRO", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        private UpgradeDetectionState upgradeDetectState;
        private InstallationState installState;

        private bool _autoAddFeature;

        /// <summary>
        /// Sets INSTALLATIONDIRECTORY and one subfolder variable per product under it. With
        /// selectedPath "D:\Apps", JOBPROCESSORDIR becomes "D:\Apps\RM Job Processor". All are
        /// stored unformatted.
        /// </summary>
        public void UpdateComponentsInstallationDirectories(string selectedPath)
        {
            Dictionary<string, string> variables = new Dictionary<string, string>();

            Engine.SetVariableString("INSTALLATIONDIRECTORY", selectedPath, false);
            variables.Add("DEVICEPROGRAMMERDIR", "RM Device Programmer");
            variables.Add("JOBPROCESSORDIR", "RM Job Processor");
            variables.Add("RMUPDATERSERVICEDIR", "RM Updater Service");
            variables.Add("RMCDIR", "MOTOTRBO RM Configuration Client");
            variables.Add("RCDIR", "RadioCentral Commercial Client");
            variables.Add("CPSDIR", "MOTOTRBO CPS 2.0");
            variables.Add("TUNERDIR", "MOTOTRBO Tuner");
            variables.Add("AIRTRACERDIR", "MOTOTRBO AirTracer");
            variables.Add("RDACDIR", "MOTOTRBO RDAC");

            foreach (var variableItem in variables)
            {
                Engine.SetVariableString(variableItem.Key, Path.Combine(selectedPath, variableItem.Value), false);
            }
        }

        /// <summary>
        /// Takes the same lock on this as the error, plan and progress handlers, so the Cancel
        /// write does not interleave with them.
        /// </summary>
        private void SetCancelPropertyForCacheProgressEvent(CacheProgressBaseEventArgs cacheProgressBaseEventArgs,
                                                            bool cancel)
        {
            lock (this)
            {
                cacheProgressBaseEventArgs.Cancel = cancel;
            }
        }

        /// <summary>
        ///     Initializes event handlers from WiX engine.
        /// </summary>
        private void InitializeEvents()
        {
            Bootstrapper.DetectPackageComplete += BootstrapperOnDetectPackageComplete;
            Bootstrapper.PlanPackageBegin += PlanPackageBegin;
            Bootstrapper.DetectBegin += DetectBegin;
            Bootstrapper.DetectRelatedBundle += DetectedRelatedBundle;
            Bootstrapper.DetectComplete += DetectComplete;
            Bootstrapper.PlanComplete += PlanComplete;
            Bootstrapper.PlanRelatedBundleType += BootstrapperOnPlanRelatedBundleType;
            Bootstrapper.Error += ExecuteError;
            Bootstrapper.ApplyComplete += ApplyComplete;
            Bootstrapper.ExecutePackageBegin += ExecutePackageBegin;
            Bootstrapper.ExecutePackageComplete += ExecutePackageComplete;
            Bootstrapper.ExecuteProgress += ApplyExecuteProgress;
            Bootstrapper.PlannedPackage += PlannedPackage;
            Bootstrapper.Progress += ApplyProgress;
            Bootstrapper.CacheAcquireProgress += CacheAcquireProgress;
            Bootstrapper.CacheContainerOrPayloadVerifyProgress += CacheContainerOrPayloadVerifyProgress;
            Bootstrapper.CachePayloadExtractProgress += CachePayloadExtractProgress;
            Bootstrapper.CacheVerifyProgress += CacheVerifyProgress;
        }

        /// <summary>
        /// Every related bundle is planned with type None, so this bundle takes no action on any
        /// related bundle it detected.
        /// </summary>
        private void BootstrapperOnPlanRelatedBundleType(object sender, PlanRelatedBundleTypeEventArgs e)
        {
            e.Type = RelatedBundlePlanType.None;
        }

        /// <summary>
        /// Both Present and Obsolete count as already installed. Packages with no matching
        /// component are ignored.
        /// </summary>
        private void BootstrapperOnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            var component = Components.FirstOrDefault(c => c.PackageId == e.PackageId);
            if (component != null)
            {
                component.DetectedState = e.State;
                component.IsAlreadyInstalled = e.State == PackageState.Present ||
                                               e.State == PackageState.Obsolete;
            }
        }

        /// <summary>
        /// Packages with no matching component keep the engine's default request. For the rest,
        /// these steps run in order, and later steps may replace the state an earlier one set,
        /// except the repair branch, which returns at once.
        /// </summary>
        private void PlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            var component =
                Components.FirstOrDefault(c => c.PackageId == e.PackageId);

            if (component == null)
            {
                return;
            }

            // A checked package that is already present is repaired. The early return skips the
            // disk-space sum, since nothing new is laid down.
            if (component is
                {
                    Checked: true,
                    DetectedState: PackageState.Present
                })
            {
                // Force repair even if the MSI is already installed
                e.State = RequestState.Repair;

                return;
            }

            // The two SQL Server Express packages are requested Absent when the RM_ServerFeature
            // entry is unchecked.
            if (component.PackageId.Equals("sqlServer2022Express") ||
                component.PackageId.Equals("sqlServer2022ExpressCu"))
            {
                var rmComponent = Components.FirstOrDefault(a => a.PackageId.Equals("RM_ServerFeature"));

                // Do not install SQLDB express if the RM server feature is not selected
                if (!rmComponent.Checked)
                {
                    e.State = RequestState.Absent;
                    component.RequestState = RequestState.Absent;
                }
            }

            // These flags link the four upgrade-service rules: handled stops later rules from
            // running once one has decided, and sizeAdded stops the final block from adding the
            // same size again.
            var upgradeServiceHandled = false;
            var upgradeServiceSizeAdded = false;

            if (component.PackageId.Equals("RM_Upgrade_Service"))
            {
                // RMUpdateService must be installed for RM server, DeviceProgrammer, or JobProcessor
                var rmComponent = Components.FirstOrDefault(a => a.PackageId.Equals("RM_ServerFeature"));
                // First rule: any of server, device programmer or job processor is checked and
                // AutoUpdate is on. The service then follows the engine's recommendation and is
                // marked checked.
                if (rmComponent.Checked ||
                    Components.FirstOrDefault(a => a.PackageId.Equals("RM_Device_Programmer")).Checked ||
                    Components.FirstOrDefault(a => a.PackageId.Equals("RM_Job_Processor")).Checked)
                {
                    // Case where RM_Upgrade_Service is selected, install it only if AutoUpdate is checked
                    var autoUpdateFeatureComponent = Features.FirstOrDefault(a => a.PackageId.Equals("AUTOUPDATE_FEATURE"));
                    if (autoUpdateFeatureComponent.Checked)
                    {
                        // The RM_Upgrade_Service component is involved in the installation
                        component.RequestState = e.RecommendedState;
                        component.Checked = true;

                        // If it's going to be installed then just add the estimated size
                        if (e.RecommendedState == RequestState.Present)
                        {
                            // Its size counts only when the engine recommends Present; an already
                            // installed service adds nothing.
                            RequiredDiskSpace += BundleInfo.Packages.First(p => p.DisplayName == component.Name)
                                                           .InstalledSize;
                            upgradeServiceSizeAdded = true;
                        }

                        upgradeServiceHandled = true;
                    }
                }
            }

            // Second rule: server checked but AutoUpdate off, so the service is requested Absent.
            if (!upgradeServiceHandled && component.PackageId.Equals("RM_Upgrade_Service"))
            {
                var rmComponent = Components.FirstOrDefault(a => a.PackageId.Equals("RM_ServerFeature"));
                if (rmComponent.Checked)
                {
                    // Without AutoUpdate the RM_Upgrade_Service is not installed along with the RM server
                    var autoUpdateFeatureComponent = Features.FirstOrDefault(a => a.PackageId.Equals("AUTOUPDATE_FEATURE"));
                    if (!autoUpdateFeatureComponent.Checked)
                    {
                        e.State = RequestState.Absent;
                        component.RequestState = RequestState.Absent;
                        upgradeServiceHandled = true;
                    }
                }
            }

            // Third rule: server unchecked and AutoUpdate on. This is reached only when device
            // programmer and job processor are also unchecked, since otherwise the first rule has
            // handled it.
            if (!upgradeServiceHandled && component.PackageId.Equals("RM_Upgrade_Service"))
            {
                var rmComponent = Components.FirstOrDefault(a => a.PackageId.Equals("RM_ServerFeature"));
                if (!rmComponent.Checked)
                {
                    var autoUpdateFeatureComponent = Features.FirstOrDefault(a => a.PackageId.Equals("AUTOUPDATE_FEATURE"));
                    if (autoUpdateFeatureComponent.Checked)
                    {
                        e.State = RequestState.Absent;
                        component.RequestState = RequestState.Absent;
                        upgradeServiceHandled = true;
                    }
                }
            }

            // Fallback for every remaining case.
            if (!upgradeServiceHandled && component.PackageId.Equals("RM_Upgrade_Service"))
            {
                // RMUpdateService must not be installed if RM server, DeviceProgrammer, or JobProcessor is not selected
                e.State = RequestState.Absent;
                component.RequestState = RequestState.Absent;
            }

            // A prerequisite's component follows the engine's recommendation while e.State is left
            // as the engine set it, and its size counts only when Present is recommended.
            if (component.IsPrerequisite)
            {
                component.RequestState = e.RecommendedState;
                if (e.RecommendedState == RequestState.Present)
                {
                    RequiredDiskSpace += BundleInfo.Packages.First(p => p.DisplayName == component.Name).InstalledSize;
                }
            }

            // A checked component that is not a prerequisite is always requested Present, and its
            // installed size in bytes is added to RequiredDiskSpace, unless the upgrade-service rule
            // above has added it already.
            if (component.Checked && !component.IsPrerequisite)
            {
                e.State = RequestState.Present;
                component.RequestState = RequestState.Present;
                if (!upgradeServiceSizeAdded)
                {
                    RequiredDiskSpace +=
                        BundleInfo.Packages.First(p => p.DisplayName == component.Name).InstalledSize;
                }
            }
            else if (!component.Checked && !component.IsPrerequisite)
            {
                // An unchecked package that is already installed gets None, so it is left in place
                // rather than removed; one that is not installed is requested Absent.
                if (e.CurrentState == PackageState.Present)
                {
                    e.State = RequestState.None;
                    component.RequestState = RequestState.None;
                }
                else
                {
                    e.State = RequestState.Absent;
                    component.RequestState = RequestState.Absent;
                }
            }
        }

        private void DetectBegin(object sender, DetectBeginEventArgs e)
        {
            // Cleared at the start of every detect, so the planned action from an earlier pass
            // does not carry over.
            PlannedAction = LaunchAction.Unknown;
        }

        private void DetectedRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            // Only upgrade relations count. A positive CompareVersions result means this bundle is
            // higher. With this bundle at 2.0, a related 1.5 gives Older, while a related 2.0 or
            // 3.0 gives Newer.
            if (e.RelationType == RelationType.Upgrade)
            {
                if (Engine.CompareVersions(Version, e.Version) > 0)
                {
                    // Older is set only from NotPresent, so once one related bundle marks Newer, a
                    // later older one cannot undo it.
                    if (UpgradeDetectState == UpgradeDetectionState.NotPresent)
                        UpgradeDetectState = UpgradeDetectionState.Older;
                }
                else
                {
                    UpgradeDetectState = UpgradeDetectionState.Newer;
                }
            }
        }

        /// <summary>
        /// Finishes detection: it captures the main window, applies command-line choices and,
        /// except in full UI, plans at once. Any exception, such as the one ParseCommandLine
        /// throws, ends the run with exit code 1.
        /// </summary>
        private void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            _engineManager.LogToEngine(LogLevel.Standard, "OnDetectComplete has started.");

            try
            {
                // The window lookup is queued on the UI dispatcher and may run after the rest of
                // this handler. PlanComplete later passes whatever handle is stored to Apply.
                Application.Current.Dispatcher.BeginInvoke(
                    () =>
                    {
                        var viewWindow = Application.Current.MainWindow;
                        _engineManager.LogToEngine(LogLevel.Verbose, "Got window owner.");
                        // EnsureHandle creates the native window handle if the window has none
                        // yet.
                        ViewWindowHandle = new WindowInteropHelper(viewWindow).EnsureHandle();
                        ViewWindow = viewWindow;
                    });

                ParseCommandLine();
                InstallState = InstallationState.Waiting;

                _engineManager.LogToEngine(LogLevel.Verbose, "InstallState changed to waiting");

                // An uninstall that did not come from an Add/Remove Programs resume is planned at
                // once, even when detection failed.
                if (LaunchAction.Uninstall == Command.Action && ResumeType.Arp != Command.Resume)
                {
                    _engineManager.LogToEngine(LogLevel.Verbose, "Invoking automatic plan for uninstall.");
                    // These automatic plans call the engine manager directly, so Plan's reset of
                    // PlannedAction, lists and disk space does not run for them.
                    _engineManager.Plan(LaunchAction.Uninstall);
                }
                else
                {
                    if (Hresult.Succeeded(e.Status))
                    {
                        if (UpgradeDetectState == UpgradeDetectionState.Newer)
                        {
                            IsDowngrade = true;
                            _engineManager.LogToEngine(LogLevel.Standard,
                                                       "There is already a newer version of Bundle installed on this machine.");
                        }

                        // In full UI mode nothing is planned here; the view waits for the user and
                        // then calls Plan.
                        if (LaunchAction.Layout == Command.Action)
                        {
                            PlanLayout();
                        }
                        else if (Command.Display != Display.Full)
                        {
                            _engineManager.LogToEngine(LogLevel.Verbose, "Invoking automatic plan for non-interactive mode.");
                            _engineManager.Plan(Command.Action);
                        }
                    }
                    else
                    {
                        InstallState = InstallationState.Failed;
                    }
                }
                _engineManager.LogToEngine(LogLevel.Standard, "Before Invoke.");
                // Makes WPF re-query CanExecute on its commands, so buttons reflect the new
                // InstallState.
                Dispatcher.Invoke(CommandManager.InvalidateRequerySuggested);
            }
            catch (Exception ex)
            {
                Engine.Log(LogLevel.Standard, ex.Message);
                Console.WriteLine(ex);
                Dispatcher.InvokeShutdown();
                Engine.Quit(1);
            }
        }

        private void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            Console.WriteLine("[PLANCOMPLETE] Starting...");
            try
            {
                // Only the first listed component is marked Installing before apply starts;
                // ExecutePackageBegin marks the rest as they begin.
                var firstComponent = ComponentsToInstall.FirstOrDefault();
                if (firstComponent != null)
                    firstComponent.ComponentState = ComponentState.Installing;
                Console.WriteLine("[PLANCOMPLETE] component...");
                if (Hresult.Succeeded(e.Status))
                {
                    Console.WriteLine("[PLANCOMPLETE] success...");
                    // Saving the state before the switch lets ExecuteError and ApplyComplete tell
                    // a user exit from a finished apply.
                    PreApplyState = InstallState;
                    InstallState = InstallationState.Applying;
                    _engineManager.Apply(ViewWindowHandle);
                }
                else
                {
                    Console.WriteLine("[PLANCOMPLETE] failed...");
                    InstallState = InstallationState.Failed;
                }

            }
            catch (Exception exception)
            {
                Console.WriteLine("[PLANCOMPLETE] Exception...");
                Engine.Log(LogLevel.Error, exception.Message);

                Console.WriteLine(exception);
                // Logged to the engine and console, then rethrown to the engine's caller.
                throw;
            }
        }

        /// <summary>
        /// Once a cancel has been requested, errors change nothing. A user exit during apply
        /// returns to the pre-apply state; in full UI any other error marks the install Failed. In
        /// other display modes the state is left for ApplyComplete to set.
        /// </summary>
        private void ExecuteError(object sender, WixToolset.BootstrapperApplicationApi.ErrorEventArgs e)
        {
            lock (this)
            {
                if (!IsInstallationCanceled)
                {
                    if (InstallationState.Applying == InstallState && ERROR_INSTALL_USEREXIT == e.ErrorCode)
                    {
                        InstallState = PreApplyState;
                    }
                    else if (Display.Full == Command.Display)
                    {
                        if (e.ErrorMessage.Equals(NEWER_VERSION_INSTALLED_MESSAGE))
                        {
                            // The message box is shown on the UI thread, and this handler waits
                            // until it is dismissed.
                            Dispatcher.Invoke(() =>
                            {
                                MessageBox.Show(NEWER_VERSION_INSTALLED_MESSAGE, InstallerName,
                                                MessageBoxButton.OK, MessageBoxImage.Error);
                            });
                        }

                        InstallState = InstallationState.Failed;
                    }
                }
            }
        }
        /// <summary>
        /// Compared with the error code of each error event; a match during apply returns to
        /// PreApplyState instead of Failed.
        /// </summary>
        private const int ERROR_INSTALL_USEREXIT = 1223;
        /// <summary>
        /// Matched against the engine's error text with an exact, case-sensitive comparison, so any
        /// change in wording stops the special box.
        /// </summary>
        private const string NEWER_VERSION_INSTALLED_MESSAGE =
            "A newer version of this application is already installed on this computer. If you wish to install this version, please uninstall the newer version first. Click OK to exit the wizard.";
        /// <summary>
        /// The state is set from the HRESULT only if ExecuteError has not restored PreApplyState.
        /// After a user exit that restored Waiting, the state stays Waiting so the user can plan
        /// again.
        /// </summary>
        private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            Result = e.Status;
            if (InstallState != PreApplyState)
            {
                InstallState =
                    Hresult.Succeeded(e.Status) ? InstallationState.Applied : InstallationState.Failed;
            }

            // need to update the state of the components that were supposed to be installed
            // because the wixengine is not doing it
            if (InstallState == InstallationState.Failed)
            {
                foreach (var component in ComponentsToInstall)
                {
                    if (component.ComponentState == ComponentState.Installing)
                    {
                        component.ComponentState = ComponentState.Failed;
                    }
                }
            }

            // Passive mode closes the window. Silent mode restarts the machine if the server
            // feature was installed, then shuts the dispatcher down. Full UI closes after a
            // successful UpdateReplace or when AutoClose is set, and otherwise refreshes command
            // state.
            if (Display.Full != Command.Display)
            {
                if (Display.Passive == Command.Display)
                {
                    _engineManager.LogToEngine(LogLevel.Verbose, "Automatically closing the window for non-interactive install.");
                    // Close is queued on the dispatcher rather than called from this handler's
                    // thread.
                    Dispatcher.BeginInvoke((Action)ViewWindow.Close);
                }
                else
                {
                    if (ComponentsToInstall.Any(a => a.PackageId.Equals("RM_ServerFeature")))
                    {
                        Process.Start("shutdown", "/r /t 5");
                    }

                    Dispatcher.InvokeShutdown();
                }
            }
            else
            {
                if (Hresult.Succeeded(e.Status) && LaunchAction.UpdateReplace == PlannedAction)
                {
                    _engineManager.LogToEngine(LogLevel.Verbose, "Automatically closing the window since update successful.");
                    Dispatcher.BeginInvoke((Action)ViewWindow.Close);
                }
                else if (AutoClose)
                {
                    Dispatcher.BeginInvoke((Action)ViewWindow.Close);
                }
                else
                {
                    Dispatcher.Invoke(CommandManager.InvalidateRequerySuggested);
                }
            }
        }

        /// <summary>
        /// Shows the running package's display name. A component already marked Failed keeps that
        /// state.
        /// </summary>
        private void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            lock (this)
            {
                // get package name
                Package = GetPackageName(e.PackageId);
                var component = Components.FirstOrDefault(a => a.PackageId.Equals(e.PackageId));
                if (component != null && component.ComponentState != ComponentState.Failed)
                {
                    component.ComponentState = ComponentState.Installing;
                }
            }
        }

        private void ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            // Only status 0 counts as Installed, and a Failed state is never overwritten.
            var componentState = e.Status == 0 ? ComponentState.Installed : ComponentState.Failed;
            var component = Components.FirstOrDefault(a => a.PackageId.Equals(e.PackageId));
            if (component != null && component.ComponentState != ComponentState.Failed)
            {
                component.ComponentState = componentState;
            }
        }

        /// <summary>
        /// Setting Cancel here and in the progress handlers below asks the engine to stop at its
        /// next callback after the user cancels.
        /// </summary>
        private void ApplyExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            lock (this)
            {
                e.Cancel = _bootstrapperModel.IsInstallationCanceled;
            }
        }

        /// <summary>
        /// Only packages with an execute action are recorded. A component is listed only if
        /// PlanPackageBegin left its RequestState as Present, and it gets its time estimate just
        /// before it is added.
        /// </summary>
        private void PlannedPackage(object sender, PlannedPackageEventArgs e)
        {
            Engine.Log(LogLevel.Standard, $"[PlannedPackage] starting...");
            if (e.Execute != ActionState.None)
            {
                lock (this)
                {
                    // need to add execution order
                    _executingPackageOrderIndex.Add(e.PackageId, _executingPackageOrderIndex.Count);
                    Engine.Log(LogLevel.Standard, $"[PlannedPackage] Package order...");
                    var component = Components.FirstOrDefault(c => c.PackageId == e.PackageId && c.RequestState == RequestState.Present);
                    Engine.Log(LogLevel.Standard, $"[PlannedPackage] found...");
                    if (component != null)
                    {
                        Engine.Log(LogLevel.Standard, $"[PlannedPackage] before settimeforfeature...");
                        Engine.Log(LogLevel.Standard, $"[PlannedPackage] component " + component.Name + "...");
                        Engine.Log(LogLevel.Standard, $"[PlannedPackage] component {ComponentsToInstall.Count}...");
                        component.EstimatedInstallationTime = GetInstallationTimeForFeature(e.PackageId);
                        // Invoke runs the add on that dispatcher's thread and waits for it, so the
                        // bound list changes on the thread the view uses.
                        WiXBoostrapperApp.WiXBaModel.Dispatcher.Invoke(() => {
                            ComponentsToInstall.Add(component);
                        });
                    }
                }
                
            }
        }

        private void ApplyProgress(object sender, ProgressEventArgs e)
        {
            lock (this)
            {
                e.Cancel = _bootstrapperModel.IsInstallationCanceled;
            }
        }

        /// <summary>
        /// The four cache handlers pass the shared cancel flag through
        /// SetCancelPropertyForCacheProgressEvent, which writes it under the lock.
        /// </summary>
        private void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            SetCancelPropertyForCacheProgressEvent(e, _bootstrapperModel.IsInstallationCanceled);
        }

        private void CacheContainerOrPayloadVerifyProgress(object sender, CacheContainerOrPayloadVerifyProgressEventArgs e)
        {
            SetCancelPropertyForCacheProgressEvent(e, _bootstrapperModel.IsInstallationCanceled);
        }

        private void CachePayloadExtractProgress(object sender, CachePayloadExtractProgressEventArgs e)
        {
            SetCancelPropertyForCacheProgressEvent(e, _bootstrapperModel.IsInstallationCanceled);
        }

        private void CacheVerifyProgress(object sender, CacheVerifyProgressEventArgs e)
        {
            SetCancelPropertyForCacheProgressEvent(e, _bootstrapperModel.IsInstallationCanceled);
        }
    }
}
