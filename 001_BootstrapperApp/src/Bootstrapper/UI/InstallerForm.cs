/*
 * The single installer window, holding one docked wizard view at a time. The app calls its Show
 * methods from engine callbacks, and the views call them from button clicks. replaceCurrentControl
 * swaps the view and marshals the change onto the UI thread. In quiet mode no view is used:
 * welcome starts planning and hides the window, and complete or error closes the form, which ends
 * Run's message loop.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Bootstrapper.UI
{
	public sealed class InstallerForm : Form
	{
		private readonly BootstrapperApp _bootstrapperApp;
		private IContainer components;

		public InstallerForm()
		{
			InitializeComponent();
		}

		public InstallerForm(BootstrapperApp bootstrapperApp)
			: this()
		{
			_bootstrapperApp = bootstrapperApp;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			string version = _bootstrapperApp.Engine.StringVariables["WixBundleVersion"];
			Text = Text + " v" + version.Substring(0, version.Length - 2);
			if (!IsQuietMode)
			{
				WindowState = FormWindowState.Normal;
				ShowInTaskbar = true;
			}
		}

		public void ShowInstallWelcomeView()
		{
			// In quiet mode no welcome view is shown. Planning starts at once and the window stays
			// hidden; it is hidden on the UI thread, as this runs on the engine thread.
			if (IsQuietMode)
			{
				_bootstrapperApp.StartInstallationProcess();
				Invoke(new Action(Hide));
			}
			else
			{
				replaceCurrentControl(new InstallWelcomeView());
			}
		}

		public void ShowInstallModeView()
		{
			replaceCurrentControl(new InstallModeView(_bootstrapperApp.SettingsModel));
		}

		public void ShowInstallPathView()
		{
			replaceCurrentControl(new InstallPathView(_bootstrapperApp.SettingsModel));
		}

		public void ShowInstallProgressView()
		{
			// The progress view is placed before planning, so later progress callbacks find an
			// IProgressView in Controls[0].
			replaceCurrentControl(new InstallProgressView());
			_bootstrapperApp.StartInstallationProcess();
		}

		public void DisplayExecutionMessage(string message)
		{
			// In quiet mode no view is ever placed, so there is no Controls[0] to update.
			(Controls.Count > 0 ? Controls[0] as IProgressView : null)?.UpdateMessage(message);
		}

		public void UpdateProgressIndicator(int overallPercentage)
		{
			(Controls.Count > 0 ? Controls[0] as IProgressView : null)?.UpdateProgress(overallPercentage);
		}

		public void ShowInstallCompleteView()
		{
			if (IsQuietMode)
			{
				Close();
			}
			else
			{
				replaceCurrentControl(new InstallCompleteView());
			}
		}

		public void ShowUninstallWelcomeView()
		{
			if (IsQuietMode)
			{
				_bootstrapperApp.StartInstallationProcess();
				Invoke(new Action(Hide));
			}
			else
			{
				replaceCurrentControl(new UninstallWelcomeView(_bootstrapperApp.SettingsModel));
			}
		}

		public void ShowUninstallProgressView()
		{
			replaceCurrentControl(new UninstallProgressView());
			_bootstrapperApp.StartInstallationProcess();
		}

		public void ShowUninstallCompleteView()
		{
			if (IsQuietMode)
			{
				Close();
			}
			else
			{
				replaceCurrentControl(new UninstallCompleteView());
			}
		}

		public void ShowErrorView()
		{
			// In quiet mode nobody could close the error view, so the window closes at once.
			if (IsQuietMode)
			{
				Close();
			}
			else
			{
				replaceCurrentControl(new ErrorView());
			}
		}

		private bool IsQuietMode
		{
			get
			{
				// Quiet when display is None, and also when the bundle runs as an upgrade, even if
				// display is allowed.
				if (_bootstrapperApp.Command.Display != Display.None)
				{
					return _bootstrapperApp.Command.Relation == RelationType.Upgrade;
				}
				return true;
			}
		}

		private void replaceCurrentControl(InstallerViewBase newViewControl)
		{
			// Engine callbacks arrive on another thread, so the call is re-run synchronously on
			// the UI thread.
			if (InvokeRequired)
			{
				Invoke(new Action<InstallerViewBase>(replaceCurrentControl), newViewControl);
				return;
			}
			// The old view is disposed once the current message, often a click on its own button, is handled.
			foreach (Control oldViewControl in Controls)
			{
				BeginInvoke(new Action(oldViewControl.Dispose));
			}
			// Clear only detaches the old view; the Dispose calls posted above free it.
			Controls.Clear();
			Controls.Add(newViewControl);
			newViewControl.Dock = DockStyle.Fill;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(InstallerForm));
			SuspendLayout();
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(494, 357);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			MaximizeBox = false;
			Name = "InstallerForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "BeltaTor Setup";
			WindowState = FormWindowState.Minimized;
			ResumeLayout(false);
		}
	}
}
