using System;
using System.Runtime.Serialization;
using System.IO.Compression;

using RalraRio.Enums;
using RalraRio.Utils;

namespace RalraRio.DTO
{
    /// <summary>
    /// Top-level test record sent between the app and the back end. It holds setup, instruments,
    /// conditions, per-run data sets, standard-specific test blocks and summary results. ExportId
    /// has no DataMember, so DataContract serialization never sends it and it arrives null after a
    /// round trip. NumberOfStoreys, TestTimeZone, TestLocalDate, IsMultiPointTest, IsDuctTest,
    /// EnclosureType_Display and DistanceToLocation are also not data members. They are recomputed
    /// from the other fields on each read.
    /// </summary>
    [DataContract]
    public class rCloudTestDTO : BaseMobileDTOClass
    {
        //Test Date given in UTC and TestDateOffsetMinutes should be the offset of the local date.
        private DateTimeOffset _testDate;

        /// <summary>
        /// The Technician conducting the test
        /// </summary>
        [DataMember]
        public rCloudTechnicianDTO Technician { get; set; }

        /// <summary>
        /// The Location for this test
        /// </summary>
        [DataMember]
        public rCloudTestLocationDTO TestLocation { get; set; }

        /// <summary>
        /// Type of test  (Enclosure type/Test Points type/pressure type)
        /// </summary>
        [DataMember]
        public rCloudTestTypeDTO TestType { get; set; }

        /// <summary>
        /// The targets tested at for multi point testing
        /// </summary>
        [DataMember]
        public rCloudPressureTargetDTO[] PressureTargets { get; set; }

        /// <summary>
        /// Time duration and pressure values for the zero flow measurement taken before and after the test
        /// This would also be the number and duration of sample taken when the fan is blocked off (Zero flow).
        /// </summary>
        [DataMember]
        public rCloudBaselineTargetDTO[] BaselineTargets { get; set; }

        /// <summary>
        /// Accuracy level of the test
        /// </summary>
        [DataMember]
        public rCloudAccuracyLevelDTO AccuracyLevel { get; set; }

        /// <summary>
        /// DTO to hold the information about a ATTMA Blower Door Test.
        /// </summary>
        [DataMember]
        public rCloudATTMABlowerDoorTestDTO ATTMABlowerDoorTest { get; set; }

        /// <summary>
        /// The test data
        /// </summary>
        [DataMember]
        public rCloudTestDataSetDTO[] TestDataSets { get; set; }

        /// <summary>
        /// DTO to hold the information about an FlowEPFan Test.
        /// </summary>
        [DataMember]
        public rCloudFlowEPFanDTO FlowEPFan { get; set; }
        
        /// <summary>
        /// DTO to hold the information about an ISO9972 Blower Door Test.
        /// </summary>
        [DataMember]
        public rCloudISO9972BlowerDoorTest ISO9972BlowerDoorTest { get; set; }

        /// <summary>
        /// DTO to hold the information about an ExhaustFanTestDataSets Test.
        /// </summary>
        [DataMember]
        public rCloudExhaustFanTestDataSet[] ExhaustFanTestDataSets { get; set; }

        /// <summary>
        /// DTO to hold the information about an RESNET380 Blower Door Test.
        /// </summary>
        [DataMember]
        public rCloudResnet380BlowerDoorTest Resnet380BlowerDoorTest { get; set; }

        /// <summary>
        /// Serialized only if set; null when the test was not run under this standard.
        /// </summary>
        [DataMember]
        public rCloudResnet380DuctTest Resnet380DuctTest { get; set; }

        /// <summary>
        /// Kept apart from Resnet380BlowerDoorTest. NumberOfStoreys reads only the other member, so
        /// a test carrying only this one reports "0".
        /// </summary>
        [DataMember]
        public rCloudResnet380_2019BlowerDoorTest Resnet380_2019BlowerDoorTest { get; set; }

        /// <summary>
        /// Optional displayaname / identifier name for location
        /// </summary>
        [DataMember]
        public string LocationName { get; set; }

        /// <summary>
        /// This is used for import purposes
        /// </summary>
        public string ExportId { get; set; }

        #region New Properties

        /// <summary>
        /// Date & Time the test was conducted
        /// </summary>
        [DataMember]
        public DateTimeOffset TestDate
        {
            // Returns the value exactly as truncated by the setter.
            get
            {
                return _testDate;
            }
            set
            {
                // Drops sub-second ticks so the stored time always holds whole seconds. For
                // example, 10:15:30.789 is stored as 10:15:30. The offset is kept unchanged. Two
                // times set within the same second therefore compare equal after storing.
                value = value.AddTicks(-(value.Ticks % TimeSpan.TicksPerSecond));
                _testDate = value;
            }
        }

        /// <summary>
        /// Timezone offset the test was conducted in
        /// </summary>
        [DataMember]
        public int TestDateOffsetMinutes { get; set; }

        /// <summary>
        /// Fan Model the test was conducted with
        /// </summary>
        [DataMember]
        public string FanModel { get; set; }

        /// <summary>
        /// Fan Serial number the test was conducted with
        /// </summary>
        [DataMember]
        public string FanSerial { get; set; }

        /// <summary>
        /// Gauge Serial # the test was conducted with
        /// </summary>
        [DataMember]
        public string GaugeSerial { get; set; }

        /// <summary>
        /// Gauge Model the test was conducted with
        /// </summary>
        [DataMember]
        public string GaugeModel { get; set; }

        /// <summary>
        /// Whole degrees Fahrenheit. This is not nullable, so a missing reading serializes as 0.
        /// </summary>
        [DataMember]
        public int InsideTempF { get; set; }

        /// <summary>
        /// Whole degrees Fahrenheit. A missing reading serializes as 0, unlike the nullable
        /// post-test values.
        /// </summary>
        [DataMember]
        public int OutsideTempF { get; set; }

        /// <summary>
        /// Nullable, so "not measured" stays distinct from a calm reading of 0.
        /// </summary>
        [DataMember]
        public int? WindSpeedMph { get; set; }

        /// <summary>
        /// How many seconds of pressure data to average together.  Typically this is 3-5 seconds with a default of 4
        /// </summary>
        [DataMember]
        public int TimeAverageSeconds { get; set; }

        /// <summary>
        /// Notes for the whole test wide scope
        /// </summary>
        [DataMember]
        public string Notes { get; set; }

        /// <summary>
        /// Latitude when on site for the location
        /// </summary>
        [DataMember]
        public double? GpsLat { get; set; }

        /// <summary>
        /// Longitude when on site for the location
        /// </summary>
        [DataMember]
        public double? GpsLon { get; set; }

        /// <summary>
        /// Verifies the test was conducted at the location GPS coordinates
        /// </summary>
        [DataMember]
        public bool GpsVerified { get; set; }

        /// <summary>
        /// Reported accuracy by the GPS sensor at the time of the test
        /// </summary>
        [DataMember]
        public double? GpsReportedAccuracy { get; set; }
        
        /// <summary>
        /// Induced Pressure Result based on the calculations being performed
        /// </summary>
        [DataMember]
        public double InducedPressureResult { get; set; }

        /// <summary>
        /// Nominal flow result for this test
        /// </summary>
        [DataMember]
        public double NominalFlowResult { get; set; }

        /// <summary>
        /// Corrected flow result for this test
        /// </summary>
        [DataMember]
        public double CorrectedFlowResult { get; set; }

        /// <summary>
        /// ACH result for this test
        /// </summary>
        [DataMember]
        public double AchResult { get; set; }

        /// <summary>
        /// Adjusted Flow Result for this test
        /// </summary>
        [DataMember]
        public double AdjustedFlowResult { get; set; }

        /// <summary>
        /// Std Dev of the regression
        /// </summary>
        [DataMember]
        public double? StandardDeviation { get; set; }

        /// <summary>
        /// Calculated uncertainty of the test
        /// </summary>
        [DataMember]
        public double? PercentUncertainty { get; set; }

        /// <summary>
        /// Correlation of the test
        /// </summary>
        [DataMember]
        public double? CorrelationResult { get; set; }

        /// <summary>
        /// Accuracy Adjustment for the test
        /// </summary>
        [DataMember]
        public double AccuracyAdjustmentFactor { get; set; }

        /// <summary>
        /// Calculated Intercept of the test
        /// </summary>
        [DataMember]
        public double? CalculatedInterceptResult { get; set; }

        /// <summary>
        /// Calculated slope of the test
        /// </summary>
        [DataMember]
        public double? CalculatedSlopeResult { get; set; }

        /// <summary>
        /// The compliance of the result
        /// </summary>
        [DataMember]
        public EnumTestResultCompliant ResultComplaint { get; set; }

        /// <summary>
        /// How the result of the calculation compares to the test target
        /// </summary>
        [DataMember]
        public EnumTestTargetComparison TestTargetComparison { get; set; }

        /// <summary>
        /// Test Target for the test
        /// </summary>
        [DataMember]
        public double TestTarget { get; set; }

        /// <summary>
        /// The square footage of the building
        /// </summary>
        [DataMember]
        public double SquareFootage { get; set; }

        /// <summary>
        /// The interior volume of the building
        /// </summary>
        [DataMember]
        public double Volume { get; set; }

        /// <summary>
        /// Nullable, so an unknown elevation stays distinct from 0.
        /// </summary>
        [DataMember]
        public int? Elevation { get; set; }

        /// <summary>
        /// String representation of the fan ranges: 1,2,3,HOSE
        /// </summary>
        [DataMember]
        public string FanRanges { get; set; }

        /// <summary>
        /// Indicates if the test has any pictures
        /// </summary>
        [DataMember]
        public bool HasPictures { get; set; }

        /// <summary>
        /// Sent as a plain string; nothing here checks its format.
        /// </summary>
        [DataMember]
        public string ImageStoreUrl { get; set; }

        /// <summary>
        /// Height of the Buiridng above ground
        /// </summary>
        [DataMember]
        public double? BuildingHeightAboveGround { get; set; }

        /// <summary>
        /// Measturement Accuracy of the Buiridng Area
        /// </summary>
        [DataMember]
        public double? BuildingAreaMeasurementsAccuracy { get; set; }

        /// <summary>
        /// Measurement Accuracy of the Building Volume
        /// </summary>
        [DataMember]
        public double? BuildingVolumeMeasurementsAccuracy { get; set; }

        /// <summary>
        /// Null means no reading was supplied.
        /// </summary>
        [DataMember]
        public double? AtmosphericPressure { get; set; }

        [DataMember]
        public double? AirPermeabilityResult { get; set; }

        [DataMember]
        public double? EquivalentLeakageAreaResult { get; set; }

        /// <summary>
        /// Position of pressure gauge hose attached to the test fan.  (Base Enclosed, Upper Enclosed, Open To Outdoors, 
        /// Single Point, Multi-point)
        /// </summary>
        [DataMember]
        public EnumGaugeLocation GaugeLocation { get; set; }

        /// <summary>
        /// Whole units only; a fractional area is cut off when assigned from a double.
        /// </summary>
        [DataMember]
        public int EnvelopeSurfaceArea { get; set; }

        /// <summary>
        /// User Selected: Pass/Fail Test Result Indicator for Duct Leakage to Outside and the others.
        /// </summary>
        [DataMember]
        public EnumTestTypePassFailResultUnit UserSelectedPassFailUnit { get; set; }

        /// <summary>
        /// Null when no reading was taken after the test; the pre-test InsideTempF is always
        /// present.
        /// </summary>
        [DataMember]
        public int? PostTestInsideTempF { get; set; }

        [DataMember]
        public int? PostTestOutsideTempF { get; set; }

        /// <summary>
        /// Measurement Accuracy of the Building Floor Area
        /// </summary>
        [DataMember]
        public double? BuildingFloorAreaMeasurementsAccuracy { get; set; }

        /// <summary>
        /// A user entered string representing where the Blower Door fan was located.  (Front Door, Master BR, Living RM, etc)
        /// </summary>
        [DataMember]
        public string BlowerDoorLocation { get; set; }

        /// <summary>
        /// Null when this result was not produced.
        /// </summary>
        [DataMember]
        public double? EffectiveLeakageAreaResult { get; set; }

        /// <summary>
        /// Set by the user and held apart from each data set's own TestDirection.
        /// </summary>
        [DataMember]
        public EnumTestPressurizationType UserSelectedPressurizationType { get; set; }

        #endregion New Properties

        /// <summary>
        /// Text for display. It is "0" when Resnet380BlowerDoorTest is null, otherwise the stories
        /// count from that block.
        /// </summary>
        public string NumberOfStoreys
        {
            get
            {
                // Default returned when there is no RESNET 380 blower door block.
                string noOfStoreys = "0";
                if (Resnet380BlowerDoorTest != null)
                    noOfStoreys = Resnet380BlowerDoorTest.NumberOfStories.ToString();

                return noOfStoreys;
            }
        }

        /// <summary>
        /// Label for the test's time zone, worked out from TestDateOffsetMinutes.
        /// </summary>
        public string TestTimeZone
        {
            get
            {
                // Only offsets strictly between -600 and -300 minutes ask the helper for a USA
                // abbreviation; -600 and -300 themselves fall through. Other offsets use whole
                // hours by integer division, which truncates toward zero. So -180 gives "UTC-3",
                // 330 gives "UTC5" with no plus sign, 0 gives "UTC0", and -570 gives "UTC-9" when
                // it falls through.
                if (TestDateOffsetMinutes > -10 * 60 && TestDateOffsetMinutes < -5 * 60)
                    return TimeZoneHelpers.GetUsaTimeZoneAbbreviation(this.TestDate, TestDateOffsetMinutes);
                else
                    return ("UTC" + (TestDateOffsetMinutes/60));
            }
        }

        /// <summary>
        /// TestDate shifted to the local offset; the instant in time stays the same.
        /// </summary>
        public DateTimeOffset TestLocalDate
        {
            get
            {
                try
                {
                    // TestDate is stored with its own offset. Only the displayed offset changes
                    // below.
                    DateTimeOffset retVal = TestDate;
                    // ToOffset throws if the offset exceeds plus or minus 14 hours. For example,
                    // 900 minutes takes the catch path.
                    retVal = retVal.ToOffset(TimeSpan.FromMinutes(TestDateOffsetMinutes));
                    return retVal;
                }
                catch
                {
                    //If anything goes wrong just return the test time as stored.
                    return TestDate;
                }

            }
        }

        /// <summary>
        /// True only when there is more than one pressure target and no repeated single-point count
        /// is set. A repeat count of 1 or more marks a repeated single-point test even with many
        /// targets.
        /// </summary>
        public bool IsMultiPointTest
        {
            get
            {
                return (PressureTargets != null && PressureTargets.Length > 1 
                       && TestType.RepeatedSinglePointMinimumRepeatCount <= 0);
            }
        }

        public bool IsDuctTest
        {
            get
            {
                // Exact, case-sensitive match on "Duct". A null TestType or EnclosureType gives
                // false.
                return (TestType?.EnclosureType == "Duct");
            }
        }

        public string EnclosureType_Display
        {
            get
            {
                // Never returns null, so bindings can show the result directly.
                if (TestType != null && TestType.EnclosureType != null)
                    return TestType.EnclosureType;
                else
                    return "";
            }
        }

        /// <summary>
        /// Finds the distance between a location on a sphere.
        /// </summary>
        /// <returns>Distance in meters between the 2 points.</returns>
        public double DistanceToLocation
        {
            // Returns a distance in meters, or -1 as a marker when the check can't run. GPS must
            // be verified, and the location must have a non-empty VerifiedAddress and both
            // coordinates.
            get
            {
                //When the cordinate exists and the gps matches.
                if (GpsVerified && TestLocation != null 
                    && !string.IsNullOrEmpty(TestLocation.VerifiedAddress) && TestLocation.HasCoordinates)
                {
                    // Haversine formula. Degree differences are converted to radians, so both
                    // points must be in degrees.
                    double dLat = (TestLocation.Lat.Value - GpsLat.Value)/180.0*Math.PI;
                    double dLon = (TestLocation.Long.Value - GpsLon.Value) /180.0*Math.PI;
                    double a = Math.Sin(dLat / 2.0) * Math.Sin(dLat / 2.0) +
                               Math.Cos(TestLocation.Lat.Value/180.0*Math.PI)*Math.Cos(GpsLat.Value/180.0*Math.PI) *
                               Math.Sin(dLon / 2.0) * Math.Sin(dLon / 2.0);
                    // c is the central angle in radians, from 0 to pi, between the site and the
                    // GPS fix.
                    double c = 2.0 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
                    double radiusE = 6378135.0;//equatorial
                    double radiusP = 6356750.0;//polar
                    // The radius used depends only on the GPS fix latitude and is built from these
                    // two axis values. At latitude 0 the ratio nr/dr reduces to radiusE squared,
                    // so the result there is c times 6378135.
                    double nr = Math.Pow(radiusE*radiusE * Math.Cos(GpsLat.Value/180.0*Math.PI), 2.0)
                                + Math.Pow(radiusP*radiusP * Math.Sin(GpsLat.Value/180.0*Math.PI), 2.0);
                    double dr = Math.Pow(radiusE*Math.Cos(GpsLat.Value/180.0*Math.PI), 2.0)
                                + Math.Pow(radiusP*Math.Sin(GpsLat.Value/180.0*Math.PI), 2.0);
                    // The result is the arc length: radius times central angle, in meters.
                    return (Math.Sqrt(nr/dr))*c;
                }

                //GpsNotTaken
                return -1;
            }
        }
    }

    /// <summary>
    /// Some of the fields in this object in the DB are not nullable,
    /// because we are trying to phase out the BaseDTOClass for these objects
    /// (it adds companyID and technicianId, which is very redundant in many cases like this case).
    /// Since we are trying to phase out BaseDTOClass, we didn't want to use non-nullable fields here
    /// which would effectively lock BaseDTOClass in our code forever.
    /// To maintain as much data safety as possible, I've just left the fields as non-nullable in the DB
    /// But added a safety check in the code before writing to force a reasonable value.
    /// </summary>
    [DataContract]
    public class rCloudTestLocationDTO : BaseAddressDTO
    {
        /// <summary>
        /// The square footage of the building
        /// </summary>
        [DataMember]
        public double SquareFootage { get; set; }

        /// <summary>
        /// The interior volume of the building
        /// </summary>
        [DataMember]
        public double Volume { get; set; }

        /// <summary>
        /// Null means the elevation is unknown.
        /// </summary>
        [DataMember]
        public int? Elevation { get; set; }

        [DataMember]
        public int? YearBuilt { get; set; }

        /// <summary>
        /// DistanceToLocation treats a null or empty value here as unverified and returns -1.
        /// </summary>
        [DataMember]
        public string VerifiedAddress { get; set; }

        [DataMember]
        public double? Lat { get; set; }

        [DataMember]
        public double? Long { get; set; }

        /// <summary>
        /// Both coordinates are needed. Lat alone does not count.
        /// </summary>
        public bool HasCoordinates => Lat.HasValue && Long.HasValue;
    }
}
