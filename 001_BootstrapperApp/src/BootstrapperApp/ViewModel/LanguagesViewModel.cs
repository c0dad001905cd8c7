/*
 * Backs the first wizard page and owns the UI language. SetLanguage swaps the application's merged
 * resource dictionary for the chosen language, re-reads the Next label, and writes two engine
 * variables: a language code from the Consts table and an .mst file name for the tools. It then
 * publishes the Language value through the event aggregator, and the other pages refresh their
 * localized text in their HandleAsync. When the page is left, the package list from the installer
 * manager decides whether to show a message that a newer version is installed and close the
 * installer.
 */
using BootstrapperApp.Consts;
using BootstrapperApp.Installer.InstallerManager;
using static BootstrapperApp.Installer.WiXBoostrapperApp;
using BootstrapperApp.Model;
using BootstrapperApp.RelayCommand;
using Caliburn.Micro;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace BootstrapperApp.ViewModel
{
    internal class LanguagesViewModel : BaseViewModel
    {
        private readonly IInstallerManager _installerManager;
        private readonly IEventAggregator _eventAggregator;
        private Language _selectedLanguage;
        /// <summary>
        /// A new command object is built on each read; the command parameter must be a Language
        /// value, since SetLanguage casts it directly.
        /// </summary>
        public ICommand SetLanguageCommand => new RelayCommand.RelayCommand(SetLanguage);
        public Language SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                _selectedLanguage = value;
                OnPropertyChanged(nameof(SelectedLanguage));
            }
        }
        public override bool CanExecute()
        {
            return true;
        }

        public override void PerformPageSteps()
        {
            // The message is shown in three cases: no components; exactly one component that is a
            // suite item; or exactly two where the first is a suite item and the last is the
            // upgrade service.
            var components = _installerManager.GetComponents();
            if (components.Count == 0 || (components.Count == 2 && components.First().IsSuiteItem && components.Last().PackageId.Equals("RM_Upgrade_Service")) ||
                (components.Count == 1 && components.First().IsSuiteItem))
            {
                // An OK-only box normally returns OK, which sets the cancel flag and closes the
                // installer.
                bool closeInstaller = MessageBox.Show("A newer version of this application is already installed on this computer. If you wish to install this version, please uninstall the newer version first. Click OK to exit the wizard.",
                    "GARLEVIK CPS Radio Management", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK;

                WiXBaModel.IsInstallationCanceled = closeInstaller;
                if (closeInstaller)
                {
                    WiXBaModel.CloseInstaller();
                }
            }
        }

        /// <summary>
        /// Does nothing: the constructor never subscribes this page, and the page only publishes
        /// the language.
        /// </summary>
        public override Task HandleAsync(Language message, System.Threading.CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }
        public LanguagesViewModel(IEventAggregator eventAggregator)
        {
            PageName = "Languages";
            PageId = "LM_LANGUAGES";
            // Built from WiXBaModel, so the model must exist before this page is created.
            _installerManager = new InstallerManager(WiXBaModel);

            // The aggregator is stored before SetLanguage runs, because SetLanguage publishes
            // through it.
            _eventAggregator = eventAggregator;
            // English resources and engine variables are set as soon as the page is constructed.
            SetLanguage(Language.English);
        }

        private void SetLanguage(object param)
        {
            SelectedLanguage = (Language)param;

            var uri = "/BootstrapperApp;component/Resources/English.xaml";

            // Each language maps to one compiled dictionary; both Spanish variants share
            // Spanish.xaml, and unknown values fall back to English.
            switch (SelectedLanguage)
            {
                case Language.English:
                    uri = "/BootstrapperApp;component/Resources/English.xaml";
                    break;

                case Language.Portuguese:
                    uri = "/BootstrapperApp;component/Resources/Portuguese.xaml";
                    break;

                case Language.Chinese:
                    uri = "/BootstrapperApp;component/Resources/Chinese.xaml";
                    break;

                case Language.Russian:
                    uri = "/BootstrapperApp;component/Resources/Russian.xaml";
                    break;

                case Language.French:
                    uri = "/BootstrapperApp;component/Resources/French.xaml";
                    break;

                case Language.SpanishLatinAmerica:
                    uri = "/BootstrapperApp;component/Resources/Spanish.xaml";
                    break;

                case Language.German:
                    uri = "/BootstrapperApp;component/Resources/German.xaml";
                    break;

                case Language.Spanish:
                    uri = "/BootstrapperApp;component/Resources/Spanish.xaml";
                    break;
                case Language.Italian:
                    uri = "/BootstrapperApp;component/Resources/Italian.xaml";
                break;
                case Language.Turkish:
                    uri = "/BootstrapperApp;component/Resources/Turkish.xaml";
                    break;
                case Language.Polish:
                    uri = "/BootstrapperApp;component/Resources/Polish.xaml";
                    break;
                case Language.Ukrainian:
                    uri = "/BootstrapperApp;component/Resources/Ukrainian.xaml";
                    break;

                default:
                    uri = "/BootstrapperApp;component/Resources/English.xaml";
                    break;
            }
            // The dictionary must be merged before the label lookup, or the Next text would come
            // from the previous language.
            LoadResourceDictionary(uri);
            NextStepAction = Application.Current?.TryFindResource("IDS_NEXT_BUTTON")?.ToString() ?? "";

            // GetName returns null for a value not defined in the enum, and the name then falls
            // back to "English".
            var languageName = System.Enum.GetName(typeof(Language), SelectedLanguage);

            if(languageName == null)
            {
                languageName = "English";
            }

            string engineLang;
            // If the name has no entry in the table, engineLang stays null and is passed on as
            // null.
            BootstrapperApp.Consts.Consts.LanguagesToCodes.TryGetValue(languageName, out engineLang);

            WiXBaModel.Engine.SetVariableString("SelectedLang", engineLang, false);
            SetEngineVariableForToolsLanguage(SelectedLanguage);

            // Not awaited; subscribed pages rebuild their labels when the message reaches them on
            // the UI thread.
            _eventAggregator.PublishOnUIThreadAsync(SelectedLanguage);
        }

        private void LoadResourceDictionary(string uriValue)
        {
            // All merged dictionaries are removed, not only the previous language, so after this
            // call the language dictionary is the only merged one.
            Application.Current.Resources.MergedDictionaries.Clear();
            // The relative pack URI points at a XAML file compiled into this assembly; the stream
            // is parsed into a ResourceDictionary.
            System.Windows.Resources.StreamResourceInfo streamInfo = System.Windows.Application.GetContentStream(new Uri(uriValue, UriKind.RelativeOrAbsolute));
            System.Windows.ResourceDictionary resourceDictionary = (System.Windows.ResourceDictionary)new XamlReader().LoadAsync(streamInfo.Stream);
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
        }

        private void SetEngineVariableForToolsLanguage(Language language)
        {
            string toolsMstFileName;

            // Sets the tools transform separately from the UI dictionary; both Spanish variants
            // share one file, and Ukrainian and any unlisted value use the same file as English.
            switch (language)
            {
                case Language.English:
                    toolsMstFileName = "lang\\1033.mst";
                    break;

                case Language.Polish:
                    toolsMstFileName = "lang\\1045.mst";
                    break;

                case Language.Portuguese:
                    toolsMstFileName = "lang\\1046.mst";
                    break;
                case Language.Chinese:
                    toolsMstFileName = "lang\\2052.mst";
                    break;

                case Language.Russian:
                    toolsMstFileName = "lang\\1049.mst";
                    break;

                case Language.French:
                    toolsMstFileName = "lang\\1036.mst";
                    break;

                case Language.SpanishLatinAmerica:
                    toolsMstFileName = "lang\\1034.mst";
                    break;

                case Language.Spanish:
                    toolsMstFileName = "lang\\1034.mst";
                    break;

                case Language.German:
                    toolsMstFileName = "lang\\1031.mst";
                    break;
                case Language.Italian:
                    toolsMstFileName = "lang\\1040.mst";
                    break;
                case Language.Turkish:
                    toolsMstFileName = "lang\\1055.mst";
                    break;
                case Language.Ukrainian:
                    toolsMstFileName = "lang\\1033.mst";
                    break;

                default:
                    toolsMstFileName = "lang\\1033.mst";
                    break;
            }
            WiXBaModel.Engine.SetVariableString("SelectedLangForTools", toolsMstFileName, false);
        }
    }
}
