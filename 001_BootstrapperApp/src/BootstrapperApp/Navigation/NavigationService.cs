using BootstrapperApp.Interface;
using BootstrapperApp.Model;

namespace BootstrapperApp.Navigation
{
    /// <summary>
    /// Navigation over the wizard's page sequence. The first page is current at the start; after every move the
    /// pages before the current one are Completed, the current one Active and the rest Inactive.
    /// </summary>
    internal class NavigationService : INavigationService<IPage>
    {
        private readonly LinkedList<IPage> _pages;
        private LinkedListNode<IPage>? _current;

        public NavigationService(LinkedList<IPage> pages)
        {
            _pages = pages;
            _current = pages.First;
            UpdatePageStates();
        }

        public List<IPage> GetPages()
        {
            return _pages.ToList();
        }

        public IPage GetCurrentPage()
        {
            return _current!.Value;
        }

        /// <summary>
        /// A page that is not in the sequence leaves the current page as it is.
        /// </summary>
        public IPage NavigateToPage(IPage page)
        {
            _current = _pages.Find(page) ?? _current;
            UpdatePageStates();
            return GetCurrentPage();
        }

        public IPage GetNextPage(bool includeSkippedPages)
        {
            var node = _current!.Next;
            while (node != null && node.Value.ShouldBeSkipped && !includeSkippedPages)
            {
                node = node.Next;
            }
            return MoveTo(node);
        }

        public IPage GetPreviousPage()
        {
            var node = _current!.Previous;
            while (node != null && node.Value.ShouldBeSkipped)
            {
                node = node.Previous;
            }
            return MoveTo(node);
        }

        private IPage MoveTo(LinkedListNode<IPage>? node)
        {
            if (node != null)
            {
                _current = node;
                UpdatePageStates();
            }
            return GetCurrentPage();
        }

        private void UpdatePageStates()
        {
            var state = PageState.Completed;
            for (var node = _pages.First; node != null; node = node.Next)
            {
                if (node == _current)
                {
                    node.Value.PageState = PageState.Active;
                    state = PageState.Inactive;
                }
                else
                {
                    node.Value.PageState = state;
                }
            }
        }
    }
}
