/*
 * Declares a service that opens a file dialog at a default path.
 */
namespace BootstrapperApp.Services.IOService
{
    internal interface IIOService
    {
        string OpenFileDialog(string defaultPath);
    }
}
