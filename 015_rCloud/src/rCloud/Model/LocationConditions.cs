/*
 * Holds indoor and outdoor temperatures plus a wind speed and an atmospheric pressure, either of
 * which may be null; the parameterless constructor leaves the temperatures at 0.
 */
using System;

namespace rCloud.Model
{
    //Object to hold the outdoor temp and wind speed for a location.

    public class LocationConditions
    {
        public double OutdoorTemp { get; set; }

        public double IndoorTemp { get; set; }

        public double? WindSpeed { get; set; }

        public double? AtmosphericPressure { get; set; }

        /// <summary>
        /// Takes the indoor temperature before the outdoor one, the reverse of the property order,
        /// so positional calls must follow this order.
        /// </summary>
        public LocationConditions(double indoorTemp, double outdoorTemp, double? windSpeed, double? atmosphericPressure)
        {
            OutdoorTemp = outdoorTemp;
            IndoorTemp = indoorTemp;
            WindSpeed = windSpeed;
            AtmosphericPressure = atmosphericPressure;
        }

        public LocationConditions()
        {
        }
    }
}
