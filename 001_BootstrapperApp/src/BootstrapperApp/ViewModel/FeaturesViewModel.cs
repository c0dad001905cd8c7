/*
 * Backs the optional-features page, which is marked to be skipped, over the model's Features
 * collection. When the page is left, PerformPageSteps copies the check state of the auto-update
 * and auto-add entries into WiXBaModel flags. It then turns the upgrade-service component on or
 * off, depending on the server feature in the separate Components collection. Two commands open
 * the Documentation and Additional_Apps folders beside the working directory, and a language
 * message rewrites both feature descriptions and the Next label.
 */
using BootstrapperApp.Handlers.FolderHandler;
using static BootstrapperApp.Installer.WiXBoostrapperApp;
using BootstrapperApp.Model;
using BootstrapperApp.RelayCommand;
using Caliburn.Micro;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BootstrapperApp.ViewModel
{
    internal class FeaturesViewModel : BaseViewModel
    {
        private readonly IFolderHandler _folderHandler;
        private readonly IEventAggregator _eventAggregator;
        private Component _selectedComponent;

        public FeaturesViewModel(IEventAggregator eventAggregator)
        {
            PageName = "Features";
            PageId = "LM_FEATURES";

            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);

            ShouldBeSkipped = true;
            _folderHandler = new FolderHandler();
            // Features must hold at least one entry, because First throws on an empty collection.
            SelectedComponent = Components.First();
        }


        public ICommand OpenDocumentationFolderCommand => new RelayCommand.RelayCommand(OpenDocumentationFolder);
        public ICommand OpenAdditionalAppsFolderCommand => new RelayCommand.RelayCommand(OpenAdditionalAppsFolder);


        /// <summary>
        /// Checked on every read against the current working directory, so the result follows any
        /// later directory change.
        /// </summary>
        public bool IsDocumentationFolderVisible => _folderHandler.IsFolderExist(Path.Combine(Directory.GetCurrentDirectory(), "Documentation"));
        public bool IsAdditionalAppsFolderVisible => _folderHandler.IsFolderExist(Path.Combine(Directory.GetCurrentDirectory(), "Additional_Apps"));

        public override bool CanExecute()
        {
            return true;
        }

        public override void PerformPageSteps()
        {
            // A missing feature entry yields false through the null-conditional and ?? fallback.
            WiXBaModel.AutoUpdate = Components.FirstOrDefault(a => a.PackageId.Equals("AUTOUPDATE_FEATURE"))?.Checked ?? false;
            WiXBaModel.AutoAddFeature = Components.FirstOrDefault(a => a.PackageId.Equals("AUTOADD_FEATURE"))?.Checked ?? false;

            // These two lookups read WiXBaModel.Components, not the Features collection exposed as
            // Components on this page.
            var serverRadioManager = WiXBaModel.Components.FirstOrDefault(a => a.PackageId.Equals("RM_ServerFeature"));
            var upgradeService = WiXBaModel.Components.FirstOrDefault(a => a.PackageId.Equals("RM_Upgrade_Service"));
            // AutoUpdate reads the model flag just set above, so that assignment must stay first;
            // e.g. server feature checked and auto-update checked gives the upgrade service
            // checked, any other mix unchecks it.
            if (serverRadioManager != null && serverRadioManager.Checked && AutoUpdate)
            {
                if(upgradeService != null)
                {
                    upgradeService.Checked = true;
                }
            }
            else
            {
                if (upgradeService != null)
                {
                    upgradeService.Checked = false;
                }
            }
        }

        /// <summary>
        /// Returns the model's own collection, so check changes in the view land directly in
        /// WiXBaModel.Features.
        /// </summary>
        public ObservableCollection<Component> Components => WiXBaModel.Features;

        public Component SelectedComponent
        {
            get => _selectedComponent;
            set
            {
                _selectedComponent = value;
                OnPropertyChanged(nameof(SelectedComponent));
            }
        }

        /// <summary>
        /// Stored only in the model, with no backing field here, so every page reading
        /// WiXBaModel.AutoUpdate sees the same value.
        /// </summary>
        public bool AutoUpdate
        { 
            get => WiXBaModel.AutoUpdate;
            set
            {
                WiXBaModel.AutoUpdate = value;
                OnPropertyChanged(nameof(AutoUpdate));
            }
        }


        private void OpenDocumentationFolder(object param)
        {
            string folderPath = Path.Combine(Directory.GetCurrentDirectory(), "Documentation");
            _folderHandler.OpenFolder(folderPath);
        }

        private void OpenAdditionalAppsFolder(object param)
        {
            string folderPath = Path.Combine(Directory.GetCurrentDirectory(), "Additional_Apps");
            _folderHandler.OpenFolder(folderPath);
        }


        public override Task HandleAsync(Model.Language message, CancellationToken cancellationToken)
        {
            // Both descriptions are replaced in place on the shared feature objects, so any view
            // bound to them shows the text for the new language.
            Components.FirstOrDefault(a => a.PackageId.Equals("AUTOUPDATE_FEATURE")).Description = Application.Current?.TryFindResource("IDS_AUTOUPDATE_FEATURE_DESC")?.ToString() ?? "";
            Components.FirstOrDefault(a => a.PackageId.Equals("AUTOADD_FEATURE")).Description = Application.Current?.TryFindResource("IDS_AUTOADDRADIO_FEATURE_DESC")?.ToString() ?? "";

            NextStepAction = Application.Current?.TryFindResource("IDS_NEXT_BUTTON")?.ToString() ?? "";
            return Task.CompletedTask;
        }
    }
}
