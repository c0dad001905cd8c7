/*
 * Carries a validation status with a message and its id, both non-null by default.
 */
namespace HardwareInfo;

public class ValidationResult
{
    public ValidationStatus Status { get; set; }
    public string Message { get; set; } = string.Empty;
    public string MessageId { get; set; } = string.Empty;
}
