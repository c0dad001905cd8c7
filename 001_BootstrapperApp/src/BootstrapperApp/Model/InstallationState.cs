/*
 * Lists the states of an installation run, from waiting to cancelled.
 */
namespace BootstrapperApp.Model
{
    public enum InstallationState
    {
        Waiting,
        Applying,
        Applied,
        Failed,
        CanceledByUser
    }
}
