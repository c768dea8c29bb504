/*
 * Unknown is 0, followed by Inside, Outside and NotApplicable as 1 to 3. Every other name aliases
 * one of these, so Upstream equals Inside.
 */
namespace RalraRio.Enums
{
    public enum EnumGaugeLocation
    {
        Unknown = 0,
        Inside,
        Outside,
        NotApplicable,
        Indoor = Inside,
        Internally = Inside,
        Upstream = Inside,
        GaugeLocationInside = Inside,
        GaugeLocationOutside = Outside,
        GaugeLocationNotApplicable = NotApplicable
    }
}
