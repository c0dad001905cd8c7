namespace BootstrapperApp.Navigation
{
    /// <summary>
    /// Moves through a fixed sequence of pages.
    /// </summary>
    internal interface INavigationService<T>
    {
        List<T> GetPages();
        T GetCurrentPage();
        T NavigateToPage(T page);

        /// <summary>
        /// The next page, passing over pages marked to be skipped unless includeSkippedPages; the current page when
        /// there is none.
        /// </summary>
        T GetNextPage(bool includeSkippedPages);

        /// <summary>
        /// The previous page that is not marked to be skipped; the current page when there is none.
        /// </summary>
        T GetPreviousPage();
    }
}
