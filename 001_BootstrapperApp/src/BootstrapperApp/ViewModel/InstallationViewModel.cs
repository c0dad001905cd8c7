/*
 * Tracks the apply phase: the page shares the model's ComponentsToInstall collection and mirrors
 * every model property change as its own, so bindings refresh while the engine works. Moving on is
 * blocked while the model state is Applying. Leaving the page records Applied or Failed, which the
 * finish page then shows.
 */
using static BootstrapperApp.Installer.WiXBoostrapperApp;
using BootstrapperApp.Model;
using Caliburn.Micro;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Component = BootstrapperApp.Model.Component;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace BootstrapperApp.ViewModel
{
    internal class InstallationViewModel : BaseViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        public override bool CanExecute()
        {
            // Any state other than Applying allows the wizard to continue.
            return WiXBaModel.InstallState != InstallationState.Applying;
        }

        public override void PerformPageSteps()
        {
            // Applied is the default; a single failed component is enough to record Failed.
            InstallationState state = InstallationState.Applied;

            if (Components.Any(a => a.ComponentState == ComponentState.Failed))
            {
                state = InstallationState.Failed;
            }

            WiXBaModel.InstallState = state;
        }

        public ObservableCollection<Component> Components { get; set; }

        public InstallationViewModel(IEventAggregator eventAggregator)
        {
            PageName = "Installation";
            PageId = "LM_INSTALLATION";

            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);

            // The same collection instance as the model's, so state changes made by the model on
            // its entries appear here without copying.
            Components = WiXBaModel.ComponentsToInstall;
            WiXBaModel.PropertyChanged += WiXBaModel_PropertyChanged;
        }

        private void WiXBaModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The model's property name is raised unchanged, so only properties of this view model
            // with the same name pick it up in bindings.
            OnPropertyChanged(e.PropertyName);
        }
        public override Task HandleAsync(Model.Language message, CancellationToken cancellationToken)
        {
            NextStepAction = Application.Current?.TryFindResource("IDS_NEXT_BUTTON")?.ToString() ?? "";
            return Task.CompletedTask;
        }
    }
}
