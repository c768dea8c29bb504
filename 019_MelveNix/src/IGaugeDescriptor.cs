namespace MelveNix
{
    /// <summary>
    /// The gauge model as an enum and as display text.
    /// </summary>
    public interface IGaugeDescriptor
    {
        GaugeModelEnum GaugeModel { get; } 
        string         GaugeModelName { get; }

    }   // end of IGaugeDescriptor interface
}
