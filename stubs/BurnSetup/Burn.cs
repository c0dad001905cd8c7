// Stand-in for the Burn engine, the host of a WiX v3 bootstrapper application. It reads the bundle manifest
// beside it, parses Burn's switches, creates the application named by the BootstrapperApplication attribute
// of the manifest's assembly and runs detect, plan and apply on an engine thread, raising the application's
// callbacks. The bundle's installed state is kept in the registry, and a log records what the engine did.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;

namespace BurnSetup
{
	public sealed class Burn : IEngineHost
	{
		private readonly string _folder = AppDomain.CurrentDomain.BaseDirectory;
		private readonly Action<int> _quit;
		private readonly Command _command;
		private readonly XElement _manifest;
		private readonly string[] _packageIds;
		private readonly string _registrationKey;
		private readonly Dictionary<string, string> _variables = new Dictionary<string, string>();
		private readonly List<PlanPackageBeginEventArgs> _plan = new List<PlanPackageBeginEventArgs>();
		private readonly BlockingCollection<Action> _engineQueue = new BlockingCollection<Action>();
		private readonly object _logLock = new object();
		private BootstrapperApplication _application;

		/// <summary>Prepares a run with the command line; quit ends the bundle with an exit code.</summary>
		public Burn(string[] args, Action<int> quit)
		{
			_quit = quit;
			_manifest = XElement.Load(Path.Combine(_folder, "bundle.xml"));
			_packageIds = _manifest.Elements("Package").Select(p => (string)p.Attribute("Id")).ToArray();
			// Per-user bundles are registered under the current user's Uninstall key.
			_registrationKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + (string)_manifest.Attribute("Id");

			Display display = Display.Full;
			LaunchAction action = LaunchAction.Install;
			RelationType relation = RelationType.None;
			foreach (string arg in args.Where(a => a.StartsWith("/") || a.StartsWith("-")))
			{
				switch (arg.Substring(1).ToLowerInvariant())
				{
				case "quiet":
				case "q":
				case "silent":
					display = Display.None;
					break;
				case "passive":
					display = Display.Passive;
					break;
				case "uninstall":
					action = LaunchAction.Uninstall;
					break;
				case "repair":
					action = LaunchAction.Repair;
					break;
				case "layout":
					action = LaunchAction.Layout;
					break;
				// Burn starts an older bundle with this switch when a newer one upgrades it.
				case "burn.related.upgrade":
					relation = RelationType.Upgrade;
					break;
				}
			}
			_command = new Command(action, display, relation, args);

			string name = (string)_manifest.Attribute("Name");
			LogPath = Path.Combine(Path.GetTempPath(), name + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".log");
			log("Burn stand-in, command line: '" + string.Join(" ", args) + "'; action: " + action + ", display: " + display + ", relation: " + relation);
			setVariable("WixBundleLog", LogPath);
			setVariable("WixBundleVersion", (string)_manifest.Attribute("Version"));
		}

		/// <summary>The engine's own log file.</summary>
		public string LogPath { get; }

		/// <summary>
		/// Creates the bootstrapper application and calls its Run on a new STA thread, which is returned.
		/// </summary>
		public Thread Start()
		{
			new Thread(runEngine) { IsBackground = true, Name = "Burn engine" }.Start();
			Assembly assembly = Assembly.LoadFrom(Path.Combine(_folder, (string)_manifest.Element("BootstrapperApplication").Attribute("Assembly")));
			Type type = assembly.GetCustomAttribute<BootstrapperApplicationAttribute>().BootstrapperApplicationType;
			Thread thread = new Thread(() =>
			{
				_application = (BootstrapperApplication)Activator.CreateInstance(type);
				_application.Engine = new Engine(this);
				_application.Command = _command;
				log("Running the bootstrapper application " + type.FullName);
				_application.RaiseRun();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			return thread;
		}

		string IEngineHost.GetVariable(string name)
		{
			lock (_variables)
			{
				return _variables[name];
			}
		}

		void IEngineHost.SetVariable(string name, string value)
		{
			setVariable(name, value);
		}

		void IEngineHost.Detect()
		{
			_engineQueue.Add(detect);
		}

		void IEngineHost.Plan(LaunchAction action)
		{
			_engineQueue.Add(() => plan(action));
		}

		void IEngineHost.Apply(IntPtr hwndParent)
		{
			_engineQueue.Add(apply);
		}

		void IEngineHost.Quit(int exitCode)
		{
			log("Quit, exit code: " + exitCode);
			_quit(exitCode);
		}

		private void runEngine()
		{
			foreach (Action work in _engineQueue.GetConsumingEnumerable())
			{
				work();
			}
		}

		private void detect()
		{
			bool installed;
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_registrationKey))
			{
				installed = key != null;
			}
			log("Detect begin, bundle installed: " + installed);
			DetectBeginEventArgs args = new DetectBeginEventArgs(installed);
			_application.Raise(args);
			if (args.Result == Result.Abort)
			{
				log("Detect aborted by the bootstrapper application");
			}
			log("Detect complete");
			_application.Raise(new DetectCompleteEventArgs());
		}

		private void plan(LaunchAction action)
		{
			log("Plan begin, action: " + action);
			_plan.Clear();
			foreach (string packageId in _packageIds)
			{
				PlanPackageBeginEventArgs args = new PlanPackageBeginEventArgs(packageId, action == LaunchAction.Uninstall ? RequestState.Absent : RequestState.Present);
				_application.Raise(args);
				log("Planned package: " + packageId + ", requested: " + args.State);
				_plan.Add(args);
			}
			log("Plan complete");
			_application.Raise(new PlanCompleteEventArgs());
		}

		private void apply()
		{
			string[] installed;
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_registrationKey))
			{
				installed = ((string)key?.GetValue("Packages") ?? "").Split(';');
			}
			// Like Burn, execute only the packages whose requested state differs from their current one.
			List<PlanPackageBeginEventArgs> changes = _plan.Where(p => (p.State == RequestState.Present) != installed.Contains(p.PackageId)).ToList();
			string installFolder;
			lock (_variables)
			{
				_variables.TryGetValue("INSTALLFOLDER", out installFolder);
			}
			log("Apply begin, packages to change: " + changes.Count);
			for (int i = 0; i < changes.Count; i++)
			{
				string packageId = changes[i].PackageId;
				bool install = changes[i].State == RequestState.Present;
				string message = (install ? "Installing " : "Removing ") + packageId;
				log("Applying package: " + packageId + ", " + changes[i].State);
				_application.Raise(new ExecuteMsiMessageEventArgs(message));
				// The time a package takes, so that the progress can be followed.
				Thread.Sleep(300);
				// Like a Windows Installer package, an install fails when its folder can't be made, as where a file
				// has the folder's path.
				bool failed = install && File.Exists(installFolder);
				string packageLog = Path.ChangeExtension(LogPath, null) + "_" + i.ToString("000") + "_" + packageId + ".log";
				File.WriteAllText(packageLog, DateTime.Now.ToString("s") + " " + message + Environment.NewLine
					+ DateTime.Now.ToString("s") + " " + packageId + (failed ? " failed: '" + installFolder + "' is a file, not a folder."
					: (install ? " installed" : " removed") + " successfully.") + Environment.NewLine);
				setVariable("WixBundleLog_" + packageId, packageLog);
				if (failed)
				{
					// Burn stops at a failed package, leaves the bundle's registration as it was and reports the
					// package's error, here ERROR_INSTALL_FAILURE (1603) as an HRESULT.
					log("Package failed: " + packageId);
					log("Apply complete, status: 0x80070643");
					_application.Raise(new ApplyCompleteEventArgs(unchecked((int)0x80070643)));
					return;
				}
				_application.Raise(new ExecuteProgressEventArgs((i + 1) * 100 / changes.Count));
			}
			// The bundle stays registered while any of its packages is installed.
			string[] present = _plan.Where(p => p.State == RequestState.Present).Select(p => p.PackageId).ToArray();
			if (present.Length > 0)
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_registrationKey))
				{
					key.SetValue("BundleVersion", (string)_manifest.Attribute("Version"));
					key.SetValue("Packages", string.Join(";", present));
				}
			}
			else
			{
				Registry.CurrentUser.DeleteSubKeyTree(_registrationKey, false);
			}
			log("Apply complete, bundle registered: " + (present.Length > 0));
			_application.Raise(new ApplyCompleteEventArgs(0));
		}

		private void setVariable(string name, string value)
		{
			lock (_variables)
			{
				_variables[name] = value;
			}
			log("Setting string variable '" + name + "' to value '" + value + "'");
		}

		private void log(string line)
		{
			lock (_logLock)
			{
				File.AppendAllText(LogPath, "[" + DateTime.Now.ToString("HH:mm:ss.fff") + "] " + line + Environment.NewLine);
			}
		}
	}
}
