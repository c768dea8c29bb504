namespace MelveNix
{
    /// <summary>
    /// Gauge models; Unknown is the fallback for unmatched names.
    /// </summary>
    public enum GaugeModelEnum
    {
        DM2,
        DM32, 
        DM32X,
        Unknown,
        Micromanometer2 = DM2,
        GaugeTypeUndefined = Unknown,
        /// <summary>
        /// The program's name for a DM32 (serials 400000-499999); it looks up the DM32 devices.
        /// </summary>
        DM32Bore = DM32
    }   // end of GaugeModelEnum enum
}
