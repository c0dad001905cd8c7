namespace BootstrapperApp.Model
{
    /// <summary>
    /// Where a page stands in the wizard: not reached yet, the current one, or passed.
    /// </summary>
    public enum PageState
    {
        Inactive,
        Active,
        Completed
    }
}
