/*
 * Tests HardwareChecker against facts read from this machine and against a TempRegistry that each
 * test fills in. xUnit creates a new instance for each test and disposes it afterwards, so
 * registry values never carry over between tests. System facts are compared with /etc/os-release,
 * /proc/meminfo and DriveInfo. An SQL Server instance is simulated by registry values, and the
 * tests check its name and upgrade flag by major version and edition, as well as the thresholds of
 * each validation.
 */
using System.Globalization;
using HardwareInfo;
using Xunit;

namespace HardwareInfoService.Tests;

public class HardwareCheckerTests : IDisposable
{
    private const string SqlKey = @"SOFTWARE\Microsoft\Microsoft SQL Server";
    private readonly TempRegistry _registry = new();
    private readonly HardwareChecker _checker = new();

    public void Dispose() => _registry.Dispose();

    private void InstallSql(string edition, string patchLevel)
    {
        // The instance name maps to a key name, and the Edition and PatchLevel values under that
        // key's Setup subkey decide the results the tests expect.
        _registry.Set(SqlKey + @"\Instance Names\SQL", "MOTORMSVR2", "MSSQL.MOTORMSVR2");
        _registry.Set(SqlKey + @"\MSSQL.MOTORMSVR2\Setup", "Edition", edition);
        _registry.Set(SqlKey + @"\MSSQL.MOTORMSVR2\Setup", "PatchLevel", patchLevel);
    }

    /// <summary>
    /// Takes the largest free space among ready fixed drives, in units of 1024³ bytes; Max throws
    /// if no such drive exists.
    /// </summary>
    private static double LargestFreeGb() => DriveInfo.GetDrives()
        .Where(d => d.IsReady && d.DriveType == DriveType.Fixed)
        .Max(d => d.TotalFreeSpace / 1024D / 1024D / 1024D);

    // CPU name, OS name, RAM, largest free space and free space at a path, from this machine.
    [Fact]
    public void SystemFacts_AreThisMachines()
    {
        _registry.Set(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString", "Test CPU @ 3.00GHz");
        Assert.Equal("Test CPU @ 3.00GHz", _checker.GetCpuName());

        // Substring(12) removes the 12-character "PRETTY_NAME=" prefix, and Trim then strips the
        // surrounding quotes.
        string prettyName = File.ReadAllLines("/etc/os-release").First(l => l.StartsWith("PRETTY_NAME=")).Substring(12).Trim('"');
        Assert.Equal(prettyName, _checker.GetSystemName());

        // The second token of MemTotal is in kB, so dividing twice by 1024 gives GB; for example,
        // 16318000 kB gives 15.56, which is written as "15.6".
        long memKb = long.Parse(File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:")).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
        Assert.Equal((memKb / 1024D / 1024D).ToString("0.0"), _checker.GetRamSize());

        // Both values are rounded to one decimal before they are compared, so small changes in
        // free space between reads are allowed; parsing uses the current culture to match how the
        // checker formats its numbers.
        Assert.Equal(LargestFreeGb(), double.Parse(_checker.GetDiskSpace(), CultureInfo.CurrentCulture), 1);
        double rootFree = new DriveInfo("/").TotalFreeSpace / 1024D / 1024D / 1024D;
        Assert.Equal(rootFree, double.Parse(_checker.GetAvailableSpaceInPath("/"), CultureInfo.CurrentCulture), 1);
    }

    // An installed instance gives its version name and is due for an upgrade.
    [Fact]
    public void SqlServerInstance_NameAndUpgrade()
    {
        InstallSql("Express Edition", "15.0.2000.5");

        Assert.Equal("SQL Server 2022", _checker.GetSqlServerVersion());
        Assert.Equal(15, _checker.GetSqlMajorVersion());
        Assert.True(_checker.IsSqlServerGoingToBeUpgraded());
    }

    // Each validation gives status, message and message id.
    [Fact]
    public void Validations_GiveStatusMessageAndId()
    {
        var cpu = _checker.ValidateCpu();
        // Fewer than 6 logical processors gives a warning with IDS_POOR_CPU.
        if (Environment.ProcessorCount < 6)
        {
            Assert.Equal((ValidationStatus.PassedWithWarning, "IDS_POOR_CPU"), (cpu.Status, cpu.MessageId));
            Assert.NotEmpty(cpu.Message);
        }
        else
        {
            Assert.Equal(ValidationStatus.Passed, cpu.Status);
        }

        // Less than 4 GB of RAM gives a warning; otherwise the check passes.
        bool lowRam = double.Parse(_checker.GetRamSize(), CultureInfo.CurrentCulture) < 4;
        Assert.Equal(lowRam ? ValidationStatus.PassedWithWarning : ValidationStatus.Passed, _checker.ValidateRam().Status);

        // A requirement of int.MaxValue GB can never be met, so this check always fails.
        Assert.Equal(ValidationStatus.Failed, _checker.ValidateDiskSpace(int.MaxValue).Status);

        var os = _checker.ValidateOsVersion();
        // The result is asserted only below major version 10; on newer systems it is not checked.
        if (Environment.OSVersion.Version.Major < 10)
        {
            Assert.Equal((ValidationStatus.Failed, "IDS_OUTDATED_SYSTEM"), (os.Status, os.MessageId));
        }

        // A Standard edition with major version 11 passes the version check.
        InstallSql("Standard Edition", "11.0.2100.60");
        Assert.Equal(ValidationStatus.Passed, _checker.ValidateSqlServerVersion().Status);
    }

    // Below the requirement fails; within 10 GB above it warns; 10 GB or more above it passes.
    [Theory]
    [InlineData(2, ValidationStatus.Failed, "IDS_NOT_ENOUGH_SPACE")]
    [InlineData(0, ValidationStatus.PassedWithWarning, "IDS_LOW_SPACE_LEFT")]
    [InlineData(-10, ValidationStatus.Passed, "")]
    public void ValidateDiskSpace_Thresholds(int offsetFromFreeGb, ValidationStatus status, string messageId)
    {
        // The base lies 0.5 to 1.5 GB under the free space, so files written meanwhile can't flip a case.
        int required = (int)Math.Floor(LargestFreeGb() - 0.5) + offsetFromFreeGb;

        // For example, with 100.3 GB free the base is 99: adding 2 requires 101 and fails, 99
        // leaves 1.3 GB and warns, and 89 leaves 11.3 GB and passes.
        var result = _checker.ValidateDiskSpace(required);

        // A passing result has an empty MessageId.
        Assert.Equal((status, messageId), (result.Status, result.MessageId));
    }

    /// <summary>
    /// Major 12 is named 2014 for any edition; majors 14 and 15 are named 2022 only for "Express
    /// Edition", and the edition match is case-sensitive. Major 16 is named 2022 for Express and
    /// Enterprise but is not upgraded. Majors 13 and 17 and an unparseable patch level are
    /// unsupported. Majors 12 to 15 are always upgraded, whatever name they get.
    /// </summary>
    [Theory]
    [InlineData("12.0.6024.0", "Express Edition", "SQL Server 2014", true)]
    [InlineData("12.0.6024.0", "Standard Edition", "SQL Server 2014", true)]
    [InlineData("13.0.1601.5", "Express Edition", "SQL Server is unsupported", true)]
    [InlineData("14.0.1000.169", "Express Edition", "SQL Server 2022", true)]
    [InlineData("14.0.1000.169", "Standard Edition", "SQL Server is unsupported", true)]
    [InlineData("15.0.2000.5", "Express Edition", "SQL Server 2022", true)]
    [InlineData("15.0.2000.5", "express edition", "SQL Server is unsupported", true)]
    [InlineData("16.0.1000.6", "Express Edition", "SQL Server 2022", false)]
    [InlineData("16.0.1000.6", "Enterprise Edition", "SQL Server 2022", false)]
    [InlineData("17.0.700.9", "Express Edition", "SQL Server is unsupported", false)]
    [InlineData("x.0", "Express Edition", "SQL Server is unsupported", false)]
    [InlineData(null, null, "Not installed.", false)]
    public void SqlServer_NameByMajorAndEdition_AndUpgrade(string? patchLevel, string? edition, string name, bool upgrade)
    {
        // A null patch level writes nothing, so the checker finds no instance.
        if (patchLevel != null)
        {
            InstallSql(edition!, patchLevel);
        }

        Assert.Equal(name, _checker.GetSqlServerVersion());
        Assert.Equal(upgrade, _checker.IsSqlServerGoingToBeUpgraded());
    }
}
