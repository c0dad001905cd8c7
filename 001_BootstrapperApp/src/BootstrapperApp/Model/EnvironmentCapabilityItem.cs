using HardwareInfo;

namespace BootstrapperApp.Model
{
    /// <summary>
    /// One line of the system information page: what was checked, what was found, and the check's result.
    /// </summary>
    public class EnvironmentCapabilityItem
    {
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
        public ValidationResult ValidationResult { get; set; } = new ValidationResult();
    }
}
