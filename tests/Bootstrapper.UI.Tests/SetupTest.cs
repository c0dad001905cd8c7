using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Bootstrapper.UI;
using BurnSetup;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bootstrapper.UI.Tests;

/// <summary>
/// Starts the setup program as a user does, in a process of its own with a scratch home (its registry and
/// application data), or in this process to click through the wizard. Cleans up the installed state after.
/// </summary>
public abstract class SetupTest : IDisposable
{
	private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
	private static readonly string BundleKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\"
		+ (string)XElement.Load(Path.Combine(Folder, "bundle.xml")).Attribute("Id");
	private readonly string _xdgConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

	protected readonly string Home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "setup-test-" + Guid.NewGuid().ToString("N"))).FullName;

	protected SetupTest()
	{
		// In this process the wizard copies its logs into Home/BeltaTor, and the bundle starts uninstalled.
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
		Registry.CurrentUser.DeleteSubKeyTree(BundleKey, false);
	}

	protected static bool Registered()
	{
		using RegistryKey key = Registry.CurrentUser.OpenSubKey(BundleKey);
		return key != null;
	}

	/// <summary>Runs BurnSetup.exe with the arguments under Home; returns its exit code and engine log.</summary>
	protected (int Code, string Log) RunSetup(string args)
	{
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "BurnSetup.exe") + "\" " + args) { UseShellExecute = false };
		start.EnvironmentVariables["HOME"] = Home;
		start.EnvironmentVariables["TMPDIR"] = Home;
		start.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
		using Process process = Process.Start(start);
		if (!process.WaitForExit(60000))
		{
			process.Kill();
			Assert.Fail("BurnSetup " + args + " did not end");
		}
		string log = Directory.GetFiles(Home, "AddInSetup_*.log").Where(f => Path.GetFileName(f).Count(c => c == '_') == 1).OrderBy(f => f).Last();
		return (process.ExitCode, File.ReadAllText(log));
	}

	public void Dispose()
	{
		Registry.CurrentUser.DeleteSubKeyTree(BundleKey, false);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _xdgConfigHome);
		Directory.Delete(Home, true);
	}

	/// <summary>The setup program's Burn run in this process, its wizard driven on the wizard's UI thread.</summary>
	protected sealed class Wizard
	{
		private readonly Burn _burn;
		private readonly Thread _thread;
		private readonly Form[] _formsBefore = Application.OpenForms.Cast<Form>().ToArray();
		private InstallerForm _form;

		public Wizard(params string[] args)
		{
			_burn = new Burn(args, code => ExitCode = code);
			_thread = _burn.Start();
		}

		public int? ExitCode { get; private set; }

		public InstallerForm Form => _form ??= Poll(() => Application.OpenForms.OfType<InstallerForm>().FirstOrDefault(f => !_formsBefore.Contains(f)));

		/// <summary>Waits until the form shows a view of type T.</summary>
		public T View<T>() where T : Control => Poll(() => (T)Form.Invoke(new Func<T>(() => Form.Controls.Count > 0 ? Form.Controls[0] as T : null)), () => Form.Controls.Count > 0 ? Form.Controls[0].GetType().Name : "no view");

		public T Find<T>(string name) where T : Control => (T)Form.Controls.Find(name, true).Single();

		public void Do(Action action) => Form.Invoke(action);

		public void Click(string name) => Do(() => Find<Button>(name).PerformClick());

		/// <summary>Waits for Run to return and gives the engine log; removes the engine's log files.</summary>
		public string End()
		{
			Assert.True(_thread.Join(30000), "the wizard did not end");
			string log = File.ReadAllText(_burn.LogPath);
			foreach (string file in Directory.GetFiles(Path.GetDirectoryName(_burn.LogPath), Path.GetFileNameWithoutExtension(_burn.LogPath) + "*"))
			{
				File.Delete(file);
			}
			return log;
		}

		public static T Poll<T>(Func<T> probe, Func<string> seen = null) where T : class
		{
			for (int i = 0; i < 1000; i++)
			{
				try
				{
					T result = probe();
					if (result != null)
					{
						return result;
					}
				}
				catch (Exception e) when (e is InvalidOperationException || e is ArgumentException)
				{
					// The form list or the view changed while it was read; read it again.
				}
				Thread.Sleep(20);
			}
			throw new TimeoutException("waited in vain for " + typeof(T).Name + "; seen: " + seen?.Invoke());
		}
	}
}
