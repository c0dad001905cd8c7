// Stand-in for the enumerations of WiX v3's managed bootstrapper API (BootstrapperCore.dll).
namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
	/// <summary>The action the bundle was started for.</summary>
	public enum LaunchAction
	{
		Unknown,
		Layout,
		Uninstall,
		Install,
		Repair,
	}

	/// <summary>How much user interface the bundle was started with.</summary>
	public enum Display
	{
		None,
		Passive,
		Full,
	}

	/// <summary>Why another bundle started this one; None for a run started by the user.</summary>
	public enum RelationType
	{
		None,
		Upgrade,
	}

	/// <summary>A callback's answer to the engine; None lets the engine go on.</summary>
	public enum Result
	{
		None,
		Abort,
	}

	/// <summary>The state a package is planned to reach.</summary>
	public enum RequestState
	{
		Absent,
		Present,
	}
}
