using WixToolset.BootstrapperApplicationApi;

namespace BootstrapperApp.Installer.EngineManager
{
    /// <summary>
    /// The engine requests the model makes.
    /// </summary>
    public interface IEngineManager
    {
        void Plan(LaunchAction launchAction);
        void Apply(IntPtr windowHandle);
        void LogToEngine(LogLevel logLevel, string message);
    }
}
