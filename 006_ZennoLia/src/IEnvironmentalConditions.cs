/*
 * A read-only view of weather readings: temperatures, wind speed, pressure and an optional
 * elevation.
 */
namespace ZennoLia
{
    public interface IEnvironmentalConditions
    {
		float OutdoorTempF { get; }
        float IndoorTempF { get; }
        float WindSpeedMph { get; }
        double AtmosphericPressurekPa { get; }
        double? ElevationAboveSeaLevel {get;}
    }
}
