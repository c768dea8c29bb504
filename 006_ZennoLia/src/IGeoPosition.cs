/*
 * A settable geographic position whose latitude and longitude may be missing; HasCoordinates
 * reports whether both are present, and LatLong_Display formats them.
 */
using System;

namespace ZennoLia
{
    public interface IGeoPosition
    {
        //geo location info
        Double? Latitude { get; set; }
        Double? Longitude { get; set; }
        Double Accuracy { get; set; }
        Double Altitude { get; set; }
        Double AltitudeAccuracy { get; set; }

        bool HasCoordinates { get; }

        //misc. methods
        String LatLong_Display();
    }
}
