using System.ComponentModel;
using System.Runtime.CompilerServices;
using WixToolset.BootstrapperApplicationApi;

namespace BootstrapperApp.Model
{
    /// <summary>
    /// One entry of the wizard's lists: a package of the bundle, the suite entry that groups some of them, or an
    /// optional feature.
    /// </summary>
    public class Component : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        private string _packageId = string.Empty;
        private string _name = string.Empty;
        private string _version = string.Empty;
        private bool _checked;
        private string _description = string.Empty;
        private bool _isSuiteItem;
        private List<string> _suiteItemDependencies = new List<string>();
        private bool _isSuiteComponentItem;
        private bool _isPrerequisite;
        private bool _shouldBeVisibleInComponentsList = true;
        private double _componentSizeInMb;
        private string _estimatedInstallationTime = string.Empty;
        private string _processNameThatNeedsToBeStoppedBeforeInstallationBegin = string.Empty;
        private ComponentState _componentState;
        private RequestState _requestState;
        private PackageState _detectedState;
        private bool _isAlreadyInstalled;

        public string PackageId { get => _packageId; set => Set(ref _packageId, value); }
        public string Name { get => _name; set => Set(ref _name, value); }
        public string Version { get => _version; set => Set(ref _version, value); }

        /// <summary>
        /// A change of choice is also the request until the plan decides: checked asks for the package, unchecked
        /// for nothing. The summary page lists what is requested.
        /// </summary>
        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked != value)
                {
                    Set(ref _checked, value);
                    RequestState = value ? RequestState.Present : RequestState.None;
                }
            }
        }

        public string Description { get => _description; set => Set(ref _description, value); }

        /// <summary>
        /// The suite entry, whose check box checks the packages named in SuiteItemDependencies.
        /// </summary>
        public bool IsSuiteItem { get => _isSuiteItem; set => Set(ref _isSuiteItem, value); }
        public List<string> SuiteItemDependencies { get => _suiteItemDependencies; set => Set(ref _suiteItemDependencies, value); }

        /// <summary>
        /// A package that belongs to the suite.
        /// </summary>
        public bool IsSuiteComponentItem { get => _isSuiteComponentItem; set => Set(ref _isSuiteComponentItem, value); }
        public bool IsPrerequisite { get => _isPrerequisite; set => Set(ref _isPrerequisite, value); }
        public bool ShouldBeVisibleInComponentsList { get => _shouldBeVisibleInComponentsList; set => Set(ref _shouldBeVisibleInComponentsList, value); }
        public double ComponentSizeInMb { get => _componentSizeInMb; set => Set(ref _componentSizeInMb, value); }
        public string EstimatedInstallationTime { get => _estimatedInstallationTime; set => Set(ref _estimatedInstallationTime, value); }

        /// <summary>
        /// The process of this package that must not run while it is installed; empty when there is none.
        /// </summary>
        public string ProcessNameThatNeedsToBeStoppedBeforeInstallationBegin
        {
            get => _processNameThatNeedsToBeStoppedBeforeInstallationBegin;
            set => Set(ref _processNameThatNeedsToBeStoppedBeforeInstallationBegin, value);
        }

        /// <summary>
        /// Progress of this package on the installation page.
        /// </summary>
        public ComponentState ComponentState { get => _componentState; set => Set(ref _componentState, value); }

        /// <summary>
        /// What the plan asked the engine to do with the package.
        /// </summary>
        public RequestState RequestState { get => _requestState; set => Set(ref _requestState, value); }

        /// <summary>
        /// What the engine's detection found on the machine.
        /// </summary>
        public PackageState DetectedState { get => _detectedState; set => Set(ref _detectedState, value); }
        public bool IsAlreadyInstalled { get => _isAlreadyInstalled; set => Set(ref _isAlreadyInstalled, value); }

        /// <summary>
        /// Notifies only a real change.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
