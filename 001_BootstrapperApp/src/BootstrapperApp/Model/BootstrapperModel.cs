using WixToolset.BootstrapperApplicationApi;

namespace BootstrapperApp.Model
{
    /// <summary>
    /// The plain values behind WiXBootstrapperModel's notifying properties.
    /// </summary>
    internal class BootstrapperModel
    {
        /// <summary>
        /// Installed sizes, in bytes, of the packages planned to be put on the machine.
        /// </summary>
        public int RequiredDiskSpace { get; set; }
        public UpgradeDetectionState UpgradeDetectState { get; set; }
        public InstallationState InstallState { get; set; }
        public bool IsDowngrade { get; set; }
        public bool IsInstallationCanceled { get; set; }
        public string Version { get; set; } = string.Empty;
        public string? Package { get; set; }
        public LaunchAction PlannedAction { get; set; }
    }
}
