using WixToolset.BootstrapperApplicationApi;

namespace BootstrapperApp.Installer.EngineManager
{
    /// <summary>
    /// Passes the model's requests to the engine; the engine answers through the bootstrapper's events.
    /// </summary>
    public class EngineManager : IEngineManager
    {
        private readonly IEngine _engine;

        public EngineManager(IEngine engine)
        {
            _engine = engine;
        }

        public void Plan(LaunchAction launchAction)
        {
            _engine.Plan(launchAction);
        }

        /// <summary>
        /// The window handle parents the engine's own dialogs, such as elevation.
        /// </summary>
        public void Apply(IntPtr windowHandle)
        {
            _engine.Apply(windowHandle);
        }

        public void LogToEngine(LogLevel logLevel, string message)
        {
            _engine.Log(logLevel, message);
        }
    }
}
