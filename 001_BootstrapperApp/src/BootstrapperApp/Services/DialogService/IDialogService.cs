/*
 * Declares a service that shows a print dialog for RTF text.
 */
namespace BootstrapperApp.Services.DialogService
{
    internal interface IDialogService
    {
        void ShowPrintDialog(string rtfContent);
    }
}
