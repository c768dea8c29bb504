/*
 * Section C stores the building pressure data of the test: a meter averaging period, five baseline
 * readings and their range, an accuracy value from EnumBlowerDoorPressureReadingAccuracy, an
 * average, a pre-test reading, the induced pressure and a nominal CFM50.
 */
using RalraRio.Enums;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract(Name = "Section_C")]
    public class BlowerDoorTestSectionCDTO : BaseDTOClass
    {
        public BlowerDoorTestSectionCDTO()
        {

        }

        [DataMember]
        public int C01_MeterTimeAveragePeriod { get; set; }

        /// <summary>
        /// C02 to C06 are five separate baseline readings; this class derives nothing from them, so
        /// C07 and C09 must be set by whoever fills the section.
        /// </summary>
        [DataMember]
        public double C02_BuildingPressureBaselineReading { get; set; }

        [DataMember]
        public double C03_BuildingPressureBaselineReading { get; set; }

        [DataMember]
        public double C04_BuildingPressureBaselineReading { get; set; }

        [DataMember]
        public double C05_BuildingPressureBaselineReading { get; set; }

        [DataMember]
        public double C06_BuildingPressureBaselineReading { get; set; }

        [DataMember]
        public double C07_BuildingPressureReadingBaselineRange { get; set; }

        [DataMember]
        public EnumBlowerDoorPressureReadingAccuracy C08_BuildingPressureReadingAccuracy { get; set; }

        [DataMember]
        public double C09_BuildingPressureReadingAverage { get; set; }

        [DataMember]
        public double C10_BuildingPressureReadingPreTest { get; set; }

        [DataMember]
        public double C11_InducedBuildingPressure { get; set; }

        [DataMember]
        public double C12_IsInducedPressureWithinRange { get; set; }

        [DataMember]
        public double C13_NominalCFM50 { get; set; }
    }
}
