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
        Error
    }
}
