using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using ZennoLia;
using rCloudServiceClient.Utils;


namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Location record synced with the service; the JsonIgnore members are computed on the client
    /// and never serialized.
    /// </summary>
    public class TestLocation
    {

        /// <summary>
        /// These bounds feed the Range attributes below, so changing a constant changes what
        /// validation accepts; square footage and volume start at 1, so zero fails validation.
        /// </summary>
        public const double SquareFootageMin = 1;
        public const double SquareFootageMax = 9999999;
        public const double VolumeMin = 1;
        public const double VolumeMax = 999999999;

        /// <summary>
        /// Elevation is an int, and a null value is not checked against this range by Range.
        /// </summary>
        public const int ElevationMin = -1500;
        public const int ElevationMax = 30000;

        /// <summary>
        /// The lower bound of 6 applies only when EnvelopeArea has a value.
        /// </summary>
        public const int EnvelopeAreaMin = 6;
        public const int EnvelopeAreaMax = 99999999;

        /// <summary>
        /// The Mobile Services Version attribute marks the row version the sync layer uses for
        /// concurrency, so it should not be set by hand.
        /// </summary>
        [Microsoft.WindowsAzure.MobileServices.Version]
        public string Version { get; set; }

        public string Id { get; set; }

        public string BuildingTypeId { get; set; }

        /// <summary>
        /// May not have a Preferred Apartment Or Suite Number included
        /// </summary>
        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string SuiteNumber { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }

        public double? Lat { get; set; }

        public double? Long { get; set; }

        //Building Dimensions - IP units

        /// <summary>
        /// This is the crusher version of Floor Area, used for calcs.  
        /// Must be entered in square foot which is our base unit for
        /// storage in the database.  All calcs including e/v and floor
        /// area conversions are applied prior to populating this property.
        /// No unit conversion check is applied.  This is straightforward.  
        /// </summary>
        [Range(SquareFootageMin, SquareFootageMax)]
        public double SquareFootage { get; set; }

        /// <summary>
        /// This is the crusher version of Volume, used for calcs.  
        /// Must be entered in cubic foot which is our base unit for
        /// storage in the database.  All calcs including e/v and floor
        /// area conversions are applied prior to populating this property.
        /// No unit conversion check is applied.  This is straightforward.  
        /// </summary>
        [Range(VolumeMin, VolumeMax)]
        public double Volume { get; set; }

        [Range(ElevationMin, ElevationMax)]
        public int? Elevation { get; set; }

        /// <summary>
        /// This would be the year built. This can be null because older test didn't have this information.
        /// If this is null then swap it out for "not available".
        /// </summary>
        public int? YearBuilt { get; set; }

        public string Country { get; set; }

        public string VerifiedAddress { get; set; }

        public string MapImageUrl { get; set; }

        public bool IsNewConstruction { get; set; }

        /// <summary>
        /// legacy unused property, initially sent to database v 8, but is not used in v 11
        /// </summary>
        [Range(EnvelopeAreaMin, EnvelopeAreaMax)]
        public double? EnvelopeArea { get; set; }

        /// <summary>
        /// The Company account ID this test location is assigned to.
        /// </summary>
        [MaxLength(40)]
        public string CompanyId { get; set; }

        /// <summary>
        /// The empty string and false are passed as fixed arguments to the address helper for every
        /// location.
        /// </summary>
        [JsonIgnore]
        public string DisplayAddress => AddressHelper.DisplayFullAddress(SuiteNumber, Address1, Address2, City, State, Zip, "", false);

        [JsonIgnore]
        public bool HasValidPostalAddress
        {
            get
            {
                // Whitespace-only parts still count as present here, unlike HasGeocodedAddress,
                // which rejects whitespace.
                return !(string.IsNullOrEmpty(Address1) ||
                        string.IsNullOrEmpty(City) ||
                        string.IsNullOrEmpty(State) ||
                        string.IsNullOrEmpty(Zip) ||
                        string.IsNullOrEmpty(Country));
            }
        }

        [JsonIgnore]
        public bool HasValidBuildingDetails
        {
            get
            {
                // Only an exact zero fails this check; ForceToBeInvalid sets both values to 0.0,
                // which makes this property false.
                return (SquareFootage != 0 &&
                       Volume != 0);
            }
        }

        /// <summary>
        /// A location with a null or empty Id is treated as not yet stored on the service.
        /// </summary>
        [JsonIgnore]
        public bool IsUnsavedLocation => string.IsNullOrEmpty(Id);

        /// <summary>
        /// Clears Zip, City and Country so HasValidPostalAddress is false, and zeroes volume and
        /// floor area so HasValidBuildingDetails is false; the coordinates are cleared too, so
        /// HasCoordinates is false.
        /// </summary>
        public void ForceToBeInvalid()
        {
            Zip = "";
            City = "";
            Country = "";
            Lat = null;
            Long = null;
            Volume = 0.0;
            SquareFootage = 0.0;
        }

        #region MC Only Properties

        /// <summary>
        /// This is a breakout of TestLocationStats
        /// </summary>
        private int? _numBuildingTests = 0;  //start w zero but need to non nullable

        [JsonIgnore]
        public int NumberOfBuildingTests
        {
            get
            {
                const int defaultValue = 0;
                // Resets a null backing field to zero so a later read finds a value; the same
                // pattern is used for the other three counters.
                if (!_numBuildingTests.HasValue)
                {
                    _numBuildingTests = defaultValue;
                }

                return _numBuildingTests ?? defaultValue;
            }

            set => _numBuildingTests = value;
        }

        /// <summary>
        /// This is a breakout of TestLocationStats
        /// </summary>
        private int? _numDuctTests = 0;  //start w zero but need to non nullable

        [JsonIgnore]
        public int NumberOfDuctTests
        {
            get
            {
                const int defaultValue = 0;
                if (!_numDuctTests.HasValue)
                {
                    _numDuctTests = defaultValue;
                }

                return _numDuctTests ?? defaultValue;
            }

            set => _numDuctTests = value;
        }


        /// <summary>
        /// This property is assigned to UserProfile because we can't derive it from TestLocationStats.
        /// This holds the # of test still to do since they were last calibrated
        /// </summary>
        private int? _numTestsToDo = 0;  //start w zero but need to non nullable

        [JsonIgnore]
        public int NumberOfTestsToDo
        {
            get
            {
                const int defaultValue = 0;
                if (!_numTestsToDo.HasValue)
                {
                    _numTestsToDo = defaultValue;
                }

                return _numTestsToDo ?? defaultValue;
            }

            set => _numTestsToDo = value;
        }

        /// <summary>
        /// This property is assigned to UserProfile because we can't derive it from TestLocationStats.
        /// This holds the # of offline tests - unsynced
        /// </summary>
        private int? _numTestsOffline = 0;  //start w zero but need to non nullable

        [JsonIgnore]
        public int NumberOfOfflineTests
        {
            get
            {
                const int defaultValue = 0;
                if (!_numTestsOffline.HasValue)
                {
                    _numTestsOffline = defaultValue;
                }

                return _numTestsOffline ?? defaultValue;
            }

            set => _numTestsOffline = value;
        }


        [JsonIgnore]
        public string DisplayNumberOfTestsLine => ("Tests: " + string.Format("{0} Duct", NumberOfDuctTests) + ", " +
                                                    string.Format("{0} Building", NumberOfBuildingTests) + ", " +
                                                    string.Format("{0} To Do", NumberOfTestsToDo) + ", " +
                                                   string.Format("{0} Offline", NumberOfOfflineTests));

        [JsonIgnore]
        public bool HasGeocodedAddress => !string.IsNullOrWhiteSpace(VerifiedAddress);

        [JsonIgnore]
        public bool HasNoTests => (NumberOfBuildingTests == 0 && NumberOfDuctTests == 0);

        [JsonIgnore]
        public bool HasTestsToDo => NumberOfTestsToDo > 0;

        [JsonIgnore]
        public bool HasOfflineTests => NumberOfOfflineTests > 0;

        [JsonIgnore]
        public bool HasCoordinates => Lat.HasValue && Long.HasValue;

        /// <summary>
        /// A null or non-positive year counts as invalid, while YearBuilt_Display still prints a
        /// zero or negative year.
        /// </summary>
        [JsonIgnore]
        public bool HasValidYearBuilt => ((YearBuilt ?? 0) > 0);

        [JsonIgnore]
        public string YearBuilt_Display
        {
            get
            {
                if (YearBuilt != null)
                    return YearBuilt.ToString();

                return "Not available";
            }
        }


        [JsonIgnore]
        public string AddressCompareString => GetAddressCompareString(Address1, Address2, City, State, Zip, Country);

        /// <summary>
        /// Every argument except address2 is dereferenced, so a null address1, city, state or
        /// country throws; zip is not trimmed or lowercased before the alphanumeric filter.
        /// </summary>
        public static string GetAddressCompareString(string address1, string address2, string city, string state, string zip, string country)
        {
            // Address2 becomes part of the key only when it has non-whitespace text, so a blank
            // Address2 gives the same key as no Address2.
            if (!string.IsNullOrWhiteSpace(address2))
            {
                return (address1.Trim().ToLower() + " " + address2.Trim().ToLower() + " " + city.Trim().ToLower() + " " + state.Trim().ToLower() + " " + zip + " " + country.Trim().ToLower()).ToAlphanumeric();
            }

            return (address1.Trim().ToLower() + " " + city.Trim().ToLower() + " " + state.Trim().ToLower() + " " + zip + " " + country.Trim().ToLower()).ToAlphanumeric();
        }


        [JsonIgnore]
        public string BingMapsFormattedAddress
        {
            get
            {
                // The country is left out only for the exact string "United States"; the sample
                // location below uses "US", so it still gets the country appended.
                if (Country == "United States")
                {
                    // Trim is called on each part, so a null Address1, City, State or Zip throws
                    // here.
                    return Address1.Trim() + ", " + City.Trim() + ", " + State.Trim() + " " + Zip.Trim();
                }

                return Address1.Trim() + ", " + City.Trim() + ", " + State.Trim() + " " + Zip.Trim() + ", " + Country.Trim();
            }
        }

        [JsonIgnore]
        public bool HasSuiteNumber => !string.IsNullOrWhiteSpace(SuiteNumber);

        /// <summary>
        /// Builds a location whose postal fields are all filled, so HasValidPostalAddress is true,
        /// and whose coordinates are set; square footage and volume stay at zero.
        /// </summary>
        public static TestLocation ReturnTestLocationWithValidPostal()
        {

            return new TestLocation
            {
                Address1 = "100 Sample Rd",
                City = "Sampleton",
                State = "VA",
                Country = "US",
                Zip = "12345",
                Lat = 45.0,
                Long = -80.0
            };
        }
    }

    #endregion
}
