/*
 * Extension methods that map lookup results onto shared base models. Current weather conditions
 * become temperature, wind, pressure and humidity. A geocoded location becomes latitude and
 * longitude. A postal address becomes address fields, with the street number and street name
 * derived from the address line.
 */
using System;
using CommonCalcApp;
using BingMapsVerification;
using WeatherLookupApi.Model;
using ZennoLia;

namespace PeldaRel
{
    public static class LocationServicesExtensions
    {
        /// <summary>
        /// Pressure arrives in hPa and is stored in kPa rounded to three decimals, so 1013 hPa
        /// gives 101.3.
        /// </summary>
        public static WeatherConditionsBase ToWeatherConditionsBase(this CurrentCondition condition)
        {
            return new WeatherConditionsBase
            {
                OutdoorTempF = (float)condition.TempF,
                WindSpeedMph = (float)condition.WindSpeedMph,
                AtmosphericPressurekPa =
                        Math.Round(Conversion.UnitConvert((double)condition.Pressure, Units.hPa, Units.kPa),3),
                RelativeHumidity = condition.Humidity
            };
        }

        public static GeoPositionBase ToGeoPositionBase(this Location position)
        {
            var geoPosition = new GeoPositionBase();
            
            // At least two coordinates are required. A null position or point also skips this
            // block, returning a GeoPositionBase with default values. Index 0 is read as latitude
            // and index 1 as longitude, the order FoundLocation writes.
            if(position?.Point?.Coordinates.Length > 1)
            {
                geoPosition.Latitude = position.Point.Coordinates[0];
                geoPosition.Longitude = position.Point.Coordinates[1];
            }

            return geoPosition;
        }

        public static AddressBase ToAddressBase(this Address postal)
        {
            var address = new AddressBase
            {
                FormattedAddress = postal.FormattedAddress,
                AddressLine = postal.AddressLine,
                City = postal.Locality,
                State = postal.AdminDistrict,
                County = postal.AdminDistrict2,
                Country = postal.CountryRegion,
                Zip = postal.PostalCode
            };

            // Each number part is appended with a trailing space, so parts "12" and "14" build "12
            // 14 ", which the trim below turns into "12 14".
            foreach (var number in address.GetAddressNumberPartsFromAddressLine(postal.AddressLine))
            {
                address.StreetNumber += number + " ";
            }

            address.StreetNumber = address.StreetNumber?.TrimEnd();

            // StreetName is computed from the full address line, independently of the number parts
            // gathered above.
            var name = address.StripOutDigits(postal.AddressLine);
            address.StreetName = name;

            return address;
        }
    }
}
