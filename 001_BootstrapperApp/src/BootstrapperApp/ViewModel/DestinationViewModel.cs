/*
 * Drives the install-location page of the wizard: the chosen folder lives in SelectedPath, and
 * every change to it is pushed into the shared WiXBaModel and refreshes the bound space figures.
 * Whether the wizard may move on depends on comparing the bundle's required size with the free
 * space the hardware checker reports for that folder. A language message from the event aggregator
 * only refreshes the localized Next label.
 */
using BootstrapperApp.Consts;
using static BootstrapperApp.Installer.WiXBoostrapperApp;
using BootstrapperApp.Model;
using BootstrapperApp.RelayCommand;
using BootstrapperApp.Services.IOService;
using BootstrapperApp.ViewModel;
using Caliburn.Micro;
using HardwareInfo;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BootstrapperApp.ViewModel
{
    class DestinationViewModel : BaseViewModel
    {
        private readonly IHardwareChecker _hardwareChecker;
        private readonly IEventAggregator _eventAggregator;
        private readonly IIOService _ioService;
        private string _selectedPath;
        public DestinationViewModel(IIOService ioService, IEventAggregator eventAggregator)
        {
            // The constructor assigns SelectedPath before the checker and services are created, so
            // its setter already sends the model's default directory to the components.
            PageName = "Destination";
            PageId = "LM_DESTINATION";

            SelectedPath = WiXBaModel.InstallDirectory;

            _hardwareChecker = new HardwareChecker();
            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);
            _ioService = new IOService();
        }

        /// <summary>
        /// Formatted with one decimal, e.g. 12.345 becomes "12.3"; IsEnoughSpaceForInstallation
        /// parses this text back into a number.
        /// </summary>
        public string RequiredSpace => $"{WiXBaModel.RequiredSpace:0.0}";
        public string DiskSpace => _hardwareChecker.GetDiskSpace();
        /// <summary>
        /// Compares against free space in the selected path; CanExecute returns this answer.
        /// </summary>
        public bool IsEnoughSpaceForInstallation
        {
            get
            {
                double requiredSpace = Convert.ToDouble(RequiredSpace);
                double availableSpace = Convert.ToDouble(_hardwareChecker.GetAvailableSpaceInPath(SelectedPath));

                // Equal values count as enough, e.g. required 12.3 and available 12.3 returns
                // true.
                if (requiredSpace > availableSpace)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public string SelectedPath
        {
            get => _selectedPath;
            // Each assignment notifies SelectedPath, IsEnoughSpaceForInstallation, CanGoFurther
            // and DiskSpace so bound views re-read them, then rewrites every component's target
            // directory in the model.
            set
            {
                _selectedPath = value;
                OnPropertyChanged(nameof(SelectedPath));
                OnPropertyChanged(nameof(IsEnoughSpaceForInstallation));
                OnPropertyChanged(nameof(CanGoFurther));
                OnPropertyChanged(nameof(DiskSpace));
                WiXBaModel.UpdateComponentsInstallationDirectories(_selectedPath);
            }
        }

        public override bool CanExecute()
        {
            return IsEnoughSpaceForInstallation;
        }
        public void PerformPageSteps()
        {

        }
        public ICommand SelectDestination => new RelayCommand.RelayCommand(ShowSelectDestinationFolder);

        private void ShowSelectDestinationFolder(object param)
        {
            // The current path is passed to the dialog, and the result goes through the setter, so
            // the space check and component directories follow the new choice.
            SelectedPath = _ioService.OpenFileDialog(SelectedPath);
        }

        public override Task HandleAsync(Model.Language message, CancellationToken cancellationToken)
        {
            // Runs on each Language message, after the new dictionary is merged; if no application
            // or resource is found the label becomes empty.
            NextStepAction = Application.Current?.TryFindResource("IDS_NEXT_BUTTON")?.ToString() ?? "";
            return Task.CompletedTask;
        }
    }
}
