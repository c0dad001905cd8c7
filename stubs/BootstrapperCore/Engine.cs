// Stand-in for WiX v3's Engine (BootstrapperCore.dll), the bootstrapper application's handle on the Burn
// engine. Each call is passed to the engine behind it (IEngineHost), as the real one passes it to Burn.
using System;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
	/// <summary>What the Burn engine does for its bootstrapper application.</summary>
	internal interface IEngineHost
	{
		string GetVariable(string name);
		void SetVariable(string name, string value);
		void Detect();
		void Plan(LaunchAction action);
		void Apply(IntPtr hwndParent);
		void Quit(int exitCode);
	}

	public sealed class Engine
	{
		private readonly IEngineHost _host;

		internal Engine(IEngineHost host)
		{
			_host = host;
			StringVariables = new Variables(host);
		}

		/// <summary>The engine's named string variables.</summary>
		public Variables StringVariables { get; }

		/// <summary>Starts detection on the engine thread; the result comes back through callbacks.</summary>
		public void Detect()
		{
			_host.Detect();
		}

		/// <summary>Starts planning the action on the engine thread.</summary>
		public void Plan(LaunchAction action)
		{
			_host.Plan(action);
		}

		/// <summary>Starts applying the plan on the engine thread.</summary>
		public void Apply(IntPtr hwndParent)
		{
			_host.Apply(hwndParent);
		}

		/// <summary>Ends the bundle with the exit code.</summary>
		public void Quit(int exitCode)
		{
			_host.Quit(exitCode);
		}

		public sealed class Variables
		{
			private readonly IEngineHost _host;

			internal Variables(IEngineHost host)
			{
				_host = host;
			}

			public string this[string name]
			{
				get { return _host.GetVariable(name); }
				set { _host.SetVariable(name, value); }
			}
		}
	}
}
