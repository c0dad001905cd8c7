/*
 * Declares a builder of environment capability items for a required disk space in GB, with a SQL
 * Server flag.
 */
using System.Collections.ObjectModel;
using BootstrapperApp.Model;

namespace BootstrapperApp.SystemInfoCreator
{
    public interface ISystemInfoCreator
    {
        ObservableCollection<EnvironmentCapabilityItem> GetEnvironmentCapabilityItems(int requiredDiskSpaceInGb, bool isSqlServerNeeded = false);
    }
}
