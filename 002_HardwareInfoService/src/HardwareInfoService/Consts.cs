namespace HardwareInfoService;

internal class Consts
{
    /// <summary>
    /// The same thresholds appear as literals in ValidateRam (GiB) and ValidateCpu (logical
    /// processors).
    /// </summary>
    internal const float MinRamSize = 4.0f;
    internal const int MinProcessorCount = 6;
}
