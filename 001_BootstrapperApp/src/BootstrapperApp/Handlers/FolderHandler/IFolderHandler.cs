/*
 * Declares the folder existence check and folder opening that FolderHandler implements.
 */
namespace BootstrapperApp.Handlers.FolderHandler
{
    public interface IFolderHandler
    {
        bool IsFolderExist(string path);
        void OpenFolder(string path);
    }
}
