namespace MelveNix
{
    /// <summary>
    /// What a gauge pressure channel measures.
    /// </summary>
    public enum GaugeChannelRole
    {
        Fan,
        Room,
        Pressure, //Added for "PR" to be used on the control port
        Ignore    //used for SF-6 so far, and possible future devices with unused open ports
    }   // end of GaugeChannelRole enum
}
