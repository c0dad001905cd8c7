using System.Windows;
using BootstrapperApp.Model;
using HardwareInfo;

namespace BootstrapperApp.SystemInfoCreator
{
    public partial class SystemInfoCreator
    {
        /// <summary>
        /// One item per check of the hardware checker: operating system, processor, memory and disk space, and the
        /// SQL Server instance only when the server is to be installed. Each name is the resource of its key in the
        /// current language.
        /// </summary>
        private IEnumerable<EnvironmentCapabilityItem> PrepareEnvironmentCapabilityItems(int requiredDiskSpaceInGb, bool isSqlServerNeeded)
        {
            var items = new List<EnvironmentCapabilityItem>
            {
                CreateItem("IDS_OPERATING_SYSTEM", _hardwareChecker.GetSystemName(), _hardwareChecker.ValidateOsVersion()),
                CreateItem("IDS_PROCESSOR", _hardwareChecker.GetCpuName(), _hardwareChecker.ValidateCpu()),
                CreateItem("IDS_MEMORY", _hardwareChecker.GetRamSize(), _hardwareChecker.ValidateRam()),
                CreateItem("IDS_DISK_SPACE", _hardwareChecker.GetDiskSpace(), _hardwareChecker.ValidateDiskSpace(requiredDiskSpaceInGb))
            };

            if (isSqlServerNeeded)
            {
                items.Add(CreateItem("IDS_SQL_SERVER", _hardwareChecker.GetSqlServerVersion(), _hardwareChecker.ValidateSqlServerVersion()));
            }

            return items;
        }

        private static EnvironmentCapabilityItem CreateItem(string nameId, string value, ValidationResult validationResult)
        {
            return new EnvironmentCapabilityItem
            {
                Name = Application.Current?.TryFindResource(nameId)?.ToString() ?? string.Empty,
                Value = value,
                ValidationResult = validationResult
            };
        }
    }
}
