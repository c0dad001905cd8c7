using System.Windows;
using System.Windows.Interop;

namespace BootstrapperApp.Helpers
{
    public static class WindowHelper
    {
        /// <summary>
        /// The handle of the application's main window, or zero while there is none (or it has no handle yet).
        /// </summary>
        public static IntPtr GetHandleToWindow
        {
            get
            {
                var mainWindow = Application.Current?.MainWindow;
                return mainWindow == null ? IntPtr.Zero : new WindowInteropHelper(mainWindow).Handle;
            }
        }
    }
}
