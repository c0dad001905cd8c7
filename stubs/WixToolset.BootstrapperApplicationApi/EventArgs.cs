// Stand-in for the event arguments of WiX v5's managed bootstrapper API: the events the wizard's model subscribes
// to, with the members it reads or sets.
namespace WixToolset.BootstrapperApplicationApi;

public class CreateEventArgs(IEngine engine, IBootstrapperCommand command) : EventArgs
{
    public IEngine Engine { get; } = engine;
    public IBootstrapperCommand Command { get; } = command;
}

/// <summary>Base of the callbacks whose handler may cancel the running operation.</summary>
public abstract class CancellableEventArgs : EventArgs
{
    public bool Cancel { get; set; }
}

public class StatusEventArgs(int status) : EventArgs
{
    /// <summary>An HRESULT: negative means failure.</summary>
    public int Status { get; } = status;
}

public class DetectBeginEventArgs : EventArgs { }

public class DetectRelatedBundleEventArgs(RelationType relationType, string version) : EventArgs
{
    public RelationType RelationType { get; } = relationType;
    public string Version { get; } = version;
}

public class DetectPackageCompleteEventArgs(string packageId, PackageState state) : EventArgs
{
    public string PackageId { get; } = packageId;
    public PackageState State { get; } = state;
}

public class DetectCompleteEventArgs(int status) : StatusEventArgs(status) { }

public class PlanRelatedBundleTypeEventArgs(RelatedBundlePlanType recommendedType) : EventArgs
{
    public RelatedBundlePlanType Type { get; set; } = recommendedType;
}

public class PlanPackageBeginEventArgs(string packageId, PackageState currentState, RequestState recommendedState) : EventArgs
{
    public string PackageId { get; } = packageId;
    public PackageState CurrentState { get; } = currentState;
    public RequestState RecommendedState { get; } = recommendedState;
    /// <summary>What the engine will plan for the package; starts as the recommended state.</summary>
    public RequestState State { get; set; } = recommendedState;
}

public class PlannedPackageEventArgs(string packageId, ActionState execute) : EventArgs
{
    public string PackageId { get; } = packageId;
    public ActionState Execute { get; } = execute;
}

public class PlanCompleteEventArgs(int status) : StatusEventArgs(status) { }

/// <summary>
/// In this stub these arguments carry only Cancel, unlike WiX, whose cache and execute progress
/// arguments also report the package or payload and progress percentages.
/// </summary>
public abstract class CacheProgressBaseEventArgs : CancellableEventArgs { }

public class CacheAcquireProgressEventArgs : CacheProgressBaseEventArgs { }

public class CacheContainerOrPayloadVerifyProgressEventArgs : CacheProgressBaseEventArgs { }

public class CachePayloadExtractProgressEventArgs : CacheProgressBaseEventArgs { }

public class CacheVerifyProgressEventArgs : CacheProgressBaseEventArgs { }

public class ExecutePackageBeginEventArgs(string packageId) : EventArgs
{
    public string PackageId { get; } = packageId;
}

public class ExecuteProgressEventArgs : CancellableEventArgs { }

public class ProgressEventArgs : CancellableEventArgs { }

public class ExecutePackageCompleteEventArgs(string packageId, int status) : StatusEventArgs(status)
{
    public string PackageId { get; } = packageId;
}

public class ErrorEventArgs(int errorCode, string errorMessage) : EventArgs
{
    public int ErrorCode { get; } = errorCode;
    public string ErrorMessage { get; } = errorMessage;
}

public class ApplyCompleteEventArgs(int status) : StatusEventArgs(status) { }
