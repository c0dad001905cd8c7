// Stand-in for the enums of WiX v5's managed bootstrapper API: only the values the wizard names, plus those the
// stand-in engine itself reports (Install, Absent, the execute actions).
namespace WixToolset.BootstrapperApplicationApi;

public enum LaunchAction { Unknown, Layout, Uninstall, Install, UpdateReplace }

public enum Display { Full, Passive, None }

public enum ResumeType { None, Reboot, Arp }

public enum LogLevel { Error, Standard, Verbose }

public enum RelationType { None, Upgrade }

public enum PackageState { Unknown, Obsolete, Absent, Present }

/// <summary>Ordered as Burn orders requests: anything above Cache puts the package on the machine.</summary>
public enum RequestState { None, Absent, Cache, Present, Repair }

public enum ActionState { None, Uninstall, Install, Repair }

public enum RelatedBundlePlanType { None, Upgrade }
