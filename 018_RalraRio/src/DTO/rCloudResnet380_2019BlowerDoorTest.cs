/*
 * Serializable RESNET 380 blower-door checklist whose members match rCloudResnet380BlowerDoorTest
 * apart from different number suffixes and one extra flag. Data-member names come from the
 * property names, so the two contracts do not map onto each other by name.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class rCloudResnet380_2019BlowerDoorTest : BaseDTOClass
    {
        [DataMember]
        public bool Fenstration421 { get; set; }

        [DataMember]
        public bool AttachedGarages422 { get; set; }

        [DataMember]
        public EnumVentStatus Crawlspaces423 { get; set; }

        [DataMember]
        public EnumDoorStatus AtticDoors424 { get; set; }

        [DataMember]
        public EnumDoorStatus BasementDoors425 { get; set; }

        [DataMember]
        public bool InteriorDoors426 { get; set; }

        [DataMember]
        public bool ChimneyDampers427 { get; set; }

        [DataMember]
        public bool GasVents428 { get; set; }

        [DataMember]
        public bool Fans429 { get; set; }

        [DataMember]
        public bool Dampers4210 { get; set; }

        [DataMember]
        public bool NonDamperedOpenings4211 { get; set; }

        [DataMember]
        public bool FanLouvers4212 { get; set; }

        [DataMember]
        public bool EvaporativeCoolers4213 { get; set; }

        [DataMember]
        public bool Vents4214 { get; set; }

        [DataMember]
        public bool Registers4215 { get; set; }

        [DataMember]
        public bool PlumbingDrains4216 { get; set; }

        [DataMember]
        public bool CombustionAppliances4217 { get; set; }

        /// <summary>
        /// The only flag here with no counterpart in rCloudResnet380BlowerDoorTest.
        /// </summary>
        [DataMember]
        public bool RequiredAirBypass4218 { get; set; }

        [DataMember]
        public bool LeakageTestPurpose451 { get; set; }

        [DataMember]
        public bool IsMultiPointTest { get; set; }

        /// <summary>
        /// The adjusted CFM50 and ELA are nullable, so null means no adjusted value is present.
        /// </summary>
        [DataMember]
        public double? AdjustedCFM50 { get; set; }

        [DataMember]
        public double? AdjustedELA { get; set; }

        [DataMember]
        public int NumberOfStories { get; set; }
    }
}
