using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BootstrapperApp.Model
{
    /// <summary>
    /// Change notification for the bootstrapper model, and the two values derived from its InstallState, which the
    /// model notifies together with it.
    /// </summary>
    public abstract class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The installation's state, kept by the model; the two values below are derived from it.
        /// </summary>
        public abstract InstallationState InstallState { get; set; }

        /// <summary>
        /// The wizard may leave the current step unless the engine is applying.
        /// </summary>
        public bool CanGoFurther => FinalInstallationState != InstallationState.Applying;

        /// <summary>
        /// The state the installation has reached so far.
        /// </summary>
        public InstallationState FinalInstallationState => InstallState;
    }
}
