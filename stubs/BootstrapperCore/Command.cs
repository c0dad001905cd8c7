// Stand-in for WiX v3's Command (BootstrapperCore.dll): how the bundle was started, as the host parsed it.
namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
	public sealed class Command
	{
		private readonly string[] _commandLineArgs;

		internal Command(LaunchAction action, Display display, RelationType relation, string[] commandLineArgs)
		{
			Action = action;
			Display = display;
			Relation = relation;
			_commandLineArgs = commandLineArgs;
		}

		public LaunchAction Action { get; }

		public Display Display { get; }

		public RelationType Relation { get; }

		/// <summary>The whole command line the bundle was started with, one argument per item.</summary>
		public string[] GetCommandLineArgs()
		{
			return (string[])_commandLineArgs.Clone();
		}
	}
}
