// Prints the result of each public call of HardwareChecker.
// Usage: HardwareInfoExample.exe <required disk space in GB>
using HardwareInfo;

int required = args.Length > 0 ? int.Parse(args[0]) : 20;
var checker = new HardwareChecker();

Console.WriteLine($"CPU:                 {checker.GetCpuName()}");
Console.WriteLine($"OS:                  {checker.GetSystemName()}");
Console.WriteLine($"RAM (GB):            {checker.GetRamSize()}");
Console.WriteLine($"Largest free (GB):   {checker.GetDiskSpace()}");
// This asks for the free space at the root path "/", not for the largest free disk as the line
// before does.
Console.WriteLine($"Free at / (GB):      {checker.GetAvailableSpaceInPath("/")}");
Console.WriteLine($"SQL Server:          {checker.GetSqlServerVersion()}");
Console.WriteLine($"SQL Server major:    {checker.GetSqlMajorVersion()}");
Console.WriteLine($"SQL Server upgrade:  {checker.IsSqlServerGoingToBeUpgraded()}");
Print("ValidateCpu", checker.ValidateCpu());
Print("ValidateRam", checker.ValidateRam());
Print($"ValidateDiskSpace({required})", checker.ValidateDiskSpace(required));
Print("ValidateOsVersion", checker.ValidateOsVersion());
Print("ValidateSqlServerVersion", checker.ValidateSqlServerVersion());

// TrimEnd removes the blanks left by an empty MessageId and Message, so a bare result prints as
// the name, a colon and the status only.
static void Print(string name, ValidationResult result) =>
    Console.WriteLine($"{name}: {result.Status} {result.MessageId} {result.Message}".TrimEnd());
