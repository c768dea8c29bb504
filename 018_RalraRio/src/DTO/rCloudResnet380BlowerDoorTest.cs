/*
 * Serializable checklist and results for a RESNET 380 blower-door test. It holds yes/no flags
 * whose names end in a number, door and vent status enums, a multi-point flag, optional adjusted
 * results and the number of stories.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class rCloudResnet380BlowerDoorTest : BaseDTOClass
    {
        [DataMember]
        public bool Fenstration321 { get; set; }

        [DataMember]
        public bool AttachedGarages322 { get; set; }

        /// <summary>
        /// Crawlspaces use a vent-status enum, while attic and basement doors use a door-status
        /// enum; both come from RalraRio.Enums.
        /// </summary>
        [DataMember]
        public EnumVentStatus Crawlspaces323 { get; set; }

        [DataMember]
        public EnumDoorStatus AtticDoors324 { get; set; }

        [DataMember]
        public EnumDoorStatus BasementDoors325 { get; set; }

        [DataMember]
        public bool InteriorDoors326 { get; set; }

        [DataMember]
        public bool ChimneyDampers327 { get; set; }

        [DataMember]
        public bool GasVents328 { get; set; }

        [DataMember]
        public bool Fans329 { get; set; }

        [DataMember]
        public bool Dampers3210 { get; set; }

        [DataMember]
        public bool NonDamperedOpenings3211 { get; set; }

        [DataMember]
        public bool FanLouvers3212 { get; set; }

        [DataMember]
        public bool EvaporativeCoolers3213 { get; set; }

        [DataMember]
        public bool Vents3214 { get; set; }

        [DataMember]
        public bool Registers3215 { get; set; }

        [DataMember]
        public bool LeakageTestPurpose351 { get; set; }

        [DataMember]
        public bool IsMultiPointTest { get; set; }

        /// <summary>
        /// The adjusted CFM50 and ELA are nullable, so null means no adjusted value rather than
        /// zero.
        /// </summary>
        [DataMember]
        public double? AdjustedCFM50 { get; set; }

        [DataMember]
        public double? AdjustedELA { get; set; }

        /// <summary>
        /// A plain int with no range check here.
        /// </summary>
        [DataMember]
        public int NumberOfStories { get; set; }

        [DataMember]
        public bool PlumbingDrains3216 { get; set; }

        [DataMember]
        public bool CombustionAppliances3217 { get; set; }
    }
}
