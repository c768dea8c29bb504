/*
 * Holds one test record as it is synced with Azure Mobile Services, along with bounds for its
 * inputs, its links to related records, and read-only values worked out from them. Serialized
 * properties carry the measurements, results and foreign keys. The JsonIgnore properties combine
 * them for display and classification, so they are never sent. Most of them read TestType,
 * TestLocation, BaselineTargets or PressureTargets, and they return a safe default when those are
 * null. The two date setters trim values to whole seconds before storing them. DistanceToLocation
 * feeds DistanceToLocation_Display, and LocationMeasurementsAreValid decides whether the display
 * strings use this test's measurements or the location's.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Only members without JsonIgnore go into the JSON payload. The computed properties below are
    /// marked JsonIgnore so they stay on the client.
    /// </summary>
    public class Test
    {
        /// <summary>
        /// Bounds for the Range attributes below. They are public constants, so other code can
        /// check against the same limits.
        /// </summary>
        public const double SquareFootageMin = 1;
        public const double SquareFootageMax = 9999999;

        public const double VolumeMin = 1;
        public const double VolumeMax = 999999999;

        /// <summary>
        /// These bound Elevation, which is an int. LocationMeasurementsAreValid also treats an
        /// Elevation of 0 as not set, even though 0 lies inside this range.
        /// </summary>
        public const int ElevationMin = -1500;
        public const int ElevationMax = 30000;

        public const double GpsAccuracyMin = 1;
        public const double GpsAccuracyMax = 9999;

        public const double TimeAvgMin = 1;
        public const double TimeAvgMax = 999;

        /// <summary>
        /// In this class the temperature bounds apply only to PostTestInsideTempF and
        /// PostTestOutsideTempF. InsideTempF and OutsideTempF carry no Range attribute.
        /// </summary>
        public const double InsideTempFMin = -200;
        public const double InsideTempFMax = 200;

        public const double OutsideTempFMin = -200;
        public const double OutsideTempFMax = 200;

        public const double AtmosphericPressureMin = 85;
        public const double AtmosphericPressureMax = 110;

        public const int EnvelopeSurfaceAreaMin = 6;
        public const int EnvelopeSurfaceAreaMax = 99999999;

        public const double BuildingHeightAboveGroundMin = 1;
        public const double BuildingHeightAboveGroundMax = 9999;

        /// <summary>
        /// Inclusive 0 to 100 bounds, shared by the three measurement-accuracy properties.
        /// </summary>
        public const double PercentMin = 0;
        public const double PercentMax = 100;

        /// <summary>
        /// These attributes mark the service's system columns for row version and soft-delete
        /// state.
        /// </summary>
        [Microsoft.WindowsAzure.MobileServices.Version]
        public string Version { get; set; }
        [Microsoft.WindowsAzure.MobileServices.Deleted]
        public bool Deleted { get; set; }

        public string OfflineId { get; set; }
        public string Id { get; set; }
        public string TestLocationId { get; set; }
        public string TestTypeId { get; set; }
        public string TechnicianId { get; set; }
        public string AccuracyLevelId { get; set; }
        public string AppSourceId { get; set; }
        public string CompanyId { get; set; }
        public string FlowEPFanId { get; set; }
        public int? SelsatoFanId { get; set; }
        [JsonIgnore]
        private DateTimeOffset _testDate;
        /// <summary>
        /// The setter removes the sub-second part of the ticks. For example, 12:00:05.789 has
        /// 7,890,000 leftover ticks, which are subtracted to give 12:00:05. AddTicks keeps the
        /// offset unchanged.
        /// </summary>
        public DateTimeOffset TestDate
        {
            get
            {
                return _testDate;
            }
            set
            {
                //// this truncates to remove the milliseconds to fix problem with how they are serializing to JSON
                value = value.AddTicks(-(value.Ticks % TimeSpan.TicksPerSecond));
                _testDate = value;

            }
        }
        /// <summary>
        /// Minutes east of UTC at the test site. TestLocalDate and TestTimeZone read it.
        /// </summary>
        public int TestDateOffsetMinutes { get; set; }
        public string Notes { get; set; }
        public string Conditions { get; set; }
        public int InsideTempF { get; set; }
        public int OutsideTempF { get; set; }
        public int? WindSpeedMph { get; set; }

        public string LocationName { get; set; }
        public string FanModel { get; set; }
        public string FanSerial { get; set; }
        public string FanRanges { get; set; }
        public string GaugeSerial { get; set; }
        [JsonIgnore]
        private DateTimeOffset _gaugeCalibrationDate;
        public DateTimeOffset GaugeCalibrationDate
        {
            get
            {
                return _gaugeCalibrationDate;
            }
            set
            {
                //// this truncates to remove the milliseconds to fix problem with how they are serializing to JSON
                value = value.AddTicks(-(value.Ticks % TimeSpan.TicksPerSecond));
                _gaugeCalibrationDate = value;
            }
        }


        public string GaugeModel { get; set; }
        public string GaugeFirmwareVersion { get; set; }
        public string Picture { get; set; }
        public string ImageStoreSas { get; set; }
        public bool HasPictures { get; set; }
        public string ImageStoreUrl { get; set; }
        public double? GpsLat { get; set; }
        public double? GpsLon { get; set; }
        public bool GpsVerified { get; set; }

        /// <summary>
        /// RangeAttribute treats null as valid, so an unset accuracy passes validation.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(GpsAccuracyMin, GpsAccuracyMax)]
        public double? GpsReportedAccuracy { get; set; }

        [System.ComponentModel.DataAnnotations.Range(TimeAvgMin, TimeAvgMax)]
        public int TimeAverageSeconds { get; set; }
        public string ExportId { get; set; }
        public string AppVersion { get; set; }
        public bool GaugeCalibrationIsValid { get; set; }
        public string BlowerDoorLocation { get; set; }
        public double? StandardDeviation { get; set; }
        public double? PercentUncertainty { get; set; }
        public double InducedPressureResult { get; set; }
        public double NominalFlowResult { get; set; }
        public double CorrectedFlowResult { get; set; }
        public double AdjustedFlowResult { get; set; }
        public double AccuracyAdjustmentFactor { get; set; }
        public double FlowRefPressure { get; set; }
        public double? CalculatedSlopeResult { get; set; }
        public double? CalculatedInterceptResult { get; set; }
        public double? CorrelationResult { get; set; }
        public double AchResult { get; set; }

        /// <summary>
        /// SquareFootage, Volume and Elevation are checked together by LocationMeasurementsAreValid
        /// before the display properties use them.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(SquareFootageMin, SquareFootageMax)]
        public double SquareFootage { get; set; }

        [System.ComponentModel.DataAnnotations.Range(VolumeMin, VolumeMax)]
        public double Volume { get; set; }

        [System.ComponentModel.DataAnnotations.Range(ElevationMin, ElevationMax)]
        public int Elevation { get; set; }
        public int GpsDistanceFromLoc { get; set; }
        /// <summary>
        /// IsToDoTest is kept local to the client. ReturnTestWithValidLocation sets it to true.
        /// </summary>
        [JsonIgnore]
        public bool IsToDoTest { get; set; }
        /// <summary>
        /// An int property validated against int constants. The minimum is 6, not 1 like most of
        /// the other size bounds.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(EnvelopeSurfaceAreaMin, EnvelopeSurfaceAreaMax)]
        public int EnvelopeSurfaceArea { get; set; }
        public RalraRio.Enums.EnumTestPressurizationType PressurizationType { get; set; }
        public RalraRio.Enums.EnumGaugeLocation GaugeLocation { get; set; }
        public RalraRio.Enums.EnumTestTargetComparison TestTargetComparison { get; set; }
        public double TestTarget { get; set; }
        public RalraRio.Enums.EnumTestResultCompliant ResultComplaint { get; set; }
        public RalraRio.Enums.EnumClimateZone ClimateZone { get; set; }


        [System.ComponentModel.DataAnnotations.Range(BuildingHeightAboveGroundMin, BuildingHeightAboveGroundMax)]
        public double? BuildingHeightAboveGround { get; set; }

        [System.ComponentModel.DataAnnotations.Range(AtmosphericPressureMin, AtmosphericPressureMax)]
        public double? AtmosphericPressure { get; set; }

        [System.ComponentModel.DataAnnotations.Range(InsideTempFMin, InsideTempFMax)]
        public int? PostTestInsideTempF { get; set; }

        [System.ComponentModel.DataAnnotations.Range(OutsideTempFMin, OutsideTempFMax)]
        public int? PostTestOutsideTempF { get; set; }

        public double? AirPermeabilityResult { get; set; }

        public double? EquivalentLeakageAreaResult { get; set; }
        public double? EffectiveLeakageAreaResult { get; set; }

        /// <summary>
        /// The three accuracy properties are nullable percentages. Each one passes when null or
        /// when it lies between 0 and 100.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(PercentMin, PercentMax)]
        public double? BuildingAreaMeasurementsAccuracy { get; set; }

        [System.ComponentModel.DataAnnotations.Range(PercentMin, PercentMax)]
        public double? BuildingVolumeMeasurementsAccuracy { get; set; }

        [System.ComponentModel.DataAnnotations.Range(PercentMin, PercentMax)]
        public double? BuildingFloorAreaMeasurementsAccuracy { get; set; }

        public RalraRio.Enums.EnumTestTypePassFailResultUnit UserSelectedPassFailUnit { get; set; }
        public string PendingId { get; set; }
        public string OSVersion { get; set; }

        [JsonIgnore]
        private List<string> _imagePaths = new List<string>();

        [JsonIgnore]
        public List<string> ImagePaths
        {
            get { return _imagePaths; }
            set { _imagePaths = value; }
        }

        /// <summary>
        /// Related records that come with the test. TestType and TestLocation drive most of the
        /// computed properties below.
        /// </summary>
        public Technician Technician { get; set; }
        public TestLocation TestLocation { get; set; }
        public TestType TestType { get; set; }
        public AccuracyLevel AccuracyLevel { get; set; }
        public BaselineTarget[] BaselineTargets { get; set; }
        public PressureTarget[] PressureTargets { get; set; }
        public Title24DuctTest Title24DuctTest { get; set; }
        public Title24BlowerDoorTest Title24BlowerDoorTest { get; set; }
        public ATTMABlowerDoorTest ATTMABlowerDoorTest { get; set; }
        public TestDataSet[] TestDataSets { get; set; }
        public FlowEPFan FlowEPFan { get; set; }
        public ISO9972BlowerDoorTest ISO9972BlowerDoorTest { get; set; }
        public ExhaustFanTestDataSet[] ExhaustFanTestDataSets { get; set; }

        public Resnet380BlowerDoorTest Resnet380BlowerDoorTest { get; set; }
        public Resnet380DuctTest Resnet380DuctTest { get; set; }
        public Resnet380_2019BlowerDoorTest Resnet380_2019BlowerDoorTest { get; set; }


        [JsonIgnore]
        public BaselineTarget BaselineBefore
        {
            get
            {
                if (HasMultipleTestSets)
                    return null;

                if (BaselineTargets != null && BaselineTargets.Length > 0)
                    return BaselineTargets.FirstOrDefault(b => b.IsBaselineBefore);
                else
                    return null;
            }
        }

        [JsonIgnore]
        public BaselineTarget BaselineAfter
        {
            get
            {
                if (HasMultipleTestSets)
                    return null;

                if (BaselineTargets != null && BaselineTargets.Length > 0)
                    return BaselineTargets.FirstOrDefault(b => b.IsBaselineAfter);
                else
                    return null;
            }
        }

        [JsonIgnore]
        public bool IsMultiPointTest
        {
            get
            {
                return PressureTargets != null && TestType != null && PressureTargets.Length > 1 && TestType.RepeatedSinglePointMinimumRepeatCount <= 0;
            }
        }

        [JsonIgnore]
        public bool HasMultipleTestSets
        {
            get
            {
                if (PressureTargets == null || !PressureTargets.Any(p => p.TestSetIndex > 0))
                {
                    if (BaselineTargets != null)
                    {
                        return BaselineTargets.Any(b => b.TestSetIndex > 0);
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        [JsonIgnore]
        public bool IsMappable
        {
            get
            {
                bool isMappable = false;

                if (this.TestLocation != null)
                {
                    // report gps overrides location gps if verified
                    if (GpsVerified && GpsLat != null && GpsLon != null)
                        isMappable = true;
                    else
                        isMappable = this.TestLocation.HasCoordinates;
                }
                else
                {
                    if (GpsVerified && GpsLat != null && GpsLon != null)
                        isMappable = true;
                    else
                        isMappable = false;
                }

                return isMappable;
            }
        }


        [JsonIgnore]
        public bool HasBaseline
        {
            get
            {
                return BaselineTargets != null && BaselineTargets.Length > 0;
            }
        }

        [JsonIgnore]
        public bool HasPostBaseline

        {
            get
            {
                return BaselineTargets != null && BaselineTargets.Length > 1;
            }
        }


        [JsonIgnore]
        public bool HasPressureTarget
        {
            get
            {
                return PressureTargets != null && PressureTargets.Length > 0;
            }
        }


        [JsonIgnore]
        public string LocationElevation_Display
        {
            get
            {
                if (LocationMeasurementsAreValid())
                    return Elevation.ToString() + " ft";
                else
                    return TestLocation != null ? TestLocation.Elevation + " ft" : "Not available";
            }
        }

        [JsonIgnore]
        public string LocationArea_Display
        {
            get
            {
                if (LocationMeasurementsAreValid())
                    return SquareFootage + " sq ft";
                else
                    return TestLocation != null ? TestLocation.SquareFootage + " sq ft" : "Not available";
            }
        }

        [JsonIgnore]
        public string LocationVolume_Display
        {
            get
            {
                if (LocationMeasurementsAreValid())
                    return Volume + " cu ft";
                else
                    return TestLocation != null ? TestLocation.Volume + " cu ft" : "Not available";
            }
        }

        /// <summary>
        /// All three values must be set: volume and area above 0 and elevation not 0. If any one
        /// fails, all three display properties fall back to TestLocation.
        /// </summary>
        public bool LocationMeasurementsAreValid()
        {
            return Volume > 0 && SquareFootage > 0 && Elevation != 0;
        }

        [JsonIgnore]
        public string LocationYearBuilt_Display
        {
            get
            {
                if (TestLocation == null)
                    return "Not available";

                if (TestLocation.YearBuilt == null || TestLocation.YearBuilt == -1)
                    return "Not available";

                return TestLocation.YearBuilt.ToString();
            }
        }

        [JsonIgnore]
        public string EnclosureType_Display
        {
            // Returns an empty string when the test type or its EnclosureType is null.
            get { return TestType != null && TestType.EnclosureType != null ? TestType.EnclosureType : ""; }
        }

        [JsonIgnore]
        public string DistanceToLocation_Display
        {
            get
            {
                var distanceToLocation = DistanceToLocation;
                if (distanceToLocation == -1)
                    return "Not available";
                else
                    return distanceToLocation.ToString("F1") + "m";
            }
        }


        [JsonIgnore]
        public DateTimeOffset TestLocalDate
        {
            get
            {
                DateTimeOffset localDate;
                try
                {
                    localDate = TestDate;
                    localDate = localDate.ToOffset(TimeSpan.FromMinutes(TestDateOffsetMinutes));
                }
                catch
                {
                    localDate = TestDate;
                }
                return localDate;
            }
        }

        [JsonIgnore]
        public string TestTimeZone
        {
            get
            {
                if (TestDateOffsetMinutes > -600 && TestDateOffsetMinutes < -300)
                    return RalraRio.Utils.TimeZoneHelpers.GetUsaTimeZoneAbbreviation(TestDate, TestDateOffsetMinutes);
                else
                    return "UTC" + (TestDateOffsetMinutes / 60);

            }
        }

        [JsonIgnore]
        public double DistanceToLocation
        {
            get
            {
                if (GpsVerified && this.TestLocation != null && !string.IsNullOrEmpty(this.TestLocation.VerifiedAddress) && this.TestLocation.HasCoordinates)
                {
                    double earthRadiusMeters = 6378135; //semi-major axis
                    double earthRadiusMetersMinor = 6356750; //semi-minor axis

                    var sLatitude = this.GpsLat.Value;
                    var sLongitude = this.GpsLon.Value;
                    var fLatitude = this.TestLocation.Lat.Value;
                    var fLongitude = this.TestLocation.Long.Value;

                    // Degree differences are converted to radians. a is the haversine of the
                    // central angle, and Atan2 turns it into the angle in radians.
                    var dLat = (fLatitude - sLatitude) / 180 * Math.PI;
                    var dLon = (fLongitude - sLongitude) / 180 * Math.PI;
                    var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(fLatitude / 180 * Math.PI) * Math.Cos(sLatitude / 180 * Math.PI) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
                    var angle = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));

                    //// converting the angle to meters is nontrivial since we don't have a perfect sphere
                    double a2 = Math.Pow(earthRadiusMeters * earthRadiusMeters * Math.Cos(sLatitude / 180 * Math.PI), 2) + Math.Pow(earthRadiusMetersMinor * earthRadiusMetersMinor * Math.Sin(sLatitude / 180 * Math.PI), 2);
                    // Together with a2, this gives the geocentric radius of the ellipsoid at the
                    // report latitude, sqrt(((A²cosφ)²+(B²sinφ)²)/((A cosφ)²+(B sinφ)²)). At the
                    // equator it equals the semi-major axis.
                    double b = Math.Pow(earthRadiusMeters * Math.Cos(sLatitude / 180 * Math.PI), 2) + Math.Pow(earthRadiusMetersMinor * Math.Sin(sLatitude / 180 * Math.PI), 2);
                    double radiusOfEarth = Math.Sqrt(a2 / b);

                    // Arc length is radius times angle. At the equator, a latitude difference of
                    // 0.001° is 1.745e-5 rad, which gives about 111.3 m.
                    double d = radiusOfEarth * angle;
                    return d;
                }

                return -1;
            }
        }

        [JsonIgnore]
        public bool IsDuctTest
        {
            // A null TestType or a null flag gives false. The same holds for IsBuildingTest and
            // IsExhaustFanTest.
            get
            {
                return TestType?.IsDuctTest ?? false;
            }
        }

        [JsonIgnore]
        public bool IsBuildingTest
        {
            get
            {
                return TestType?.IsBuildingTest ?? false;
            }
        }

        [JsonIgnore]
        public bool IsExhaustFanTest
        {
            get
            {
                return TestType?.IsExhaustFanTest ?? false;
            }
        }


        [JsonIgnore]
        public bool IsTitle24Test
        {
            // Also needs TestType.Name to be non-null, so a type without a name reports false
            // whatever its IsTitle24 value. IsATTMATest and IsISO9972Test follow the same pattern.
            get
            {
                return TestType?.Name != null ? TestType.IsTitle24 : false;
            }
        }

        [JsonIgnore]
        public bool IsATTMATest
        {
            get
            {
                return TestType?.Name != null ? TestType.IsATTMA : false;
            }
        }

        [JsonIgnore]
        public bool IsISO9972Test
        {
            get
            {
                return TestType?.Name != null ? TestType.IsISO9972 : false;
            }
        }

        [JsonIgnore]
        public bool IsResnet380BlowerDoorTest
        {
            get
            {
                return TestType?.IsRESNET380 ?? false ? TestType?.IsBuildingTest ?? false : false;
            }
        }

        [JsonIgnore]
        public bool IsResnet380DuctTest
        {
            get
            {
                return TestType?.IsRESNET380 ?? false ? TestType?.IsDuctTest ?? false : false;
            }
        }

        [JsonIgnore]
        public bool IsResnet380_2019BlowerDoorTest
        {
            get
            {
                return TestType?.IsRESNET380_2019 ?? false ? TestType?.IsBuildingTest ?? false : false;
            }
        }

        /// <summary>
        /// Builds a to-do test around the location returned by
        /// TestLocation.ReturnTestLocationWithValidPostal. Every other member keeps its default,
        /// including a default TestDate.
        /// </summary>
        public static Test ReturnTestWithValidLocation()
        {
            var newTest = new Test()
            {
                TestLocation = TestLocation.ReturnTestLocationWithValidPostal(),
                IsToDoTest = true
            };

            return newTest;
        }
    }
}
