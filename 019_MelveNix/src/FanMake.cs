namespace MelveNix
{
    /// <summary>
    /// Fan makers; the comments give the device indexes for TEC and Infiltec.
    /// </summary>
    public enum FanMake
    {
        Selsato,
        TEC,          //device index 1
        Infiltec,     //device index 2
        Unknown
    }   // end of FanMake enum
}
