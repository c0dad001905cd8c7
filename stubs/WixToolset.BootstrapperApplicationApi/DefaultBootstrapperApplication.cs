// Stand-in for the bootstrapper application base, its events and the host's entry of WiX v5's managed bootstrapper
// API: BootstrapperApplication.Run reads the bundle data and the command line, creates the engine, then hands both
// to the bootstrapper application (OnCreate) and runs it (Run).
namespace WixToolset.BootstrapperApplicationApi;

/// <summary>The engine's callbacks, as events.</summary>
public interface IDefaultBootstrapperApplication
{
    event EventHandler<DetectBeginEventArgs> DetectBegin;
    event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;
    event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
    event EventHandler<DetectCompleteEventArgs> DetectComplete;
    event EventHandler<PlanRelatedBundleTypeEventArgs> PlanRelatedBundleType;
    event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
    event EventHandler<PlannedPackageEventArgs> PlannedPackage;
    event EventHandler<PlanCompleteEventArgs> PlanComplete;
    event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
    event EventHandler<CacheContainerOrPayloadVerifyProgressEventArgs> CacheContainerOrPayloadVerifyProgress;
    event EventHandler<CachePayloadExtractProgressEventArgs> CachePayloadExtractProgress;
    event EventHandler<CacheVerifyProgressEventArgs> CacheVerifyProgress;
    event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
    event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
    event EventHandler<ProgressEventArgs> Progress;
    event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
    event EventHandler<ErrorEventArgs> Error;
    event EventHandler<ApplyCompleteEventArgs> ApplyComplete;
}

public abstract class DefaultBootstrapperApplication : IDefaultBootstrapperApplication
{
    private readonly Dictionary<Type, Delegate> _handlers = new();

    public event EventHandler<DetectBeginEventArgs> DetectBegin { add => Add(value); remove => Remove(value); }
    public event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle { add => Add(value); remove => Remove(value); }
    public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete { add => Add(value); remove => Remove(value); }
    public event EventHandler<DetectCompleteEventArgs> DetectComplete { add => Add(value); remove => Remove(value); }
    public event EventHandler<PlanRelatedBundleTypeEventArgs> PlanRelatedBundleType { add => Add(value); remove => Remove(value); }
    public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin { add => Add(value); remove => Remove(value); }
    public event EventHandler<PlannedPackageEventArgs> PlannedPackage { add => Add(value); remove => Remove(value); }
    public event EventHandler<PlanCompleteEventArgs> PlanComplete { add => Add(value); remove => Remove(value); }
    public event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress { add => Add(value); remove => Remove(value); }
    public event EventHandler<CacheContainerOrPayloadVerifyProgressEventArgs> CacheContainerOrPayloadVerifyProgress { add => Add(value); remove => Remove(value); }
    public event EventHandler<CachePayloadExtractProgressEventArgs> CachePayloadExtractProgress { add => Add(value); remove => Remove(value); }
    public event EventHandler<CacheVerifyProgressEventArgs> CacheVerifyProgress { add => Add(value); remove => Remove(value); }
    public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin { add => Add(value); remove => Remove(value); }
    public event EventHandler<ExecuteProgressEventArgs> ExecuteProgress { add => Add(value); remove => Remove(value); }
    public event EventHandler<ProgressEventArgs> Progress { add => Add(value); remove => Remove(value); }
    public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete { add => Add(value); remove => Remove(value); }
    public event EventHandler<ErrorEventArgs> Error { add => Add(value); remove => Remove(value); }
    public event EventHandler<ApplyCompleteEventArgs> ApplyComplete { add => Add(value); remove => Remove(value); }

    /// <summary>Called by the host first, with the engine and the command.</summary>
    protected virtual void OnCreate(CreateEventArgs args)
    {
    }

    /// <summary>Called by the host after OnCreate: the bootstrapper application's whole run.</summary>
    protected abstract void Run();

    internal void Start(IEngine engine, IBootstrapperCommand command)
    {
        OnCreate(new CreateEventArgs(engine, command));
        Run();
    }

    /// <summary>Calls the handlers of the event whose arguments are of type T.</summary>
    internal void Raise<T>(T args) where T : EventArgs
    {
        Delegate? handlers;
        lock (_handlers)
        {
            _handlers.TryGetValue(typeof(T), out handlers);
        }
        ((EventHandler<T>?)handlers)?.Invoke(this, args);
    }

    private void Add<T>(EventHandler<T> handler)
    {
        lock (_handlers)
        {
            _handlers[typeof(T)] = Delegate.Combine(_handlers.GetValueOrDefault(typeof(T)), handler);
        }
    }

    private void Remove<T>(EventHandler<T> handler)
    {
        lock (_handlers)
        {
            var rest = Delegate.Remove(_handlers.GetValueOrDefault(typeof(T)), handler);
            if (rest is null)
            {
                _handlers.Remove(typeof(T));
            }
            else
            {
                _handlers[typeof(T)] = rest;
            }
        }
    }
}

/// <summary>The host's entry.</summary>
public static class BootstrapperApplication
{
    public static void Run(DefaultBootstrapperApplication application)
    {
        var data = new BootstrapperApplicationData();
        // Here the command is parsed from this process's own command line, whereas in WiX v5 the
        // bootstrapper application receives it from the Burn engine it connects to.
        var command = BootstrapperCommand.FromProcessCommandLine(Environment.CommandLine);
        // The engine runs inside this process in the stub; WiX v5 runs the bootstrapper
        // application as a separate process that talks to Burn over a pipe.
        var engine = new Engine(data, command, application);
        engine.Log(LogLevel.Standard, $"{data.Bundle.Name} {data.Version}: {command.Action}, display {command.Display}, resume {command.Resume}, command line '{command.CommandLine}'");
        application.Start(engine, command);
    }
}
