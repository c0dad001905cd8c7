/*
 * Tests the wizard's rules through SettingsModel, Wizard runs and InstallPathView, and checks each
 * outcome against either settings values or text in the run's log. The first tests apply
 * command-line options one by one and check which package is chosen, which folder is the default
 * and how option values are stored. The later tests read the log of quiet or upgrade runs to check
 * the package plan, the restart choice and what a run does when the bundle is already installed.
 * The last test checks when the install button is enabled.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Bootstrapper.UI.Tests;

/// <summary>The rules the wizard's jobs rest on: options, default folders, package plan, silent runs, key check.</summary>
public sealed class WizardRuleTests : SetupTest
{
	[Theory]
	[InlineData("", false, "I.AddIn.User.x86")]
	[InlineData("/x64", false, "I.AddIn.User.x64")]
	[InlineData("/ADMIN", true, "I.AddIn.Admin.x86")]
	[InlineData("/x64 /admin", true, "I.AddIn.Admin.x64")]
	[InlineData("/admin /x64 /x86", true, "I.AddIn.Admin.x86")]
	public void ModeOptionsChooseThePackageAndItsDefaultFolder(string args, bool admin, string package)
	{
		// The folder starts at a non-default value, so the assertion proves the mode options
		// replace it with the mode's default folder.
		SettingsModel settings = new SettingsModel { InstallFolder = "/elsewhere" };
		// RemoveEmptyEntries makes the empty case apply no option at all; the cases also show that
		// option names match regardless of case and that the last of /x64 and /x86 wins.
		foreach (string arg in args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
		{
			settings.ApplyCommandLineArgument(arg);
		}
		// An unrecognised option is applied last, and the expected folder and package show that it
		// changes neither.
		settings.ApplyCommandLineArgument("/unknown");
		Environment.SpecialFolder root = admin ? Environment.SpecialFolder.ProgramFiles : Environment.SpecialFolder.ApplicationData;
		Assert.Equal(Path.Combine(Environment.GetFolderPath(root), "Outlook2Web"), settings.InstallFolder);
		Assert.Equal(package, settings.PackageName);
	}

	[Theory]
	[InlineData("/key=Abcd-EFGH", "abcd-efgh True    True False")]
	[InlineData("/key=", " True    True False")]
	[InlineData("/KEY=0123456789abcdefghij0123456789ABCDEF", "0123456789abcdefghij0123456789abcd True    True False")]
	[InlineData("/format= HTML ", " False html   True False")]
	[InlineData("/calendar=ICS", " False  ics  True False")]
	[InlineData("/Contact=VCard", " False   vcard True False")]
	[InlineData("/NoOutlookRestart", " False    False False")]
	[InlineData("/noupdatescheck", " False    True True")]
	public void ValueOptionsAreLowercasedAndKeptInTheSettings(string arg, string expected)
	{
		SettingsModel s = new SettingsModel();
		s.ApplyCommandLineArgument(arg);
		// Fields are joined by single spaces, so empty values show as doubled spaces: "/format=
		// HTML " gives an empty key, False, "html" trimmed and lowercased, two empty formats, True
		// and False. An empty "/key=" still sets the activation as pending, and a 36-character key
		// is kept as its first 34 characters, lowercased.
		Assert.Equal(expected, $"{s.ActivationKey} {s.IsActivationActionPending} {s.EmailFormat} {s.CalendarFormat} {s.ContactFormat} {s.RestartOutlookApplication} {s.DisableAutoUpdatesCheck}");
	}

	[Theory]
	[InlineData("/x64", "I.AddIn.User.x64")]
	[InlineData("/admin", "I.AddIn.Admin.x86")]
	[InlineData("/admin /x64", "I.AddIn.Admin.x64")]
	public void OnlyThePackageOfTheChosenModeIsPlannedPresent(string args, string package)
	{
		// The /quiet prefix lets the run finish without any click, and End returns the log text.
		string log = new Wizard(("/quiet " + args).Split(' ')).End();
		foreach (string id in new[] { "I.AddIn.User.x86", "I.AddIn.User.x64", "I.AddIn.Admin.x86", "I.AddIn.Admin.x64" })
		{
			// All four ids must be planned, and only the chosen one is requested Present.
			Assert.Contains("Planned package: " + id + ", requested: " + (id == package ? "Present" : "Absent"), log);
		}
	}

	[Fact]
	public void AnUpgradeRunIsQuietButKeepsTheRestartChoice()
	{
		// The run ends without a click, so no view waited for one; only a run without display forces NO.
		Wizard wizard = new Wizard("-burn.related.upgrade");
		string log = wizard.End();
		Assert.Equal(0, wizard.ExitCode);
		Assert.Contains("'OUTLOOKRESTART' to value 'YES'", log);
		Assert.Contains("Apply complete, bundle registered: True", log);
	}

	[Theory]
	[InlineData("/quiet", "Detect aborted by the bootstrapper application", "Plan begin")]
	[InlineData("/quiet /uninstall", "Apply complete, bundle registered: False", "requested: Present")]
	[InlineData("-burn.related.upgrade", "Plan begin, action: Uninstall", "requested: Present")]
	public void SilentRunsOnAnInstalledBundle(string args, string expected, string unexpected)
	{
		// A first quiet install leaves the bundle installed, so the second run starts from a
		// detected bundle.
		Assert.Equal(0, RunSetup("/quiet").Code);
		(int code, string log) = RunSetup(args);
		Assert.Equal(0, code);
		Assert.Contains("Detect begin, bundle installed: True", log);
		Assert.Contains(expected, log);
		Assert.DoesNotContain(unexpected, log);
	}

	[Theory]
	[InlineData(false, "", true)]
	[InlineData(true, "ABCD-EFGH-IJKL-MNOP", false)]
	public void InstallIsBlockedWhileActivationIsTickedAndTheKeyIsRefused(bool activate, string key, bool installEnabled)
	{
		// With activation ticked, the refused key must disable btnNext; with activation unticked
		// and an empty key, btnNext stays enabled.
		SettingsModel settings = new SettingsModel { IsActivationActionPending = activate, ActivationKey = key };
		using InstallPathView view = new InstallPathView(settings);
		// Find searches child controls as well, and Single requires exactly one control named
		// btnNext.
		Assert.Equal(installEnabled, view.Controls.Find("btnNext", true).Single().Enabled);
	}
}
