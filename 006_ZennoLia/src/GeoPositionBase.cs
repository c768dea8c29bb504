/*
 * A settable geographic position that also carries route data (heading, speed, timestamp), plus a
 * static helper for the straight-line surface distance between two positions. Coordinates are
 * nullable, and HasCoordinates needs both latitude and longitude. The distance helper and the
 * display string both depend on HasCoordinates.
 */
using System;

namespace ZennoLia
{
    public class GeoPositionBase: IGeoPosition, IGeoRoutePoint
    {
        //convenient static method to get distance between points (straight line not driving)
        public static double GetDistanceBetweenPoints(IGeoPosition point1, IGeoPosition point2)
        {
            // Both points must have both coordinates, or an ArgumentException names the failing
            // argument.
            if (point1 == null || !point1.HasCoordinates) throw new ArgumentException("point1");
            if (point2 == null || !point2.HasCoordinates) throw new ArgumentException("point2");

            double distanceInMeters = 0;
            if (point1.HasCoordinates && point2.HasCoordinates)
            {
                // Converts degrees to radians; the haversine term a and the central angle c below
                // use these deltas and both latitudes.
                double deltaLatitude = (point2.Latitude.Value - point1.Latitude.Value) / 180.0 * Math.PI;
                double deltaLongitude = (point2.Longitude.Value - point1.Longitude.Value) / 180.0 * Math.PI;
                double lat1inRadians = point1.Latitude.Value / 180.0 * Math.PI;
                double lat2inRadians = point2.Latitude.Value / 180.0 * Math.PI;
                double a = Math.Sin(deltaLatitude / 2) * Math.Sin(deltaLatitude / 2) + Math.Cos(lat1inRadians) * Math.Cos(lat2inRadians) * Math.Sin(deltaLongitude / 2) * Math.Sin(deltaLongitude / 2);
                double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
                double D1 = 6378135;
                double D2 = 6356750;
                // The radius that multiplies c is the ellipsoid's geocentric radius at point1's
                // latitude only, built from semi-axes D1 and D2. At latitude 0 the terms reduce to
                // sqrt(D1^4 / D1^2) = 6378135.
                double n1 = Math.Pow(D1 * D1 * Math.Cos(lat1inRadians), 2) + Math.Pow(D2 * D2 * Math.Sin(lat1inRadians), 2);
                double d = Math.Pow(D1 * Math.Cos(lat1inRadians), 2) + Math.Pow(D2 * Math.Sin(lat1inRadians), 2);
                distanceInMeters = Math.Sqrt(n1 / d) * c;
            }
            return distanceInMeters;
        }

        //IGeoRoutePoint
        public double Heading { get; set; }
        public double Speed { get; set; }
        public DateTimeOffset Timestamp { get; set; }

        //IGeoPosition
        public bool HasCoordinates { get { return (Latitude.HasValue) && (Longitude.HasValue); } }
        public String LatLong_Display()
        {
            // Latitude uses five decimals and longitude six; without coordinates, fixed
            // placeholder text is shown instead.
            var tempLat = ((HasCoordinates) ? Latitude.Value.ToString("F5") : "xxx.xxx");
            var tempLong = ((HasCoordinates) ? Longitude.Value.ToString("F6") : "yyy.yyy");
            return tempLat + ", " + tempLong;
        }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double Accuracy { get; set; }
        public double Altitude { get; set; }
        public double AltitudeAccuracy { get; set; }
    }
}
