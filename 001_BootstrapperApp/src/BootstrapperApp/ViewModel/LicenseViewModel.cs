/*
 * Backs the license page: the RTF text is read once from a file next to the program, shown, and
 * can be sent to a print dialog. The wizard may continue only after the acceptance box is ticked,
 * and a language message updates the Next label.
 */
using BootstrapperApp.Handlers.FileHandler;
using BootstrapperApp.RelayCommand;
using BootstrapperApp.Services.DialogService;
using Caliburn.Micro;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BootstrapperApp.ViewModel
{
    internal class LicenseViewModel : BaseViewModel
    {
        private readonly IDialogService _dialogService;
        public LicenseViewModel(string licenseResourcePath, IEventAggregator eventAggregator)
        {
            PageName = "License";
            PageId = "LM_LICENSE";

            eventAggregator.Subscribe(this);

            // A relative path is resolved against the program's folder, wherever the process was
            // started.
            var path = System.IO.Path.Combine(System.AppContext.BaseDirectory, licenseResourcePath);

            // Read once; changes to the file after construction are not shown.
            LicenseContent = FileHandler.ReadRtfFile(path);

            _dialogService = new DialogService();
        }

        public ICommand PrintCommand => new RelayCommand.RelayCommand(Print);

        private bool CanExecute(object obj)
        {
            return IsLicenseAccepted;
        }

        private bool _isLicenseAccepted;
        public bool IsLicenseAccepted
        {
            get => _isLicenseAccepted;
            // CanGoFurther is notified too, so a binding on it re-reads as soon as the box
            // changes.
            set
            {
                _isLicenseAccepted = value;
                OnPropertyChanged(nameof(IsLicenseAccepted));
                OnPropertyChanged(nameof(CanGoFurther));
            }
        }

        /// <summary>
        /// Starts false, so the page blocks progress until the user accepts.
        /// </summary>
        public override bool CanExecute()
        {
            return IsLicenseAccepted;
        }

        public string LicenseContent { get; set; }

        private void Print(object param)
        {
            // Prints the same RTF text that was loaded at construction.
            _dialogService.ShowPrintDialog(LicenseContent);
        }

        public override Task HandleAsync(Model.Language message, CancellationToken cancellationToken)
        {
            NextStepAction = Application.Current?.TryFindResource("IDS_NEXT_BUTTON")?.ToString() ?? "";
            return Task.CompletedTask;
        }
    }
}
