/*
 * Lets the user pick a folder in a dialog that opens at, and is rooted to, the given path. It
 * returns the chosen folder, or the given path if nothing was chosen.
 */
using Microsoft.Win32;

namespace BootstrapperApp.Services.IOService
{
    internal class IOService : IIOService
    {
        public string OpenFileDialog(string defaultPath)
        {
            string selectedDirectory = string.Empty;
            OpenFolderDialog folderDialog = new OpenFolderDialog()
            {
                Title = "Select a folder",
                InitialDirectory = defaultPath,
                RootDirectory = defaultPath
            };
            if (folderDialog.ShowDialog() == true)
            {
                selectedDirectory = folderDialog.FolderName;
            }

            // A cancelled dialog leaves selectedDirectory empty, so the caller gets defaultPath
            // back instead of an empty string.
            if(selectedDirectory == string.Empty)
            {
                return defaultPath;
            }

            return selectedDirectory;
        }
    }
}
