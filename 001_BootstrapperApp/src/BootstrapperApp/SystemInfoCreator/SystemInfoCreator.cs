/*
 * Turns the environment check items from PrepareEnvironmentCapabilityItems into an
 * ObservableCollection for binding. It uses the hardware checker supplied to the constructor.
 */
using System.Collections.ObjectModel;
using System.Windows;
using BootstrapperApp.Model;
using HardwareInfo;

namespace BootstrapperApp.SystemInfoCreator
{
    public partial class SystemInfoCreator : ISystemInfoCreator
    {
        private readonly IHardwareChecker _hardwareChecker;
        public SystemInfoCreator(IHardwareChecker hardwareChecker)
        {
            _hardwareChecker = hardwareChecker;
        }
        public ObservableCollection<EnvironmentCapabilityItem> GetEnvironmentCapabilityItems(int requiredDiskSpaceInGb, bool isSqlServerNeeded = false)
        {
            // A new collection is built on every call. Callers that keep the result must call
            // again to see fresh checks.
            return new ObservableCollection<EnvironmentCapabilityItem>(PrepareEnvironmentCapabilityItems(requiredDiskSpaceInGb, isSqlServerNeeded));
        }        
    }
}
