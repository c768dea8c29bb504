namespace CommonCalcApp
{
    /// <summary>
    /// Where the pressure gauge sits relative to the tested space, with NA and Error as
    /// non-location values.
    /// </summary>
    public enum GaugeLocation
    {
        Inside,
        Outside,
        NA,
        Error,
        /// <summary>
        /// The program's names: upstream is the gauge inside (duct tests and an inside choice),
        /// downstream outside; its calculation asks OutsideExposed for "gauge inside".
        /// </summary>
        Upstream = Inside,
        OutsideExposed = Inside,
        Downstream = Outside
    }
}
