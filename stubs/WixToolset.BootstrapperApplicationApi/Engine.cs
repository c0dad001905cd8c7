// Stand-in for the Burn engine of WiX v5's managed bootstrapper API. Plain: variables in memory (the bundle's own,
// those the bundle data declares, and what the application sets); a log file in the temp folder named after the
// bundle, as Burn names it; Detect, Plan and Apply run one after another on an engine thread and raise the
// application's events in Burn's order for the bundle's packages. What is installed is kept in a registration file
// under the local application data folder: executing a package records it there (nothing else is installed), and
// detection reads it back (packages of this version Present, of a newer bundle Obsolete, of an older one Absent, the
// older or newer bundle reported as related). Quit ends the process.
using System.Xml.Linq;

namespace WixToolset.BootstrapperApplicationApi;

public interface IEngine
{
    bool ContainsVariable(string name);
    /// <summary>Null when the variable is not set.</summary>
    string? GetVariableString(string name);
    /// <summary>A null value removes the variable.</summary>
    void SetVariableString(string name, string? value, bool formatted);
    string? GetVariableVersion(string name);
    void Log(LogLevel level, string message);
    /// <summary>Below zero when version1 is lower, zero when equal, above zero when higher.</summary>
    int CompareVersions(string version1, string version2);
    void Detect();
    void Plan(LaunchAction action);
    void Apply(IntPtr hwndParent);
    void Quit(int exitCode);
    void CloseSplashScreen();
}

internal sealed class Engine : IEngine
{
    // HRESULT_FROM_WIN32(ERROR_INSTALL_USEREXIT): the application cancelled through a progress callback.
    private const int E_INSTALLUSEREXIT = unchecked((int)0x80070642);

    private readonly BootstrapperApplicationData _data;
    private readonly IBootstrapperCommand _command;
    private readonly DefaultBootstrapperApplication _application;
    private readonly Dictionary<string, string> _variables = new(StringComparer.OrdinalIgnoreCase);
    private readonly string _logPath;
    private readonly string _registrationPath;
    private readonly Dictionary<string, PackageState> _detected = new();
    private readonly List<(string Id, ActionState Execute)> _plan = new();
    private HashSet<string> _installed = new();
    private string? _relatedVersion;
    private LaunchAction _plannedAction;
    private readonly object _logLock = new();
    private readonly object _engineThreadLock = new();
    private Task _engineThread = Task.CompletedTask;

    internal Engine(BootstrapperApplicationData data, IBootstrapperCommand command, DefaultBootstrapperApplication application)
    {
        _data = data;
        _command = command;
        _application = application;
        foreach (var variable in data.Variables)
        {
            _variables[variable.Key] = variable.Value;
        }
        var name = data.Bundle.Name;
        _logPath = Path.Combine(Path.GetTempPath(), $"{name.Replace(' ', '_')}_{DateTime.Now:yyyyMMddHHmmss}.log");
        _registrationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                         "BundleRegistrations", name + ".xml");
        _variables["WixBundleName"] = name;
        _variables["WixBundleVersion"] = data.Version;
        _variables["WixBundleLog"] = _logPath;
    }

    public bool ContainsVariable(string name)
    {
        lock (_variables)
        {
            return _variables.ContainsKey(name);
        }
    }

    public string? GetVariableString(string name)
    {
        lock (_variables)
        {
            return _variables.GetValueOrDefault(name);
        }
    }

    /// <summary>
    /// The formatted flag is ignored in this stub, so the value is kept and returned as given; Burn
    /// keeps the flag and expands bracketed variable references when it reads a formatted value.
    /// </summary>
    public void SetVariableString(string name, string? value, bool formatted)
    {
        lock (_variables)
        {
            if (value is null)
            {
                _variables.Remove(name);
            }
            else
            {
                _variables[name] = value;
            }
        }
    }

    public string? GetVariableVersion(string name) => GetVariableString(name);

    public void Log(LogLevel level, string message)
    {
        lock (_logLock)
        {
            // Every level is written here, Verbose included, while Burn writes a message only when
            // its level is within the logging level that the bundle was started with.
            File.AppendAllText(_logPath, $"[{DateTime.Now:HH:mm:ss.fff}] {level}: {message}{Environment.NewLine}");
        }
    }

    /// <summary>Compares part by part ("1.2" is "1.2.0"); numeric parts by value, others ordinally.</summary>
    public int CompareVersions(string version1, string version2)
    {
        var parts1 = version1.TrimStart('v', 'V').Split('.');
        var parts2 = version2.TrimStart('v', 'V').Split('.');
        for (var i = 0; i < Math.Max(parts1.Length, parts2.Length); i++)
        {
            var part1 = i < parts1.Length ? parts1[i] : "0";
            var part2 = i < parts2.Length ? parts2[i] : "0";
            var result = long.TryParse(part1, out var number1) && long.TryParse(part2, out var number2)
                ? number1.CompareTo(number2)
                : string.CompareOrdinal(part1, part2);
            if (result != 0)
            {
                return Math.Sign(result);
            }
        }
        return 0;
    }

    public void Detect() => Post(() =>
    {
        Log(LogLevel.Standard, "Detect begin");
        _application.Raise(new DetectBeginEventArgs());

        var (registeredVersion, registeredPackages) = ReadRegistration();
        var comparison = registeredVersion is null ? 0 : CompareVersions(registeredVersion, _data.Version);
        _relatedVersion = comparison != 0 ? registeredVersion : null;
        // Only what this very version installed is carried on into the next registration.
        _installed = comparison == 0 ? registeredPackages : new HashSet<string>();
        if (_relatedVersion is not null)
        {
            Log(LogLevel.Standard, $"Detected related bundle {_relatedVersion}");
            _application.Raise(new DetectRelatedBundleEventArgs(RelationType.Upgrade, _relatedVersion));
        }

        foreach (var id in _data.PackageOrder)
        {
            var state = !registeredPackages.Contains(id) || comparison < 0 ? PackageState.Absent
                      : comparison > 0 ? PackageState.Obsolete
                      : PackageState.Present;
            _detected[id] = state;
            Log(LogLevel.Standard, $"Detected package {id}: {state}");
            _application.Raise(new DetectPackageCompleteEventArgs(id, state));
        }
        _application.Raise(new DetectCompleteEventArgs(0));
    });

    public void Plan(LaunchAction action) => Post(() =>
    {
        Log(LogLevel.Standard, $"Plan begin: {action}");
        _plannedAction = action;
        if (_relatedVersion is not null)
        {
            var related = new PlanRelatedBundleTypeEventArgs(action == LaunchAction.Uninstall ? RelatedBundlePlanType.None : RelatedBundlePlanType.Upgrade);
            _application.Raise(related);
            Log(LogLevel.Standard, $"Planned related bundle {_relatedVersion}: {related.Type}");
        }

        var recommended = action switch
        {
            LaunchAction.Install or LaunchAction.UpdateReplace => RequestState.Present,
            LaunchAction.Uninstall => RequestState.Absent,
            LaunchAction.Layout => RequestState.Cache,
            _ => RequestState.None,
        };
        var requested = new List<(string Id, RequestState State)>();
        foreach (var id in _data.PackageOrder)
        {
            var package = new PlanPackageBeginEventArgs(id, _detected.GetValueOrDefault(id), recommended);
            _application.Raise(package);
            requested.Add((id, package.State));
        }

        _plan.Clear();
        foreach (var (id, state) in requested)
        {
            var execute = action == LaunchAction.Layout ? ActionState.None : ExecuteFor(_detected.GetValueOrDefault(id), state);
            _plan.Add((id, execute));
            Log(LogLevel.Standard, $"Planned package {id}: requested {state}, execute {execute}");
            _application.Raise(new PlannedPackageEventArgs(id, execute));
        }
        _application.Raise(new PlanCompleteEventArgs(0));
    });

    /// <summary>
    /// hwndParent is ignored in this stub; Burn uses it as the parent window for the dialogs it
    /// shows itself while applying.
    /// </summary>
    public void Apply(IntPtr hwndParent) => Post(() =>
    {
        Log(LogLevel.Standard, $"Apply begin: {_plannedAction}");
        var status = _plannedAction == LaunchAction.Layout ? Layout() : Execute();
        Log(LogLevel.Standard, $"Apply complete: 0x{status:X8}");
        _application.Raise(new ApplyCompleteEventArgs(status));
    });

    public void Quit(int exitCode)
    {
        Log(LogLevel.Standard, $"Quit: {exitCode}");
        Environment.Exit(exitCode);
    }

    public void CloseSplashScreen()
    {
        // The stand-in host shows no splash screen: only noted.
        Log(LogLevel.Verbose, "Splash screen closed");
    }

    private static ActionState ExecuteFor(PackageState current, RequestState requested) => requested switch
    {
        RequestState.Repair when current == PackageState.Present => ActionState.Repair,
        RequestState.Present or RequestState.Repair when current is PackageState.Absent or PackageState.Unknown => ActionState.Install,
        RequestState.Absent when current == PackageState.Present => ActionState.Uninstall,
        _ => ActionState.None,
    };

    /// <summary>Caches, then executes the planned packages in chain order, and records the result.</summary>
    private int Execute()
    {
        var executing = _plan.Where(p => p.Execute != ActionState.None).ToList();
        foreach (var (id, _) in executing.Where(p => p.Execute is ActionState.Install or ActionState.Repair))
        {
            Log(LogLevel.Standard, $"Caching package {id}");
            if (CacheCancelled())
            {
                return E_INSTALLUSEREXIT;
            }
        }

        foreach (var (id, execute) in executing)
        {
            _application.Raise(new ExecutePackageBeginEventArgs(id));
            if (Cancelled(new ExecuteProgressEventArgs()) || Cancelled(new ProgressEventArgs()))
            {
                Log(LogLevel.Error, $"Package {id} cancelled");
                _application.Raise(new ExecutePackageCompleteEventArgs(id, E_INSTALLUSEREXIT));
                return E_INSTALLUSEREXIT;
            }
            if (execute == ActionState.Uninstall)
            {
                _installed.Remove(id);
            }
            else
            {
                _installed.Add(id);
            }
            Log(LogLevel.Standard, $"Executed package {id}: {execute}");
            _application.Raise(new ExecutePackageCompleteEventArgs(id, 0));
        }

        if (executing.Count > 0)
        {
            WriteRegistration();
        }
        return 0;
    }

    /// <summary>Caches every package, then copies the bundle (the files beside it) into the layout folder.</summary>
    private int Layout()
    {
        var target = Path.GetFullPath(GetVariableString("WixBundleLayoutDirectory") ?? _command.LayoutDirectory ?? Directory.GetCurrentDirectory());
        foreach (var id in _data.PackageOrder)
        {
            Log(LogLevel.Standard, $"Caching package {id}");
            if (CacheCancelled())
            {
                return E_INSTALLUSEREXIT;
            }
        }

        var source = Path.GetFullPath(AppContext.BaseDirectory);
        if (!string.Equals(source.TrimEnd(Path.DirectorySeparatorChar), target.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
        {
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var destination = Path.Combine(target, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
                File.Copy(file, destination, true);
            }
        }
        Log(LogLevel.Standard, $"Layout written to {target}");
        return 0;
    }

    private bool CacheCancelled() =>
        Cancelled(new CacheAcquireProgressEventArgs()) || Cancelled(new CacheContainerOrPayloadVerifyProgressEventArgs()) ||
        Cancelled(new CachePayloadExtractProgressEventArgs()) || Cancelled(new CacheVerifyProgressEventArgs());

    private bool Cancelled<T>(T progress) where T : CancellableEventArgs
    {
        _application.Raise(progress);
        return progress.Cancel;
    }

    private (string? Version, HashSet<string> Packages) ReadRegistration()
    {
        if (!File.Exists(_registrationPath))
        {
            return (null, new HashSet<string>());
        }
        var root = XDocument.Load(_registrationPath).Root!;
        return ((string?)root.Attribute("Version"), root.Elements("Package").Select(p => (string)p.Attribute("Id")!).ToHashSet());
    }

    private void WriteRegistration()
    {
        if (_installed.Count == 0)
        {
            File.Delete(_registrationPath);
            return;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(_registrationPath)!);
        new XElement("Registration", new XAttribute("Version", _data.Version),
                     _installed.Select(id => new XElement("Package", new XAttribute("Id", id)))).Save(_registrationPath);
    }

    /// <summary>Queues the work on the engine thread: requests run one after another, as Burn runs them.</summary>
    private void Post(Action work)
    {
        lock (_engineThreadLock)
        {
            _engineThread = _engineThread.ContinueWith(_ =>
            {
                try
                {
                    work();
                }
                catch (Exception exception)
                {
                    Log(LogLevel.Error, exception.ToString());
                }
            }, TaskScheduler.Default);
        }
    }
}
