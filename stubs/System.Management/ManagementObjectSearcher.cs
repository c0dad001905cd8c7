// Stand-in for WMI's System.Management (ManagementObjectSearcher, ManagementObjectCollection,
// ManagementObject) on machines without a WMI provider. It answers only the two queries the
// hardware checker makes, from this machine's own data: Win32_ComputerSystem.TotalPhysicalMemory
// from /proc/meminfo and Win32_OperatingSystem.Caption from /etc/os-release. Any other query throws.
using System.Collections;

namespace System.Management;

public class ManagementObjectSearcher : IDisposable
{
    private readonly string _query;

    public ManagementObjectSearcher(string query)
    {
        _query = query;
    }

    public ManagementObjectCollection Get()
    {
        // Get matches only this exact query text after runs of spaces and tabs are collapsed, so
        // even a WHERE clause or a second property throws here, while System.Management runs any
        // valid WQL query.
        string query = string.Join(" ", _query.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
        if (query.Equals("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem", StringComparison.OrdinalIgnoreCase))
        {
            return new ManagementObjectCollection("TotalPhysicalMemory", ReadTotalMemory());
        }
        if (query.Equals("SELECT Caption FROM Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
        {
            return new ManagementObjectCollection("Caption", ReadOsName());
        }
        throw new NotSupportedException("The WMI stand-in does not answer the query: " + _query);
    }

    public void Dispose()
    {
    }

    // MemTotal is given in kB (kibibytes); WMI reports bytes.
    private static object? ReadTotalMemory()
    {
        foreach (string line in File.ReadAllLines("/proc/meminfo"))
        {
            if (line.StartsWith("MemTotal:", StringComparison.Ordinal))
            {
                string[] parts = line.Substring("MemTotal:".Length).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                return ulong.Parse(parts[0]) * 1024UL;
            }
        }
        return null;
    }

    private static object? ReadOsName()
    {
        var values = new Dictionary<string, string>();
        foreach (string line in File.ReadAllLines("/etc/os-release"))
        {
            int eq = line.IndexOf('=');
            if (eq > 0)
            {
                values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Trim('"', '\'');
            }
        }
        return values.TryGetValue("PRETTY_NAME", out var pretty) ? pretty
            : values.TryGetValue("NAME", out var name) ? name : null;
    }
}

// The result of Get(); holds no object when the source has no value.
public class ManagementObjectCollection : IEnumerable, IDisposable
{
    private readonly List<ManagementObject> _objects = new();

    internal ManagementObjectCollection(string property, object? value)
    {
        if (value != null)
        {
            _objects.Add(new ManagementObject(property, value));
        }
    }

    public IEnumerator GetEnumerator() => _objects.GetEnumerator();

    public void Dispose()
    {
    }
}

public class ManagementObject
{
    private readonly Dictionary<string, object> _properties = new(StringComparer.OrdinalIgnoreCase);

    internal ManagementObject(string property, object value)
    {
        _properties[property] = value;
    }

    public object this[string propertyName] => GetPropertyValue(propertyName);

    public object GetPropertyValue(string propertyName)
    {
        if (!_properties.TryGetValue(propertyName, out var value))
        {
            // An unknown property name throws ArgumentException in this stub, unlike
            // System.Management, which throws a ManagementException with a not-found status.
            throw new ArgumentException("Not found: " + propertyName, nameof(propertyName));
        }
        return value;
    }
}
