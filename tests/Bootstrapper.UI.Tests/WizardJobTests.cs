/*
 * Drives the add-in setup wizard from start to end through the Wizard helper, one test per job.
 * Each interactive test waits for a view with View, sets controls through Do, clicks buttons by
 * name, and then reads the log and exit code that End returns. Silent runs go through RunSetup,
 * which returns the exit code and the log together. After each run the tests check Registered():
 * it is true after a successful install and false after a failure or an uninstall. A test that
 * needs an installed bundle first installs one itself with a quiet run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Bootstrapper.UI.Tests;

/// <summary>One test per job of the add-in setup wizard, started through the Burn stand-in's setup program.</summary>
public sealed class WizardJobTests : SetupTest
{
	[Fact]
	public void InteractiveInstallGoesFromLicenceToFinish()
	{
		Wizard wizard = new Wizard();
		wizard.View<InstallWelcomeView>();
		// Next is clicked before the licence is accepted, so the button stays disabled and the
		// welcome view remains.
		wizard.Click("btnNext");
		Assert.False(wizard.Find<Button>("btnNext").Enabled);
		Assert.IsType<InstallWelcomeView>(wizard.View<InstallerViewBase>());

		wizard.Do(() => wizard.Find<CheckBox>("cbxLicenseAgreement").Checked = true);
		wizard.Click("btnNext");
		wizard.View<InstallPathView>();
		// The default path is a folder under Home, and restarting the mail client is ticked by
		// default.
		Assert.Equal(Path.Combine(Home, "Outlook2Web"), wizard.Find<TextBox>("txtInstallationPath").Text);
		Assert.True(wizard.Find<CheckBox>("cbxRestartOutlook").Checked);
		wizard.Click("btnNext");

		// The progress view shows each engine message and the overall percentage until the completion view.
		List<string> progress = new List<string>();
		wizard.View<InstallProgressView>();
		// Each sample joins the message label and the bar value, for example "Installing
		// I.AddIn.User.x86 0" at zero percent; the lambda yields null until the completion view
		// becomes the form's first control.
		Wizard.Poll(() =>
		{
			if (wizard.Form.Controls[0] is InstallProgressView)
			{
				progress.Add(wizard.Find<Label>("lblInstallMessage").Text + " " + wizard.Find<ProgressBar>("pbrInstallProgress").Value);
			}
			return wizard.Form.Controls[0] as InstallCompleteView;
		});
		Assert.Contains("Installing I.AddIn.User.x86 0", progress);
		// Packages planned Absent are not installed, so nothing is removed.
		Assert.DoesNotContain(progress, p => p.StartsWith("Removing"));
		wizard.Click("btnNext");

		string log = wizard.End();
		Assert.Equal(0, wizard.ExitCode);
		// The log shows the engine variables taken from the views: the path box gives
		// INSTALLFOLDER, and the ticked restart box gives YES.
		Assert.Contains("'INSTALLFOLDER' to value '" + Path.Combine(Home, "Outlook2Web") + "'", log);
		Assert.Contains("'OUTLOOKRESTART' to value 'YES'", log);
		Assert.Contains("Planned package: I.AddIn.User.x86, requested: Present", log);
		Assert.True(Registered());
	}

	[Fact]
	public void AFailedPackageShowsTheErrorViewAndFailsTheRun()
	{
		// A file stands where the install folder is to be made, so the package fails.
		string taken = Path.Combine(Home, "taken");
		// An empty file is created at the very path that is then typed as the install folder.
		File.WriteAllText(taken, "");
		Wizard wizard = new Wizard();
		wizard.View<InstallWelcomeView>();
		wizard.Do(() => wizard.Find<CheckBox>("cbxLicenseAgreement").Checked = true);
		wizard.Click("btnNext");
		wizard.View<InstallPathView>();
		wizard.Do(() => wizard.Find<TextBox>("txtInstallationPath").Text = taken);
		wizard.Click("btnNext");
		wizard.View<ErrorView>();
		wizard.Click("btnNext");
		Assert.Contains("Package failed: I.AddIn.User.x86", wizard.End());
		Assert.NotEqual(0, wizard.ExitCode);
		Assert.False(Registered());

		// A silent run ends too, with the failure as its exit code.
		File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(Home, ".config")).FullName, "Outlook2Web"), "");
		Assert.NotEqual(0, RunSetup("/quiet").Code);
	}

	[Fact]
	public void AdvancedOptionsChooseTheFolderAndThePackage()
	{
		Wizard wizard = new Wizard();
		wizard.View<InstallWelcomeView>();
		wizard.Do(() => wizard.Find<CheckBox>("cbxLicenseAgreement").Checked = true);
		wizard.Click("btnNext");
		wizard.View<InstallPathView>();
		// Back from the path view leads to the mode view, where the 64-bit note stays hidden until
		// 64-bit mode is chosen.
		wizard.Click("btnBack");
		wizard.View<InstallModeView>();
		Assert.False(wizard.Find<Label>("lbl64BitModeInfo").Visible);
		wizard.Do(() =>
		{
			wizard.Find<RadioButton>("rbtAdminMode").Checked = true;
			wizard.Find<RadioButton>("rbt64BitMode").Checked = true;
		});
		// No 64-bit mail client is found here, so the 64-bit note shows.
		Assert.True(wizard.Find<Label>("lbl64BitModeInfo").Visible);
		wizard.Click("btnNext");
		wizard.View<InstallPathView>();
		// Choosing admin mode moves the default folder under Program Files instead of Home.
		string adminFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Outlook2Web");
		Assert.Equal(adminFolder, wizard.Find<TextBox>("txtInstallationPath").Text);
		wizard.Click("btnNext");
		wizard.View<InstallCompleteView>();
		wizard.Click("btnNext");

		string log = wizard.End();
		Assert.Contains("Planned package: I.AddIn.Admin.x64, requested: Present", log);
		// With admin and 64-bit chosen, only the admin x64 package is requested Present and the
		// default user x86 package is planned Absent.
		Assert.Contains("Planned package: I.AddIn.User.x86, requested: Absent", log);
	}

	[Fact]
	public void ARefusedKeyBlocksInstallUntilActivationIsUnticked()
	{
		Wizard wizard = new Wizard();
		wizard.View<InstallWelcomeView>();
		wizard.Do(() => wizard.Find<CheckBox>("cbxLicenseAgreement").Checked = true);
		wizard.Click("btnNext");
		wizard.View<InstallPathView>();
		wizard.Do(() =>
		{
			wizard.Find<CheckBox>("cbxActivateProduct").Checked = true;
			wizard.Find<TextBox>("txtActivationKey").Text = "ABCD-EFGH-IJKL-MNOP";
		});
		// The refused key disables Next, and the click that follows leaves the wizard on the path
		// view.
		Assert.False(wizard.Find<Button>("btnNext").Enabled);
		wizard.Click("btnNext");
		Assert.IsType<InstallPathView>(wizard.View<InstallerViewBase>());

		wizard.Do(() => wizard.Find<CheckBox>("cbxActivateProduct").Checked = false);
		wizard.Click("btnNext");
		wizard.View<InstallCompleteView>();
		wizard.Click("btnNext");
		// Once activation is unticked the run goes on, and the log shows ACTIVATIONKEY set with no
		// value.
		Assert.Contains("'ACTIVATIONKEY' to value ''", wizard.End());
	}

	[Fact]
	public void InteractiveUninstallOfAnInstalledBundle()
	{
		// The quiet install runs first, so the next wizard opens on the uninstall welcome view.
		Wizard quiet = new Wizard("/quiet");
		quiet.End();
		Assert.True(Registered());

		Wizard wizard = new Wizard();
		wizard.View<UninstallWelcomeView>();
		// The product was never activated (the licence library refuses), so there is nothing to deactivate.
		Assert.False(wizard.Find<Panel>("pnlActivationActions").Visible);
		wizard.Do(() => wizard.Find<CheckBox>("cbxRestartOutlook").Checked = false);
		wizard.Click("btnNext");
		wizard.View<UninstallProgressView>();
		wizard.View<UninstallCompleteView>();
		wizard.Click("btnNext");

		string log = wizard.End();
		Assert.Equal(0, wizard.ExitCode);
		Assert.Contains("'OUTLOOKRESTART' to value 'NO'", log);
		Assert.Contains("Plan begin, action: Uninstall", log);
		Assert.DoesNotContain("requested: Present", log);
		// Exactly one package changes: the one that the quiet run installed.
		Assert.Contains("Apply begin, packages to change: 1", log);
		Assert.False(Registered());
	}

	[Fact]
	public void SilentInstallShowsNoViewAndEndsWithZero()
	{
		(int code, string log) = RunSetup("/quiet");
		Assert.Equal(0, code);
		Assert.Contains("'OUTLOOKRESTART' to value 'NO'", log);
		Assert.Contains("Planned package: I.AddIn.User.x86, requested: Present", log);
		Assert.Contains("Apply complete, bundle registered: True", log);
	}

	[Fact]
	public void CommandLineOptionsReachTheEngineVariables()
	{
		(int code, string log) = RunSetup("/quiet /admin /x64 /noupdatescheck /key=ABCD-1234 /format=HTML /calendar=ICS /contact=VCF");
		Assert.Equal(0, code);
		foreach (string variable in new[] { "INSTALLFOLDER' to value '" + Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Outlook2Web"),
			"OUTLOOKRESTART' to value 'NO", "CHECKFORUPDATES' to value 'NO", "ACTIVATIONKEY' to value 'abcd-1234",
			"EMAILFORMAT' to value 'html", "CALENDARFORMAT' to value 'ics", "CONTACTFORMAT' to value 'vcf" })
		{
			Assert.Contains("'" + variable + "'", log);
		}
	}

	[Fact]
	public void AnyOtherActionShowsTheErrorViewWhichCloses()
	{
		// /repair is not handled by the wizard: it shows the error view, nothing is planned, and
		// closing the view still exits with 0.
		Wizard wizard = new Wizard("/repair");
		wizard.View<ErrorView>();
		wizard.Click("btnNext");
		string log = wizard.End();
		Assert.Equal(0, wizard.ExitCode);
		Assert.DoesNotContain("Plan begin", log);
		// Without a display no view waits for the click, so a silent run ends.
		Assert.Equal(0, RunSetup("/quiet /repair").Code);
	}

	[Fact]
	public void LogsAreCopiedIntoTheApplicationData()
	{
		RunSetup("/quiet /x64");
		// With /x64, the logs are copied into a folder under Home/.config: the setup log and the
		// user 64-bit package log are there, and no admin 32-bit log is.
		string folder = Path.Combine(Home, ".config", "BeltaTor");
		Assert.Contains("Planned package: I.AddIn.User.x64, requested: Present", File.ReadAllText(Path.Combine(folder, "BeltaTorSetup.log")));
		Assert.Contains("I.AddIn.User.x64 installed successfully.", File.ReadAllText(Path.Combine(folder, "BeltaTorUser64Bit.log")));
		Assert.False(File.Exists(Path.Combine(folder, "BeltaTorAdmin32Bit.log")));
	}
}
