namespace BootstrapperApp.Model
{
    /// <summary>
    /// A package's progress during the installation; Pending until the engine starts it.
    /// </summary>
    public enum ComponentState
    {
        Pending,
        Installing,
        Installed,
        Failed
    }
}
