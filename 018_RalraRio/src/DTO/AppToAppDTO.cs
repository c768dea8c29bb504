/*
 * Top-level serializable request that carries one test setup from one application to another. It
 * holds a test type id, a user name, a compliance flag, address fields, building and site figures,
 * test conditions and free-text notes. Below these sit nested parameter objects, one for each test
 * standard; each is a reference that may be null, and nothing in this class links a given
 * TestTypeId to which of them must be filled. The building and condition fields are nullable, so a
 * value that was never set stays distinct from zero or false.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppDTO
    {
        /// <summary>
        /// TestTypeId and IsComplianceRequired are the only non-nullable members, so when they are
        /// left unset they read as 0 and false rather than null.
        /// </summary>
        [DataMember]
        public int TestTypeId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public bool IsComplianceRequired { get; set; }

        [DataMember]
        public string Address1 { get; set; }

        [DataMember]
        public string Address2 { get; set; }

        [DataMember]
        public string SuiteNumber { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string Zip { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public bool? IsNewConstruction { get; set; }

        /// <summary>
        /// This class does not fix the units of these measurements; the UseMetricUnits flag further
        /// down travels alongside them.
        /// </summary>
        [DataMember]
        public double? FloorArea { get; set; }

        [DataMember]
        public double? Volume { get; set; }

        [DataMember]
        public double? EnvelopeArea { get; set; }

        [DataMember]
        public double? Elevation { get; set; }

        [DataMember]
        public int? YearBuilt { get; set; }

        [DataMember]
        public EnumBuildingType? BuildingType { get; set; }

        [DataMember]
        public EnumTestFanLocation? TestFanLocation { get; set; }

        [DataMember]
        public EnumTestPressurizationType? TestPressurizationType { get; set; }

        [DataMember]
        public EnumGaugeLocation? GaugeLocation { get; set; }

        [DataMember]
        public double? IndoorTemp { get; set; }

        [DataMember]
        public double? OutdoorTemp { get; set; }

        [DataMember]
        public double? WindSpeed { get; set; }

        [DataMember]
        public double? BarometricPressure { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public bool? IsGpsRequired { get; set; }

        [DataMember]
        public bool? UseMetricUnits { get; set; }

        /// <summary>
        /// The nested parameter objects below are independent of one another, and a sender may fill
        /// more than one, since the class does not check this.
        /// </summary>
        [DataMember]
        public AppToAppTitle24DuctTestDTO Title24DuctTestParameters { get; set; }

        [DataMember]
        public AppToAppTitle24BlowerDoorTestDTO Title24BlowerDoorTestParameters { get; set; }

        [DataMember]
        public AppToAppResnetDuctTestDTO ResnetDuctTestParameters { get; set; }

        [DataMember]
        public AppToAppResnetBlowerDoorTestDTO ResnetBlowerDoorTestParameters { get; set; }

        [DataMember]
        public AppToAppCustomBlowerDoorTestDTO CustomBlowerDoorTestParameters { get; set; }

        [DataMember]
        public AppToAppResnet380DuctTestDTO Resnet380DuctTestParameters { get; set; }

        [DataMember]
        public AppToAppResnet380BlowerDoorTestDTO Resnet380BlowerDoorTestParameters { get; set; }

        /// <summary>
        /// Unlike the other parameter sets this is an array, with one entry per exhaust fan
        /// location; it may be null or empty.
        /// </summary>
        [DataMember]
        public AppToAppResnet380ExhaustFanTestDTO[] Resnet380ExhaustFanTestLocations { get; set; }

        [DataMember]
        public AppToAppResnet380_2019BlowerDoorTestDTO Resnet380_2019BlowerDoorTestParameters { get; set; }

        [DataMember]
        public AppToAppATTMABlowerDoorTestDTO ATTMABlowerDoorTestParameters { get; set; }

        [DataMember]
        public AppToAppISO9972BlowerDoorTestDTO ISO9972BlowerDoorTestParameters { get; set; }

        [DataMember]
        public AppToAppIECC2015BlowerDoorTestDTO IECC2015BlowerDoorTestParameters { get; set; }

    }
}
