#region

using System;
using System.IO;
using System.Runtime;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using wyDay.TurboActivate;

#endregion

namespace Bootstrapper.UI
{
    /// <summary>
    /// Represents an installation settings model.
    /// </summary>
    public sealed class SettingsModel
    {
        /// <summary>
        /// The GetBinaryType code for a 64-bit Windows executable.
        /// </summary>
        private const uint SCS_64_BIT_BINARY = 0x0006;

        [DllImport("kernel32.dll", EntryPoint = "GetBinaryTypeW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool GetBinaryType(string lpApplicationName, out uint lpBinaryType);

        /// <summary>
        /// Gets or sets a value indicating whether Outlook client should be restarted automatically after installation.
        /// </summary>
        /// <value><c>true</c> if Outlook should be restarted; otherwise, <c>false</c>.</value>
        public bool RestartOutlookApplication { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsModel" /> class.
        /// </summary>
        public SettingsModel()
        {
            // The App Paths entry's default value holds the full path of the installed email
            // client's executable; a missing key or value leaves 32-bit mode.
            using (RegistryKey key =
                Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\outlook.exe"))
            {
                string filePath = key?.GetValue(null) as string;

                uint binaryType;
                // Only a confirmed 64-bit binary switches modes; a failed call or any other type
                // keeps the x86 defaults.
                if (!string.IsNullOrEmpty(filePath) && GetBinaryType(filePath, out binaryType) &&
                    binaryType == SCS_64_BIT_BINARY)
                {
                    Is64BitOutlookFound = true;
                    Is64BitMode = true;
                }
            }

            // TurboActivate needs its version GUID set before any of the checks below.
            TurboActivate.VersionGUID = "YOUR-TURBOACTIVATE-VERSION-GUID";

            // Rechecks genuineness every 90 days with a 14-day grace period; anything other than a
            // genuine result counts as not activated.
            IsProductAlreadyActivated = TurboActivate.IsGenuine(90u, 14u, true, false) == IsGenuineResult.Genuine;
            if (IsProductAlreadyActivated)
            {
                // The stored key is loaded only for an activated product, so the view can skip its
                // key panel.
                ActivationKey = TurboActivate.GetPKey();
            }

            UpdateInstallFolder();
        }

        /// <summary>
        /// Gets a value indicating whether a 64-bit Outlook installation was found.
        /// </summary>
        /// <value><c>true</c> if the 64-bit Outlook is installed; otherwise, <c>false</c>.</value>
        public bool Is64BitOutlookFound { get; private set; }

        /// <summary>
        /// Gets a value indicating whether product is already activated.
        /// </summary>
        /// <value><c>true</c> if the product is activated; otherwise, <c>false</c>.</value>
        public bool IsProductAlreadyActivated { get; }

        /// <summary>
        /// Gets or sets a value indicating whether activation action is pending.
        /// </summary>
        /// <value><c>true</c> if activated action is pending; otherwise, <c>false</c>.</value>
        public bool IsActivationActionPending { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether build-in check for update should be disabled.
        /// </summary>
        /// <value><c>true</c> if auto-update check should be disabled; otherwise, <c>false</c>.</value>
        public bool DisableAutoUpdatesCheck { get; private set; }

        /// <summary>
        /// Gets or sets a value setting the email format.
        /// </summary>
        /// <value>A value setting the format for email.</value>
        public string EmailFormat { get; private set; }

        /// <summary>
        /// Gets or sets a value setting the calendar format.
        /// </summary>
        /// <value>A value setting the format for calendar.</value>
        public string CalendarFormat { get; private set; }

        /// <summary>
        /// Gets or sets a value setting the contact format.
        /// </summary>
        /// <value>A value setting the format for contact.</value>
        public string ContactFormat { get; private set; }

        /// <summary>
        /// Gets or sets the product activation key.
        /// </summary>
        /// <value>The activation key.</value>
        public string ActivationKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether installer should run in administrator mode.
        /// </summary>
        /// <value><c>true</c> if installer should run in administrator mode; otherwise, <c>false</c>.</value>
        public bool IsAdminMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether installer should run in 64-bit mode.
        /// </summary>
        /// <value><c>true</c> if installer should run in 64-bit mode; otherwise, <c>false</c>.</value>
        public bool Is64BitMode { get; set; }

        /// <summary>
        /// Gets or sets the path of add-in installation folder.
        /// </summary>
        /// <value>The installation folder.</value>
        public string InstallFolder { get; set; }

        /// <summary>
        /// Gets the name of the installation package.
        /// </summary>
        /// <value>The name of the package.</value>
        public string PackageName => $"I.AddIn.{(IsAdminMode ? "Admin" : "User")}.{(Is64BitMode ? "x64" : "x86")}";

        /// <summary>
        /// Applies the command line argument.
        /// </summary>
        /// <param name="argument">The argument.</param>
        public void ApplyCommandLineArgument(string argument)
        {
            // The switch and the prefix tests compare the lowercased value, so option names are
            // case-insensitive and so is the value taken from /key=.
            string value = argument.ToLowerInvariant();

            switch (value)
            {
                case "/admin":
                    IsAdminMode = true;
                    break;

                case "/x64":
                    Is64BitMode = true;
                    break;

                case "/x86":
                    Is64BitMode = false;
                    break;

                case "/nooutlookrestart":
                    RestartOutlookApplication = false;
                    break;

                case "/noupdatescheck":
                    DisableAutoUpdatesCheck = true;
                    break;
            }

            // These prefix tests run even after a switch case matched; an unknown argument simply
            // changes nothing.
            if (value.StartsWith("/key=", StringComparison.Ordinal))
            {
                // Takes at most 34 characters after the prefix, matching the key box limit;
                // "/key=" alone yields an empty key but still marks activation pending.
                ActivationKey = value.Substring(5, Math.Min(34, value.Length - 5));
                IsActivationActionPending = true;
            }

            if (value.StartsWith("/format=", StringComparison.Ordinal))
            {
                EmailFormat = value.Substring(8).Trim().ToLowerInvariant();
            }

            if (value.StartsWith("/calendar=", StringComparison.Ordinal))
            {
                CalendarFormat = value.Substring(10).Trim().ToLowerInvariant();
            }

            if (value.StartsWith("/contact=", StringComparison.Ordinal))
            {
                ContactFormat = value.Substring(9).Trim().ToLowerInvariant();
            }

            // The folder is recomputed after every argument, so /admin or /x64 given in any order
            // ends with the matching default, and any folder set earlier is replaced.
            UpdateInstallFolder();
        }

        /// <summary>
        /// Updates the install folder.
        /// </summary>
        public void UpdateInstallFolder()
        {
            // User mode installs under the roaming application data folder, and admin x86 mode
            // under Program Files, each in an "Outlook2Web" subfolder.
            InstallFolder = Path.Combine(
                IsAdminMode
                    ? Is64BitMode
                        ? (Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows\\CurrentVersion", "ProgramW6432Dir", null)
                            ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
                                .Replace(" (x86)", string.Empty)).ToString()
                        : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
                    : Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Outlook2Web");
        }
    }
}
