namespace BootstrapperApp.Model
{
    /// <summary>
    /// Whether detection found an older or a newer version of the bundle on the machine.
    /// </summary>
    public enum UpgradeDetectionState
    {
        NotPresent,
        Older,
        Newer
    }
}
