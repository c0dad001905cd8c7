namespace HardwareInfoService;

internal class Consts
{
    /// <summary>
    /// The thresholds below which ValidateRam (GiB) and ValidateCpu (logical processors) warn.
    /// </summary>
    internal const float MinRamSize = 4.0f;
    internal const int MinProcessorCount = 6;
}
