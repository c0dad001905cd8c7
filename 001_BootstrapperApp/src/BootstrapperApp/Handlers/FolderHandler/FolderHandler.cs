/*
 * Checks whether a directory exists and shows a folder in Windows Explorer by starting
 * explorer.exe.
 */
using System.Diagnostics;

namespace BootstrapperApp.Handlers.FolderHandler
{
    public class FolderHandler : IFolderHandler
    {
        public bool IsFolderExist(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Shows the folder in Explorer.
        /// </summary>
        public void OpenFolder(string path)
        {
            // The path is wrapped in quotes so that a path containing spaces reaches Explorer as
            // one argument.
            Process.Start("explorer.exe", $"\"{path}\"");
        }
    }
}
