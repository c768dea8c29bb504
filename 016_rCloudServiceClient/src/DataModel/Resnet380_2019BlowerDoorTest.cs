using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using RalraRio.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// RESNET 380 blower door answers for the checklist numbered 4.x. It is kept as a separate type
    /// from the 3.x layout, with extra sub-items under 4.2.10 and 4.2.11 and item 4.2.18.
    /// </summary>
    public class Resnet380_2019BlowerDoorTest
    {
        /// <summary>
        /// Max value for NumberOfStories
        /// </summary>
        [JsonIgnore]
        public const int NumberOfStoriesMaximum = 200;

        public string Id { get; set; }

        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        /// <summary>
        /// FK
        /// </summary>
        public string TestId { get; set; }

        public string TechnicianId { get; set; }

        /// <summary>
        /// Number 4.2.1
        /// </summary>
        public bool Fenstration421 { get; set; }

        /// <summary>
        /// Number 4.2.2
        /// </summary>
        public bool AttachedGarages422 { get; set; }

        /// <summary>
        /// Number 4.2.3
        /// </summary>
        public EnumVentStatus Crawlspaces423 { get; set; }

        /// <summary>
        /// Number 4.2.4
        /// </summary>
        public EnumDoorStatus AtticDoors424 { get; set; }

        /// <summary>
        /// Number 4.2.5
        /// </summary>
        public EnumDoorStatus BasementDoors425 { get; set; }

        /// <summary>
        /// Number 4.2.6
        /// </summary>
        public bool InteriorDoors426 { get; set; }

        /// <summary>
        /// Number 4.2.7
        /// </summary>
        public bool ChimneyDampers427 { get; set; }

        /// <summary>
        /// Number 4.2.8
        /// </summary>
        public bool GasVents428 { get; set; }

        /// <summary>
        /// Number 4.2.9
        /// </summary>
        public bool Fans429 { get; set; }

        /// <summary>
        /// Number 4.2.10
        /// </summary>
        public bool Dampers4210 { get; set; }

        /// <summary>
        /// Number 4.2.10.1
        /// </summary>
        public bool Dampers42101 { get; set; }

        /// <summary>
        /// Number 4.2.10.2
        /// </summary>
        public bool Dampers42102 { get; set; }

        /// <summary>
        /// Number 4.2.11
        /// </summary>
        public bool NonDamperedOpenings4211 { get; set; }

        /// <summary>
        /// Number 4.2.11.1
        /// </summary>
        public bool NonDamperedOpenings42111 { get; set; }

        /// <summary>
        /// Number 4.2.11.2
        /// </summary>
        public bool NonDamperedOpenings42112 { get; set; }

        /// <summary>
        /// Number 4.2.11.3
        /// </summary>
        public bool NonDamperedOpenings42113 { get; set; }

        /// <summary>
        /// Number 4.2.11.4
        /// </summary>
        public bool NonDamperedOpenings42114 { get; set; }

        /// <summary>
        /// Number 4.2.11.5
        /// </summary>
        public bool NonDamperedOpenings42115 { get; set; }

        /// <summary>
        /// Number 4.2.12
        /// </summary>
        public bool FanLouvers4212 { get; set; }

        /// <summary>
        /// Number 4.2.13
        /// </summary>
        public bool EvaporativeCoolers4213 { get; set; }

        /// <summary>
        /// Number 4.2.14
        /// </summary>
        public bool Vents4214 { get; set; }

        /// <summary>
        /// Number 4.2.15
        /// </summary>
        public bool Registers4215 { get; set; }

        /// <summary>
        /// Number 4.2.16
        /// </summary>
        public bool PlumbingDrains4216 { get; set; }

        /// <summary>
        /// Number 4.2.17
        /// </summary>
        public bool CombustionAppliances4217 { get; set; }

        /// <summary>
        /// Number 4.2.18
        /// </summary>
        public bool RequiredAirBypass4218 { get; set; }

        /// <summary>
        /// Number 4.5.1
        /// </summary>
        public bool LeakageTestPurpose451 { get; set; }

        /// <summary>
        /// The current TestLogic says this is not a Multi-pointTest (used by Address Data Extractor)
        /// </summary>
        public bool IsMultiPointTest { get; set; }

        /// <summary>
        /// This holds the Adjusted CFM @ 50 Pa
        /// </summary>
        public double? AdjustedCFM50 { get; set; }

        /// <summary>
        /// This holds the Adjusted ELA
        /// </summary>
        public double? AdjustedELA { get; set; }

        /// <summary>
        /// This holds the number of stories from the address
        /// </summary>
        [Range(1, NumberOfStoriesMaximum)]
        public int NumberOfStories { get; set; }
    }
}
