namespace BootstrapperApp.Model
{
    /// <summary>
    /// The kind of bundle, told from its name: the wizard's page sequence uses LiteVersion or FullVersion, the
    /// command-line rules use CpsOrCpsLite or Rm.
    /// </summary>
    public enum InstallerType
    {
        LiteVersion,
        FullVersion,
        CpsOrCpsLite,
        Rm
    }
}
