/*
 * Declares a service that lists log files in a directory by prefix.
 */
namespace BootstrapperApp.Services.LogService
{
    internal interface ILogService
    {
        List<string> GetLogFiles(string logsDirectory, string filesPrefix);
    }
}
