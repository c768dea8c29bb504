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
        GaugeTypeUndefined = Unknown
    }   // end of GaugeModelEnum enum
}
