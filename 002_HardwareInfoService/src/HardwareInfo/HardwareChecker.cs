/*
 * Collects machine facts (CPU name, OS caption, RAM, free disk space and the version of one SQL
 * Server instance) from the registry, WMI and DriveInfo. Some facts become display strings; others
 * become ValidationResult verdicts checked against fixed thresholds. The display getters and the
 * validators share two private helpers for RAM and disk figures, so both report the same numbers.
 * SQL lookups go through IRegistryService and read the instance's Setup key after first resolving
 * a fixed instance name. Apart from the registry service, the class keeps no state, so its methods
 * can be called in any order.
 */
using System.Management;
using Microsoft.Win32;
using HardwareInfoService;
using HardwareInfoService.RegistryService;

namespace HardwareInfo;

//Very simple class for monitoring hardware parameters.
public class HardwareChecker : IHardwareChecker
    {
        /// <summary>
        /// Only the Major component (16) is read, as the upper bound in
        /// IsSqlServerGoingToBeUpgraded.
        /// </summary>
        private static readonly Version SupportedSqlServerVersion = new(16, 0, 0);
        private readonly IRegistryService _registryService;

        /// <summary>
        /// Builds its own registry reader, so every SQL lookup goes to the live 64-bit registry
        /// view, and no other IRegistryService can be passed in.
        /// </summary>
        public HardwareChecker()
        {
            _registryService = new HardwareInfoService.RegistryService.RegistryService();
        }

        public string GetCpuName()
        {
            using RegistryKey? rk = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0\");

            // Only processor 0 is read; a missing key leaves rk null and a missing value leaves
            // cpuName null, and both cases give "Unknown.".
            var cpuName = rk?.GetValue("ProcessorNameString");
            return cpuName != null ? cpuName.ToString() ?? "Unknown.": "Unknown.";
        }

        public string GetSystemName()
        {
            using ManagementObjectSearcher win32OperatingSystem =
                new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            using ManagementObjectCollection osRows = win32OperatingSystem.Get();

            // Takes the Caption of the first returned row; with no rows or a null Caption the
            // result is "Unknown", without the trailing period the other getters use.
            return osRows.Cast<ManagementObject>()
                                            .Select(x => x.GetPropertyValue("Caption")).FirstOrDefault()
                                            ?.ToString() ?? "Unknown";
        }


        public string GetRamSize()
        {
            var memSizeInBytes = GetTotalPhysicalMemory();
            
            // Converts bytes to GiB, formatted with one decimal in the current culture, e.g.
            // 17179869184 bytes / 1024³ = 16.0.
            var memSizeInGBs = (double)memSizeInBytes / 1024 / 1024 / 1024;
            return $"{memSizeInGBs:0.0}";
        }

        public string GetDiskSpace()
        {
            double totalFreeSpaceInGB = GetSpaceOfPartitionSpaceWithMostFreeSpace();
            
            // The helper returns -1 when no fixed drive is ready, which is reported as "Unknown.";
            // otherwise the value is the largest free space on a single drive, not a sum over
            // drives.
            if (totalFreeSpaceInGB < 0) {
                return "Unknown.";
            }
            return $"{totalFreeSpaceInGB:0.0}";
        }

        public string GetAvailableSpaceInPath(string path)
        {
            DriveInfo driveInfo = new DriveInfo(path);
            // Removable, network and optical drives, and drives that are not ready, report
            // "Unknown." even when they have free space.
            if (driveInfo.IsReady && (driveInfo.DriveType == DriveType.Fixed))
            {
                var freeSpaceInGB = driveInfo.TotalFreeSpace / 1024D / 1024D / 1024D;
                return $"{freeSpaceInGB:0.0}";
            }

            return "Unknown.";
        }

        public int GetSqlMajorVersion()
        {
            string keyPath = @"SOFTWARE\Microsoft\Microsoft SQL Server";

            // Resolves a fixed instance name to its registry folder name; an empty result means
            // that instance is not registered, so -1 is returned, which
            // IsSqlServerGoingToBeUpgraded treats as nothing to upgrade.
            string pathToInstance = _registryService.GetRegistryKeyValue(keyPath + @"\Instance Names\SQL", "MOTORMSVR2");
            if (String.IsNullOrEmpty(pathToInstance))
            {
                return -1;
            }

            string edition = _registryService.GetRegistryKeyValue(keyPath + @"\" + pathToInstance + @"\Setup", "Edition");
            string version = _registryService.GetRegistryKeyValue(keyPath + @"\" + pathToInstance + @"\Setup", "PatchLevel");

            // PatchLevel is a dotted string and only its first part is returned, e.g. 15.0.4153.1
            // gives 15; a failed parse leaves major at 0.
            int.TryParse(version.Split('.')[0], out var major);
            int.TryParse(version.Split('.')[1], out var minor);

            return major;
        }

        public string GetSqlServerVersion()
        {
            string keyPath = @"SOFTWARE\Microsoft\Microsoft SQL Server";

            string pathToInstance = _registryService.GetRegistryKeyValue(keyPath + @"\Instance Names\SQL", "MOTORMSVR2");
            if (String.IsNullOrEmpty(pathToInstance))
            {
                return "Not installed.";
            }

            string edition = _registryService.GetRegistryKeyValue(keyPath + @"\" + pathToInstance + @"\Setup", "Edition");
            string version = _registryService.GetRegistryKeyValue(keyPath + @"\" + pathToInstance + @"\Setup", "PatchLevel");

            int.TryParse(version.Split('.')[0], out var major);
            int.TryParse(version.Split('.')[1], out var minor);

            // Majors 12 and 16 map directly; 14 and 15 map to "SQL Server 2022" only when the
            // edition string exactly equals "Express Edition", and every other case, including 13
            // or a parse that gave 0, is unsupported.
            if (major == 12) // is Sql Server 2014
            {
                return "SQL Server 2014";
            }
            
            if (major == 16) // is Sql Server 2022
            {
                return "SQL Server 2022";
            }

            if (major == 14 || major == 15) // make SQL 2022 installation possible
            {
                if (edition.Equals("Express Edition"))
                {
                    return "SQL Server 2022";
                }
            }

            return "SQL Server is unsupported";
        }

        public ValidationResult ValidateCpu()
        {
            // Counts the logical processors visible to the process; fewer than
            // Consts.MinProcessorCount (6) gives a warning but never a failure.
            ValidationResult result = new ValidationResult();
            //Check CPU
            if (Environment.ProcessorCount < Consts.MinProcessorCount)
            {
                result.Status = ValidationStatus.PassedWithWarning;
                result.Message = "The specification of the installed CPU may negatively affect the performance of the application.";
                result.MessageId = "IDS_POOR_CPU";
            }
            else
            {
                result.Status = ValidationStatus.Passed;
            }
            return result;
        }

        public ValidationResult ValidateRam()
        {
            ValidationResult result = new ValidationResult();
            //Check RAM
            var memSizeInBytes = GetTotalPhysicalMemory();
            // Same conversion as GetRamSize, compared against Consts.MinRamSize (4 GiB); e.g. 3.9
            // GiB warns, and low memory never fails validation.
            var memSizeInGBs = (double)memSizeInBytes / 1024 / 1024 / 1024;

            if (memSizeInGBs < Consts.MinRamSize)
            {
                result.Status = ValidationStatus.PassedWithWarning;
                result.Message = "Amount of system memory may interfere with product performance.";
                result.MessageId = "IDS_LOW_SYSTEM_MEMORY";
            }
            else
            {
                result.Status = ValidationStatus.Passed;
            }

            return result;
        }

        public ValidationResult ValidateDiskSpace(int spaceRequiredInGb)
        {
            ValidationResult result = new ValidationResult();

            // Uses the single drive with the most free space; e.g. with 20 GB required, 15 free
            // fails, 25 free warns (below 20 + 10) and 40 passes. With no ready fixed drive the
            // helper returns -1, which fails any non-negative requirement. The second check
            // enumerates the drives again.
            if (GetSpaceOfPartitionSpaceWithMostFreeSpace() < spaceRequiredInGb)
            {
                result.Status = ValidationStatus.Failed;
                result.Message = "Not enough storage space to install the software.";
                result.MessageId = "IDS_NOT_ENOUGH_SPACE";
            }
            else if (GetSpaceOfPartitionSpaceWithMostFreeSpace() < spaceRequiredInGb + 10)
            {
                result.Status = ValidationStatus.PassedWithWarning;
                result.Message = "Storage space left after installation may be not enough to store the user data.";
                result.MessageId = "IDS_LOW_SPACE_LEFT";
            }
            else
            {
                result.Status = ValidationStatus.Passed;
            }

            return result;
        }

        public ValidationResult ValidateOsVersion()
        {
            OperatingSystem osInfo = Environment.OSVersion;
            ValidationResult result = new ValidationResult();
            // A major version below 10 fails; on major 10 a build under 20000 warns, e.g.
            // 10.0.19045 warns and 10.0.22631 passes.
            if (osInfo.Version.Major < 10)
            {
                result.Status = ValidationStatus.Failed;
                result.Message = "Operating System version is outdated. The latest build of Windows 11 is recommended to get the best performance and user experience.";
                result.MessageId = "IDS_OUTDATED_SYSTEM";
            }
            else if (osInfo.Version is { Major: 10, Build: < 20000 })
            {
                result.Status = ValidationStatus.PassedWithWarning;
                result.Message = "Latest build of Windows 11 is recommended to get the best performance and user experience.";
                result.MessageId = "IDS_W11_RECOMMENDED";
            }
            else
            {
                result.Status = ValidationStatus.Passed;
            }

            return result;
        }

        /// <summary>
        /// Always passes, whatever GetSqlServerVersion reports.
        /// </summary>
        public ValidationResult ValidateSqlServerVersion()
        {
            // SQL version is not valid anymore
            return new ValidationResult()
            {
                Status = ValidationStatus.Passed
            };            
        }

        public bool IsSqlServerGoingToBeUpgraded()
        {
            // True only for an installed instance whose major version is above 0 and below 16,
            // e.g. 15 gives true, while 16, a failed parse (0) or a missing instance (-1) gives
            // false; the registry is read twice.
            return GetSqlMajorVersion() > 0 && GetSqlMajorVersion() < SupportedSqlServerVersion.Major;
        }

        private ulong GetTotalPhysicalMemory()
        {
            ulong memSizeInBytes = 0;

            using ManagementObjectSearcher win32ComputerSystem =
                new ManagementObjectSearcher("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem");
            using ManagementObjectCollection memoryRows = win32ComputerSystem.Get();
            // Adds TotalPhysicalMemory from every returned row; if the query returns no rows, the
            // result is 0.
            foreach (ManagementObject obj in memoryRows)
            {
                memSizeInBytes += Convert.ToUInt64(obj["TotalPhysicalMemory"]);
            }

            return memSizeInBytes;
        }

        private double GetSpaceOfPartitionSpaceWithMostFreeSpace()
        {
            // -1 marks the case where no ready fixed drive exists; any such drive, even one with 0
            // GB free, replaces it, and the loop keeps the maximum, e.g. drives with 50.2 and
            // 120.7 free give 120.7.
            double totalFreeSpaceInGB = -1;
            
            var allDrives = DriveInfo.GetDrives();
            foreach (var di in allDrives)
            {
                if (di.IsReady && (DriveType.Fixed == di.DriveType))
                {
                    var freeSpaceInGB = di.TotalFreeSpace / 1024D / 1024D / 1024D;
                    if (freeSpaceInGB > totalFreeSpaceInGB)
                    {
                        totalFreeSpaceInGB = freeSpaceInGB;
                    }
                }
            }

            return totalFreeSpaceInGB;
        }
    }



public enum ValidationStatus
{
    Passed, // Green
    PassedWithWarning, // Yellow
    Failed // Red
}

/// <summary>
/// Lists the members that callers use; GetSqlMajorVersion is not part of it.
/// </summary>
public interface IHardwareChecker
{
    string GetCpuName();
    string GetSystemName();
    string GetRamSize();
    string GetDiskSpace();
    string GetAvailableSpaceInPath(string path);
    string GetSqlServerVersion();
    bool IsSqlServerGoingToBeUpgraded();

    ValidationResult ValidateCpu();
    ValidationResult ValidateRam();
    ValidationResult ValidateDiskSpace(int spaceRequiredInGb);
    ValidationResult ValidateOsVersion();
    ValidationResult ValidateSqlServerVersion();
}
