/*
 * Backs the system information page. It shows hardware, OS and SQL Server details from a
 * HardwareChecker and a list of environment checks from SystemInfoCreator, and it blocks Next
 * while a check has failed. The check list is built lazily from WiXBaModel's required disk space
 * and SQL Server flag. A Language message rebuilds and relocalizes the list. Leaving the page may
 * switch the SQL Server setup parameters to upgrade mode.
 */
using HardwareInfo;
using static BootstrapperApp.Installer.WiXBoostrapperApp;
using BootstrapperApp.Model;
using BootstrapperApp.SystemInfoCreator;
using Caliburn.Micro;
using System.Collections.ObjectModel;
using System.Windows;

namespace BootstrapperApp.ViewModel
{
    internal class SystemInfoViewModel : BaseViewModel
    {
        private readonly IHardwareChecker _hardwareChecker;
        private readonly ISystemInfoCreator _systemInfoCreator;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// One HardwareChecker serves both the page properties and the SystemInfoCreator.
        /// </summary>
        public SystemInfoViewModel(string pageName, IEventAggregator eventAggregator)
        {
            PageName = pageName;
            PageId = "LM_SYSTEM_INFO";
            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);
            _hardwareChecker = new HardwareChecker();
            _systemInfoCreator = new SystemInfoCreator.SystemInfoCreator(_hardwareChecker);
        }

        public ObservableCollection<EnvironmentCapabilityItem> EnvironmentCapabilityItems
        {
            get
            {
                    if (_environmentCapabilityItems is null || _environmentCapabilityItems.Count == 0)
                    {
                        // The list is built on first read and rebuilt whenever it is empty, so an
                        // empty result is requested again on every read.
                        _environmentCapabilityItems = _systemInfoCreator.GetEnvironmentCapabilityItems(WiXBaModel.RequiredDiskSpace, WiXBaModel.ShowSqlServerInSystemInfoAndFeatures);
                    }
                return _environmentCapabilityItems;
            }
            private set
            {
                _environmentCapabilityItems = value;
                OnPropertyChanged(nameof(EnvironmentCapabilityItems));
            }
        }
        private ObservableCollection<EnvironmentCapabilityItem> _environmentCapabilityItems;

        /// <summary>
        /// Next stays disabled while any item has the Failed status.
        /// </summary>
        public override bool CanExecute()
        {
            // All is true on an empty list, so with no check items Next is enabled.
            return EnvironmentCapabilityItems.All(a => a.ValidationResult.Status != ValidationStatus.Failed);
        }
        public override void PerformPageSteps()
        {
            // When the checker reports a SQL Server upgrade, the engine variable is overwritten
            // with upgrade-mode arguments. Otherwise it keeps its current value. The final false
            // stores the value as a plain, unformatted string.
            if (_hardwareChecker.IsSqlServerGoingToBeUpgraded())
            {
                WiXBaModel.Engine.SetVariableString("SQLServerInstallationParameters",
                    "/ACTION=UPGRADE /INSTANCENAME=MOTORMSVR2 /Q /IACCEPTSQLSERVERLICENSETERMS /SKIPRULES=RebootRequiredCheck", false);
            }

        }
        /// <summary>
        /// These properties call the hardware checker on every read, with no caching, so each
        /// binding refresh queries it again.
        /// </summary>
        public string SystemName
        {
            get
            {
                return _hardwareChecker.GetSystemName();
            }
        }

        public string DiskSpace
        {
            get
            {
                return _hardwareChecker.GetDiskSpace();
            }
        }

        public string Processor
        {
            get
            {
                return _hardwareChecker.GetCpuName();
            }
        }

        public string RamSize
        {
            get
            {
                return _hardwareChecker.GetRamSize();
            }
        }
        public string SqlServerVersion
        {
            get
            {
                return _hardwareChecker.GetSqlServerVersion();
            }
        }

        public ValidationResult CpuValidationResult
        {
            get
            {
                return _hardwareChecker.ValidateCpu();
            }
        }
        public ValidationResult RamValidationResult
        {
            get
            {
                return _hardwareChecker.ValidateRam();
            }

        }
        public ValidationResult DiskSpaceValidationResult
        {
            get
            {
                // This uses a fixed 12, while the check list uses WiXBaModel.RequiredDiskSpace.
                return _hardwareChecker.ValidateDiskSpace(12);
            }

        }

        public ValidationResult OsValidationResult
        {
            get
            {
                return _hardwareChecker.ValidateOsVersion();
            }

        }  

        public ValidationResult SqlServerValidationResult
        {
            get
            {
                return _hardwareChecker.ValidateSqlServerVersion();
            }

        }

        public override Task HandleAsync(Language message, CancellationToken cancellationToken)
        {
            // The list goes through the private setter so bindings see the new collection. Each
            // item with a MessageId then gets its text from the current resources, and items
            // without one keep their message.
            EnvironmentCapabilityItems = _systemInfoCreator.GetEnvironmentCapabilityItems(WiXBaModel.RequiredDiskSpace, WiXBaModel.ShowSqlServerInSystemInfoAndFeatures);
            NextStepAction = Application.Current?.TryFindResource("IDS_NEXT_BUTTON")?.ToString() ?? string.Empty;
            foreach (var item in EnvironmentCapabilityItems)
            {
                if (string.IsNullOrEmpty(item.ValidationResult.MessageId) == false)
                    item.ValidationResult.Message = Application.Current?.TryFindResource(item.ValidationResult.MessageId)?.ToString() ?? string.Empty;
            }
            return Task.CompletedTask;
        }
    }
}
