using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BootstrapperApp.Services.DialogService
{
    internal class DialogService : IDialogService
    {
        /// <summary>
        /// Lays the RTF text out as a document and prints it on the printer the user picks; nothing is printed when
        /// the dialog is cancelled.
        /// </summary>
        public void ShowPrintDialog(string rtfContent)
        {
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() != true)
            {
                return;
            }

            FlowDocument document = new FlowDocument();
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(rtfContent)))
            {
                new TextRange(document.ContentStart, document.ContentEnd).Load(stream, DataFormats.Rtf);
            }
            // One column the width of the printable area.
            document.PagePadding = new Thickness(48);
            document.ColumnWidth = printDialog.PrintableAreaWidth;

            printDialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, "License");
        }
    }
}
