/*
 * Reads one value under HKEY_LOCAL_MACHINE and returns its string form, or an empty string when
 * the key or value is absent or the read throws.
 */
using Microsoft.Win32;
using System.Security.AccessControl;

namespace HardwareInfoService.RegistryService;

interface IRegistryService
{
    public string GetRegistryKeyValue(string keyPath, string registryKey);
}

internal class RegistryService : IRegistryService
{
    public string GetRegistryKeyValue(string path, string registryKey)
    {
        // Opens the certain registry subkey and returns the string-based Value(s).
        string result = string.Empty;
        try
        {
            // The 64-bit view gives a 32-bit process the same keys a 64-bit process sees.
            using (RegistryKey local64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (RegistryKey? subKey = local64.OpenSubKey(path, RegistryRights.ExecuteKey))
                {
                    result = subKey?.GetValue(registryKey)?.ToString() ?? string.Empty;
                }
            }
        }
        catch
        {
            // Any exception yields the empty string.
            return result;
        }
        return result;
    }
}
