using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace HardwareInfoService.Tests;

// Writes values into the local machine registry (Mono's own registry here) and, on Dispose,
// removes the values it wrote and the keys it had to create.
internal sealed class TempRegistry : IDisposable
{
    private readonly List<string> _createdKeys = new();
    private readonly List<(string Path, string Name)> _values = new();

    public void Set(string path, string name, string value)
    {
        string[] parts = path.Split('\\');
        for (int i = 1; i <= parts.Length; i++)
        {
            string part = string.Join("\\", parts, 0, i);
            using RegistryKey? existing = Registry.LocalMachine.OpenSubKey(part);
            if (existing == null)
            {
                _createdKeys.Add(part);
                break;
            }
        }
        using RegistryKey key = Registry.LocalMachine.CreateSubKey(path);
        key.SetValue(name, value);
        _values.Add((path, name));
    }

    public void Dispose()
    {
        foreach (var (path, name) in _values)
        {
            using RegistryKey? key = Registry.LocalMachine.OpenSubKey(path, true);
            key?.DeleteValue(name, false);
        }
        foreach (string path in _createdKeys)
        {
            Registry.LocalMachine.DeleteSubKeyTree(path, false);
        }
    }
}
