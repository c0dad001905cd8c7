/*
 * Drives the components selection page: it loads the installable components from the installer
 * manager, keeps each component's check state and localized description, and reports whether the
 * user may continue. Checking or unchecking the component with package id RmSuite pushes that
 * state onto every component listed in its suite dependencies, and each check change re-raises
 * CanGoFurther. Descriptions are rebuilt in HandleAsync from resource strings and a size figure
 * that, for a suite item, sums its dependencies. Two commands open the Documentation and
 * Additional_Apps folders under the current working directory, and matching properties tell
 * whether those folders exist.
 */
using BootstrapperApp.Handlers.FolderHandler;
using BootstrapperApp.Installer.InstallerManager;
using static BootstrapperApp.Installer.WiXBoostrapperApp;
using BootstrapperApp.Model;
using BootstrapperApp.RelayCommand;
using Caliburn.Micro;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection.Emit;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace BootstrapperApp.ViewModel;
class ComponentsViewModel : BaseViewModel
{
    readonly IFolderHandler _folderHandler;
    readonly IInstallerManager _installerManager;
    readonly IEventAggregator _eventAggregator;
    private ObservableCollection<Component> _components;
    private Component _selectedComponent;
    private bool _selectedAllComponents;
    #region Construktors
    public ComponentsViewModel(IEventAggregator eventAggregator)
    {
        PageName = "Components";
        PageId = "LM_COMPONENTS";
        _folderHandler = new FolderHandler();
        _installerManager = new InstallerManager(WiXBaModel);
        _eventAggregator = eventAggregator;
        _eventAggregator.Subscribe(this);
        // Components must be filled before the handlers below are attached and before HandleAsync
        // runs, since both iterate this collection.
        Components = new ObservableCollection<Component>(_installerManager.GetComponents());
        foreach (var component in Components)
        {
            // Only the RmSuite component propagates, copying its Checked value onto every
            // component whose PackageId is in its SuiteItemDependencies; a dependent's change that
            // comes back through this handler goes no further, as its PackageId is not RmSuite.
            component.PropertyChanged += (sender, args) =>
            {
                if (sender is Component s && s.PackageId.Equals("RmSuite"))
                {
                    foreach (var component in Components)
                    {
                        if (s.SuiteItemDependencies.Contains(component.PackageId))
                        {
                            component.Checked = s.Checked;
                        }
                    }
                }

                OnPropertyChanged(nameof(CanGoFurther));
            };
        }

        var firstComponent = Components.FirstOrDefault();

        if (firstComponent != null)
        {
            SelectedComponent = firstComponent;
        }

        Components.CollectionChanged += Components_CollectionChanged;

        // A lone component starts checked; this runs after the handlers are attached, so the
        // change also re-raises CanGoFurther.
        if (Components.Count == 1)
        {
            Components.First().Checked = true;
        }

        _eventAggregator.PublishOnUIThreadAsync(Language.English);

        // The direct call fills descriptions and NextStepAction before the constructor returns,
        // rather than depending on when the published message is delivered.
        HandleAsync(Language.English, CancellationToken.None);
    }

    #endregion
    #region Functions

    private void Components_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(CanGoFurther));
    }
    #region Commands
    public ICommand OpenDocumentationFolderCommand
    {
        get
        {
            // A new RelayCommand is built on every read; the parameter is passed through but the
            // handler never uses it.
            return new RelayCommand.RelayCommand(param => OpenDocumentationFolder(param));
        }
    }
    public ICommand OpenAdditionalAppsFolderCommand
    {
        get
        {
            return new RelayCommand.RelayCommand(param => OpenAdditionalAppsFolder(param));
        }
    }
    #endregion

    public bool IsDocumentationFolderVisible
    {
        get
        {
            // Resolved against the current working directory at each read, which need not be the
            // executable's folder.
            string docs = Path.Combine(Directory.GetCurrentDirectory(), "Documentation");

            return _folderHandler.IsFolderExist(docs);
        }
    }
    public bool IsAdditionalAppsFolderVisible
    {
        get
        {
            string addApps = Path.Combine(Directory.GetCurrentDirectory(), "Additional_Apps");

            return _folderHandler.IsFolderExist(addApps);
        }
    }
    public override bool CanExecute()
    {
        // RmSuite alone does not count: with only RmSuite checked this returns false, while
        // RmSuite plus any other checked component returns true.
        return Components.Any(a => a.Checked && !a.PackageId.Equals("RmSuite"));
    }

    public override void PerformPageSteps()
    {
    }
    #region Properties
    public ObservableCollection<Component> Components
    {
        get
        {
            return _components;
        }
        set
        {
            _components = value;
            OnPropertyChanged(nameof(Components));
        }
    }
    public Component SelectedComponent
    {
        get
        {
            return _selectedComponent;
        }
        set
        {
            _selectedComponent = value;
            OnPropertyChanged(nameof(SelectedComponent));
        }
    }
    public bool SelectedAllComponents
    {
        get
        {
            return _selectedAllComponents;
        }
        set
        {
            _selectedAllComponents = value;
            OnPropertyChanged(nameof(SelectedAllComponents));
            // The field is set first because ChangeSelectedComponentsValue reads
            // SelectedAllComponents back.
            ChangeSelectedComponentsValue();
        }
    }
    #endregion

    private void ChangeSelectedComponentsValue()
    {
        // Enters only when some component is a suite item; the block then sets that item's
        // dependencies, matched by Name, to the item's own Checked value.
        if (Components?.FirstOrDefault(a => a.IsSuiteItem)?.IsSuiteItem == true)
        {
            var suiteItem = Components.FirstOrDefault(a => a.IsSuiteItem);
            if (suiteItem.Checked)
            {
                foreach (var component in Components)
                {
                    if (suiteItem.SuiteItemDependencies.Contains(component.Name))
                    {
                        component.Checked = true;
                    }
                }
            }
            else if (!suiteItem.Checked)
            {
                foreach (var component in Components)
                {
                    if (suiteItem.SuiteItemDependencies.Contains(component.Name))
                    {
                        component.Checked = false;
                    }
                }
            }
        }

        // Runs after the suite block and unconditionally, so every component, the suite item
        // included, ends with Checked equal to SelectedAllComponents.
        foreach (var component in Components)
        {
            component.Checked = SelectedAllComponents;
        }
    }
    private void OpenDocumentationFolder(object param)
    {
        string docs = Path.Combine(Directory.GetCurrentDirectory(), "Documentation");

        _folderHandler.OpenFolder(docs);
    }

    private void OpenAdditionalAppsFolder(object param)
    {
        string addApps = Path.Combine(Directory.GetCurrentDirectory(), "Additional_Apps");

        _folderHandler.OpenFolder(addApps);
    }

    #region Interface Functions
    public override Task HandleAsync(Language message, CancellationToken cancellationToken)
    {
        // The Language value is not read; the text comes from whatever resources
        // Application.Current holds when this runs.
        foreach (var component in Components)
        {
            component.Description = ComponentDescriptionBuilder(component);
        }

        NextStepAction = Application.Current?.TryFindResource("IDS_NEXT_BUTTON")?.ToString() ?? Constants.EMPTY_STRING;

        return Task.CompletedTask;
    }

    private string ComponentDescriptionBuilder(Component component)
    {
        StringBuilder builder = new StringBuilder();

        double spaceNeeded = CalculateRequiredSpace(component);

        // Formats to one decimal place, e.g. 120.46 gives "120.5 MB." after the localized label; a
        // missing label resource leaves just ": 120.5 MB.".
        string requiredSpace = $"{Application.Current?.TryFindResource("IDS_REQUIRED_SPACE")}: {spaceNeeded:0.0} MB.";

        // Looks up a per-package key such as IDS_RmSuite_DESC; when the resource is absent,
        // Constants.EMPTY_STRING is appended instead.
        builder.AppendLine(Application.Current?.TryFindResource($"IDS_{component.PackageId}_DESC")?.ToString() ?? Constants.EMPTY_STRING);

        if (!string.IsNullOrEmpty(requiredSpace))
        {
            builder.AppendLine(requiredSpace);
        }

        return builder.ToString();
    }

    private double CalculateRequiredSpace(Component component)
    {
        if (!component.IsSuiteItem)
        {
            return component.ComponentSizeInMb;
        }

        // A suite item's size is the sum over its dependencies found by PackageId, not its own
        // size; ids with no matching component add nothing, e.g. dependencies of 100.5 MB and 20
        // MB plus an unknown id give 120.5, and an empty list gives 0.
        double spaceInMb = 0;

        foreach (var componentPackageId in component.SuiteItemDependencies)
        {
            Component? tempComponent = Components.FirstOrDefault(a => a.PackageId.Equals(componentPackageId));

            if (tempComponent != null)
            {
                spaceInMb += tempComponent.ComponentSizeInMb;
            }
        }

        return spaceInMb;
    }
    #endregion
    #endregion
}
