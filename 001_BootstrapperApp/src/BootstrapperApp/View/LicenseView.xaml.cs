using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BootstrapperApp.ViewModel;

namespace BootstrapperApp.View;

/// <summary>
/// Interaktionslogik für LicenseView.xaml
/// </summary>
public partial class LicenseView : ContentControl
{
    public LicenseView()
    {
        // Loads LicenseView.xaml; must run before its content is used.
        InitializeComponent();
        // The licence is RTF text: a binding can't fill a rich text box, so it is loaded here.
        DataContextChanged += (sender, e) =>
        {
            if (e.NewValue is LicenseViewModel viewModel)
            {
                using var stream = new MemoryStream(Encoding.UTF8.GetBytes(viewModel.LicenseContent));
                new TextRange(rtbLicense.Document.ContentStart, rtbLicense.Document.ContentEnd).Load(stream, DataFormats.Rtf);
            }
        };
    }
}
