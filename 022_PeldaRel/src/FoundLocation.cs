/*
 * Holds what is known about one location: a geocoded address plus building, elevation and weather
 * figures, along with flags for which lookups returned results. It can be built empty, from a
 * geocoded location, or from a stored test-location record. The record is translated into the same
 * geocode shape a live lookup would give, marked high confidence. IsAddressVerified then depends
 * only on whether the record's verified address has text. Optional record fields are copied only
 * when present, so absent ones keep their defaults.
 */
using System;

namespace PeldaRel
{
    public class FoundLocation
    {
        #region Properties
        public BingMapsVerification.Location Location { get; set; }
        public double Temperature { get; set; }
        public int Elevation { get; set; }
        public string ImageUri { get; set; }
        public int SquareFootage { get; set; }
        public int EnvelopeSquareArea { get; set; }
        public int Volume { get; set; }
        public int YearBuilt { get; set; }
        public bool FromGPS { get; set; }
        public int WindSpeed { get; set; }
        public bool HasZillowResults { get; set; }
        public bool HasWeatherResults { get; set; }
        public bool HasBingMapsVerifiedAddress { get; set; }
        public string SuiteNumber { get; set; }
        public string Address2 { get; set; }
        public double AtmosphericPressure { get; set; }
        /// <summary>
        /// True only when Location, its Address and the formatted address are all non-null and the
        /// formatted address contains non-whitespace text.
        /// </summary>
        public bool IsAddressVerified => !string.IsNullOrWhiteSpace(Location?.Address?.FormattedAddress);
        
        
        #endregion

        #region Constructors
        public FoundLocation()
        {

        }

        public FoundLocation(BingMapsVerification.Location geocodedLocation)
        {
            this.Location = geocodedLocation;
        }


        public FoundLocation(BingMapsVerification.Location geocodedLocation, int elevation, int sqFootage, int yearBuilt)
        {
            this.Location = geocodedLocation;
            this.Elevation = elevation;
            this.SquareFootage = sqFootage;
            this.YearBuilt = yearBuilt;
        }

        public FoundLocation(rCloudServiceClient.DataModel.TestLocation testLocation)
        {
            if(testLocation == null)
            {
                throw new ArgumentNullException("testLocation");
            }

            // Both Point and the single geocode point store latitude at index 0 and longitude at
            // index 1. Without coordinates, both stay null. The formatted address and Name both
            // take the record's verified address.
            this.Location = new BingMapsVerification.Location
            {
                Address = new BingMapsVerification.Address
                {
                    AddressLine = testLocation.Address1,
                    Locality = testLocation.City,
                    AdminDistrict = testLocation.State,
                    AdminDistrict2 = "",
                    PostalCode = testLocation.Zip,
                    CountryRegion = testLocation.Country,
                    FormattedAddress = testLocation.VerifiedAddress
                },
                Confidence = "High",
                Name = testLocation.VerifiedAddress,
                Point = testLocation.HasCoordinates ? new BingMapsVerification.Point { Coordinates = new double[] { testLocation.Lat.Value, testLocation.Long.Value } } : null,
                EntityType = "Address",
                GeocodePoints = !testLocation.HasCoordinates ? null : new BingMapsVerification.GeocodePoint[] { new BingMapsVerification.GeocodePoint { Coordinates = new double[] { testLocation.Lat.Value, testLocation.Long.Value } } }
            };

            // A missing elevation becomes 0 rather than staying unknown.
            this.Elevation = testLocation.Elevation.HasValue ? testLocation.Elevation.Value : 0;
            // Math.Round(x, 0) rounds midpoints to even, so 1250.5 gives 1250 and 1251.5 gives
            // 1252 before the cast to int.
            this.SquareFootage = (int)Math.Round(testLocation.SquareFootage, 0);
            this.Volume = (int)Math.Round(testLocation.Volume, 0);
            
            if (testLocation.HasValidYearBuilt)
            {
                this.YearBuilt = (int)testLocation.YearBuilt;
            }

            if (testLocation.HasCoordinates)
            {
                // A 350 by 350 static map is built only when coordinates exist; otherwise ImageUri
                // stays null.
                this.ImageUri = BingMapsVerification.BingMapsAddressVerification.GetStaticMapUri(testLocation.Lat.Value, testLocation.Long.Value, 350, 350);
            }

            if (testLocation.HasSuiteNumber)
            {
                this.SuiteNumber = testLocation.SuiteNumber;
            }

            // A blank or whitespace-only Address2 is not copied, leaving the property null.
            if (!string.IsNullOrWhiteSpace(testLocation.Address2))
            {
                this.Address2 = testLocation.Address2;
            }
        }
        #endregion
    }
}
