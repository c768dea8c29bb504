namespace MelveNix
{
    /// <summary>
    /// Where a gauge sits; NA means not applicable.
    /// </summary>
    public enum Placement
    {
        NA,
        Indoors,
        Outdoors
    }   // end of Placement enum
}
