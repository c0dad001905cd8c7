using BootstrapperApp.Model;

namespace BootstrapperApp.Interface
{
    /// <summary>
    /// A page of the wizard, as the main window and the navigation see it.
    /// </summary>
    internal interface IPage
    {
        string PageName { get; set; }
        string PageId { get; set; }
        string NextStepAction { get; set; }
        PageState PageState { get; set; }
        bool CanGoFurther { get; set; }
        bool ShouldBeSkipped { get; set; }

        /// <summary>
        /// The page's work when the wizard leaves it forwards.
        /// </summary>
        void PerformPageSteps();
    }
}
