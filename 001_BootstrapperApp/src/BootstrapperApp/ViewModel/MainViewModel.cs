/*
 * Drives the installer window. It builds a Lite or Full page sequence, hands it to a
 * NavigationService, and exposes the current page and the Select, Next, Previous and Cancel
 * commands for binding. Every page change goes through the navigation service and is written back
 * through SelectedPage, so the view is told about both the page and its name. The EventAggregator
 * created here goes to every page through the sequence builder. When a Language message arrives,
 * HandleAsync reloads each page's name.
 */
using BootstrapperApp.Installer;
using BootstrapperApp.Interface;
using static BootstrapperApp.Installer.WiXBoostrapperApp;
using BootstrapperApp.Model;
using BootstrapperApp.Navigation;
using BootstrapperApp.RelayCommand;
using Caliburn.Micro;
using System.Windows;
using System.Windows.Input;
using WixToolset.BootstrapperApplicationApi;

namespace BootstrapperApp.ViewModel
{
    internal class MainViewModel : BaseViewModel
    {
        private readonly INavigationService<IPage> _navigationService;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Each read of these properties creates a new RelayCommand that wraps the matching method.
        /// </summary>
        public ICommand SelectPageCommand => new RelayCommand.RelayCommand(SelectPage);
        public ICommand NextPageCommand => new RelayCommand.RelayCommand(NextPage);
        public ICommand PreviousPageCommand => new RelayCommand.RelayCommand(PreviousPage);
        public ICommand CancelCommand => new RelayCommand.RelayCommand(Cancel);

        public List<IPage> Pages
        {
            get
            {
                // The null check covers reads made before the constructor has assigned
                // _navigationService.
                return _navigationService?.GetPages();
            }
        }

        private IPage _selectedPage;

        public IPage SelectedPage
        {
            get
            {
                return _selectedPage;
            }
            set
            {
                _selectedPage = value;
                OnPropertyChanged(nameof(SelectedPage));
                // SelectedPageName is computed from _selectedPage, so it must be raised together
                // with SelectedPage.
                OnPropertyChanged(nameof(SelectedPageName));
            }
        }

        public string SelectedPageName => _selectedPage.PageName;

        public string WindowTitle
        {
            get
            {
                return _windowTitle;
            }
            set
            {
                _windowTitle = value;
                OnPropertyChanged(nameof(WindowTitle));
            }

        }
        private string _windowTitle;

        public MainViewModel()
        {
            WindowTitle = WiXBaModel.InstallerName;

            // This one aggregator is passed to the sequence builder, so the pages and this view
            // model receive the same published messages.
            _eventAggregator = new EventAggregator();
            _eventAggregator.Subscribe(this);

            LinkedList<IPage> installerSequence = PrepareInstallerSequence();
            _navigationService = new NavigationService(installerSequence);

            // After a reboot resume, navigation jumps straight to the page whose PageName is
            // Installation. If no page has that name, FirstOrDefault gives null, SelectPage
            // ignores it, and SelectedPage stays unset.
            if (WiXBaModel.Command.Resume == ResumeType.Reboot)
            {
                SelectPage(installerSequence.FirstOrDefault(a => a.PageName.Equals("Installation")));  
                return;
            }
            SelectedPage = _navigationService.GetCurrentPage();
        }
        public void Cancel(object param)
        {
            // A missing resource gives an empty message, but the Yes/No question is still shown.
            var message = Application.Current?.TryFindResource("IDS_CANCEL_CONFIRMATION")?.ToString() ?? string.Empty;
            if (MessageBox.Show(message,
                WiXBaModel.InstallerName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                WiXBaModel.Engine.Log(LogLevel.Verbose, "Installation canceled by user.");
                // Cancelling moves to the last page of the sequence and then records the
                // canceled-by-user state.
                SelectedPage = _navigationService.NavigateToPage(_navigationService.GetPages().Last());
                WiXBaModel.InstallState = InstallationState.CanceledByUser;
            }
        }

        public override bool CanExecute()
        {
            return true;
        }

        private void SelectPage(object param)
        {
            if (param is IPage page)
            {
                SelectedPage = _navigationService.NavigateToPage(page);
            }
        }

        private void NextPage(object param)
        {
            // The current page's steps run before navigation. This lets the summary page start the
            // install or close the installer first.
            SelectedPage.PerformPageSteps();
            var RMServer = WiXBaModel.Components.FirstOrDefault(a => a.PackageId.Equals("RM_ServerFeature"));

            if (SelectedPage.PageId.Equals("LM_COMPONENTS"))
            {
                // This applies only when leaving LM_COMPONENTS. If RM_ServerFeature exists and is
                // unchecked, LM_FEATURES is marked to be skipped. If the feature is absent or
                // checked, that page is un-skipped.
                if (RMServer != null && !RMServer.Checked)
                {
                    _navigationService.GetPages().FirstOrDefault(a => a.PageId.Equals("LM_FEATURES")).ShouldBeSkipped = true;
                }
                else
                {
                    var featuresPage = _navigationService.GetPages().FirstOrDefault(a => a.PageId.Equals("LM_FEATURES"));
                    if (featuresPage != null)
                    {
                        featuresPage.ShouldBeSkipped = false;
                    }
                }
            }

            // The skip flag has already been updated when GetNextPage is called.
            SelectedPage = _navigationService.GetNextPage(false);
        }
        private void PreviousPage(object param)
        {
            SelectedPage = _navigationService.GetPreviousPage();
        }

        private LinkedList<IPage> PrepareInstallerSequence()
        {
            // Any installer name containing "GARLEVIK CPS 2.0" or "Lite" gets the Lite sequence;
            // every other name gets the Full sequence.
            var installerType = WiXBaModel.InstallerName.Contains("GARLEVIK CPS 2.0") ||
                                WiXBaModel.InstallerName.Contains("Lite")
                ? InstallerType.LiteVersion
                : InstallerType.FullVersion;

            return InstallerSequenceBuilder.BuildInstallerSequence(installerType, _eventAggregator);
        }

        public override Task HandleAsync(Language message, CancellationToken cancellationToken)
        {
            // With no pages there is nothing to relabel. Pages is fetched from the navigation
            // service on each read.
            if (Pages is null || Pages.Count == 0)
            {
                return Task.CompletedTask;
            }
            foreach (var page in Pages)
            {
                // A page's PageId is also its resource key for the localized name, so a missing
                // key leaves the name empty.
                page.PageName = Application.Current?.TryFindResource(page.PageId)?.ToString() ?? string.Empty;
            }
            return Task.CompletedTask;
        }
    }
}
