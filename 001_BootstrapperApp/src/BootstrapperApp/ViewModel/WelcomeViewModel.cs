/*
 * Backs the first page, which starts as active. Its welcome text fills the IDS_WELCOME_MSG
 * resource with the engine variables WelcomeScreenAppInstallationName and ReleaseVersion. On a
 * Language message it clears the cached text and raises a change, so the next read rebuilds the
 * text in the new language, and it updates the Next button.
 */
using static BootstrapperApp.Installer.WiXBoostrapperApp;
using BootstrapperApp.Model;
using Caliburn.Micro;
using System.Windows;

namespace BootstrapperApp.ViewModel
{
    internal class WelcomeViewModel : BaseViewModel, IHandle<Language>
    {
        private readonly IEventAggregator _eventAggregator;

        public WelcomeViewModel(IEventAggregator eventAggregator)
        {
            PageName = "Welcome";
            PageId = "LM_WELCOME";
            PageState = PageState.Active;
            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);
        }
        public string WelcomeMessage
        {
            get
            {
                // An empty cache triggers a rebuild. The application name fills placeholder {0}
                // and the version fills {1}.
                if (string.IsNullOrEmpty(_welcomeMessage))
                {
                    var version = WiXBaModel.Engine.GetVariableString("ReleaseVersion") ?? string.Empty;
                    var appName = WiXBaModel.Engine.GetVariableString("WelcomeScreenAppInstallationName") ?? string.Empty;

                    _welcomeMessage = string.Format(Application.Current?.TryFindResource("IDS_WELCOME_MSG").ToString() ?? string.Empty
                        , appName, version);
                }
                return _welcomeMessage;
            }
            set
            {
                _welcomeMessage = value;
                OnPropertyChanged(nameof(WelcomeMessage));
            }
        }
        private string _welcomeMessage;

        public override bool CanExecute()
        {
            return true;
        }

        public override Task HandleAsync(Language message, CancellationToken cancellationToken)
        {
            // Clearing only the field, then raising the change, means the binding's next read
            // rebuilds the message from the new resources.
            _welcomeMessage = string.Empty;
            OnPropertyChanged(nameof(WelcomeMessage));
            NextStepAction = Application.Current?.TryFindResource("IDS_NEXT_BUTTON")?.ToString() ?? string.Empty;
            return Task.CompletedTask;
        }
    }
}
