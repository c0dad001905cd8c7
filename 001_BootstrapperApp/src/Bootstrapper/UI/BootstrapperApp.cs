/*
 * Runs the bootstrapper's user interface and drives the engine through detect, plan and apply.
 * Command-line settings are read first. Detection starts when the window is shown, and its result
 * chooses install or uninstall. A view, or the quiet-mode path, then calls
 * StartInstallationProcess, which passes settings to the engine as variables and plans. Plan
 * completion starts apply, and apply progress and completion are routed to the form. When the
 * window closes, bundle logs are copied into a per-user folder and the engine quits with the
 * recorded apply status.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

// The host finds the bootstrapper application class through this attribute.
[assembly: BootstrapperApplication(typeof(Bootstrapper.UI.BootstrapperApp))]

namespace Bootstrapper.UI
{
	public sealed class BootstrapperApp : BootstrapperApplication
	{
		/// <summary>
		/// Built in the constructor, so the form exists before any engine callback can reach it.
		/// </summary>
		private readonly InstallerForm _installerForm;
		/// <summary>
		/// Starts as the command-line action; detection may turn it into Uninstall or Unknown, and
		/// the detect and apply completion handlers branch on it.
		/// </summary>
		private LaunchAction _action;
		/// <summary>
		/// Passed to Engine.Quit; it stays 0 if apply never completes.
		/// </summary>
		private int _applyStatus;

		/// <summary>
		/// The single settings instance that the command line fills and the views read and edit.
		/// </summary>
		public SettingsModel SettingsModel { get; } = new SettingsModel();

		public BootstrapperApp()
		{
			_installerForm = new InstallerForm(this);
		}

		protected override void Run()
		{
			_action = Command.Action;
			// Arguments are handed to the settings model one by one, in command-line order.
			foreach (string commandLineArg in Command.GetCommandLineArgs())
			{
				SettingsModel.ApplyCommandLineArgument(commandLineArg);
			}
			// This runs after the arguments are applied, so a silent run always has the restart
			// setting off, whatever the arguments asked.
			if (Command.Display == Display.None)
			{
				SettingsModel.RestartOutlookApplication = false;
			}
			// Detection starts once the form is shown, so its callbacks, which choose the first view
			// from the engine thread, find the window handle made on this thread.
			_installerForm.Shown += (sender, e) => Engine.Detect();
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Blocks until the form closes, so the log copy and Quit run only after the UI is
			// gone.
			Application.Run(_installerForm);
			copyLogsIntoInstallLocation();
			// A failed apply passes its negative status here; a run that never applied passes 0.
			Engine.Quit(_applyStatus);
		}

		protected override void OnDetectBegin(DetectBeginEventArgs eventArgs)
		{
			base.OnDetectBegin(eventArgs);
			// If the product is already present, an interactive run switches to uninstall. A
			// silent run not asked to uninstall aborts detection and sets Unknown, which
			// OnDetectComplete turns into Quit(0).
			if (eventArgs.Installed)
			{
				if (_action != LaunchAction.Uninstall && Command.Display == Display.None)
				{
					eventArgs.Result = Result.Abort;
					_action = LaunchAction.Unknown;
					return;
				}
				_action = LaunchAction.Uninstall;
			}
		}

		protected override void OnDetectComplete(DetectCompleteEventArgs eventArgs)
		{
			base.OnDetectComplete(eventArgs);
			// Any other action, such as Repair, falls to the error view.
			switch (_action)
			{
			case LaunchAction.Uninstall:
				_installerForm.ShowUninstallWelcomeView();
				break;
			case LaunchAction.Install:
				_installerForm.ShowInstallWelcomeView();
				break;
			case LaunchAction.Unknown:
				Engine.Quit(0);
				break;
			default:
				_installerForm.ShowErrorView();
				break;
			}
		}

		protected override void OnPlanPackageBegin(PlanPackageBeginEventArgs args)
		{
			base.OnPlanPackageBegin(args);
			// Only the package whose id equals SettingsModel.PackageName (ordinal, case-sensitive)
			// stays requested present. Every other package planned present is set absent, and
			// packages with other requested states are left alone.
			if (args.State == RequestState.Present && !string.Equals(args.PackageId, SettingsModel.PackageName, StringComparison.Ordinal))
			{
				args.State = RequestState.Absent;
			}
		}

		protected override void OnPlanComplete(PlanCompleteEventArgs eventArgs)
		{
			base.OnPlanComplete(eventArgs);
			// Apply starts straight from plan completion, with the form's handle as the parent
			// window for engine UI.
			Engine.Apply(_installerForm.Handle);
		}

		protected override void OnExecuteMsiMessage(ExecuteMsiMessageEventArgs eventArgs)
		{
			base.OnExecuteMsiMessage(eventArgs);
			_installerForm.DisplayExecutionMessage(eventArgs.Message);
		}

		protected override void OnExecuteProgress(ExecuteProgressEventArgs eventArgs)
		{
			base.OnExecuteProgress(eventArgs);
			_installerForm.UpdateProgressIndicator(eventArgs.OverallPercentage);
		}

		protected override void OnApplyComplete(ApplyCompleteEventArgs eventArgs)
		{
			base.OnApplyComplete(eventArgs);
			// A failed package fails the apply: the error view is shown, and the bundle quits with the status.
			_applyStatus = eventArgs.Status;
			// A status below zero is a failure HRESULT; zero or above goes on to the completion
			// view for the action.
			if (eventArgs.Status < 0)
			{
				_installerForm.ShowErrorView();
				return;
			}
			switch (_action)
			{
			case LaunchAction.Uninstall:
				_installerForm.ShowUninstallCompleteView();
				break;
			case LaunchAction.Install:
				_installerForm.ShowInstallCompleteView();
				break;
			default:
				_installerForm.ShowErrorView();
				break;
			}
		}

		/// <summary>
		/// Must run after detection, because it plans whatever _action detection left. The
		/// variables are set before Plan so planning sees them. DisableAutoUpdatesCheck is
		/// inverted, true gives "NO". The activation key is sent only while an activation is
		/// pending, otherwise an empty string. Null formats become empty strings.
		/// </summary>
		internal void StartInstallationProcess()
		{
			Engine.StringVariables["INSTALLFOLDER"] = SettingsModel.InstallFolder;
			Engine.StringVariables["OUTLOOKRESTART"] = (SettingsModel.RestartOutlookApplication ? "YES" : "NO");
			Engine.StringVariables["CHECKFORUPDATES"] = (SettingsModel.DisableAutoUpdatesCheck ? "NO" : "YES");
			Engine.StringVariables["ACTIVATIONKEY"] = (SettingsModel.IsActivationActionPending ? SettingsModel.ActivationKey : string.Empty);
			Engine.StringVariables["EMAILFORMAT"] = SettingsModel.EmailFormat ?? string.Empty;
			Engine.StringVariables["CALENDARFORMAT"] = SettingsModel.CalendarFormat ?? string.Empty;
			Engine.StringVariables["CONTACTFORMAT"] = SettingsModel.ContactFormat ?? string.Empty;
			Engine.Plan(_action);
		}

		private void copyLogsIntoInstallLocation()
		{
			// A folder under the user's roaming application data; CreateDirectory also makes any
			// missing parent folders.
			string targetFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "BeltaTor");
			if (!Directory.Exists(targetFolder))
			{
				Directory.CreateDirectory(targetFolder);
			}
			// The bundle log and four per-package logs each come from an engine variable and are
			// copied only when that variable holds a path.
			copyLogIntoInstallLocation(targetFolder, "WixBundleLog", "BeltaTorSetup.log");
			copyLogIntoInstallLocation(targetFolder, "WixBundleLog_I.AddIn.User.x86", "BeltaTorUser32Bit.log");
			copyLogIntoInstallLocation(targetFolder, "WixBundleLog_I.AddIn.User.x64", "BeltaTorUser64Bit.log");
			copyLogIntoInstallLocation(targetFolder, "WixBundleLog_I.AddIn.Admin.x86", "BeltaTorAdmin32Bit.log");
			copyLogIntoInstallLocation(targetFolder, "WixBundleLog_I.AddIn.Admin.x64", "BeltaTorAdmin64Bit.log");
		}

		/// <summary>
		/// Any exception, such as an unknown variable or an unreadable file, is caught here, so one
		/// log cannot stop the other copies or the final Quit.
		/// </summary>
		private void copyLogIntoInstallLocation(string targetFolder, string logVariable, string logName)
		{
			try
			{
				string logPath = Engine.StringVariables[logVariable];
				if (string.IsNullOrEmpty(logPath))
				{
					return;
				}
				string destFileName = Path.Combine(targetFolder, logName);
				// Overwriting lets a later run replace logs from an earlier one.
				File.Copy(logPath, destFileName, overwrite: true);
			}
			catch (Exception)
			{
			}
		}
	}
}
