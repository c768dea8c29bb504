using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using RalraRio.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// RESNET 380 blower door answers per test. Boolean and enum fields are named after the
    /// numbered checklist items they record.
    /// </summary>
    public class Resnet380BlowerDoorTest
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
        /// Number 3.2.1
        /// </summary>
        public bool Fenstration321 { get; set; }

        /// <summary>
        /// Number 3.2.2
        /// </summary>
        public bool AttachedGarages322 { get; set; }

        /// <summary>
        /// Number 3.2.3
        /// </summary>
        public EnumVentStatus Crawlspaces323 { get; set; }

        /// <summary>
        /// Number 3.2.4
        /// </summary>
        public EnumDoorStatus AtticDoors324 { get; set; }

        /// <summary>
        /// Number 3.2.5
        /// </summary>
        public EnumDoorStatus BasementDoors325 { get; set; }

        /// <summary>
        /// Number 3.2.6
        /// </summary>
        public bool InteriorDoors326 { get; set; }

        /// <summary>
        /// Number 3.2.7
        /// </summary>
        public bool ChimneyDampers327 { get; set; }

        /// <summary>
        /// Number 3.2.8
        /// </summary>
        public bool GasVents328 { get; set; }

        /// <summary>
        /// Number 3.2.9
        /// </summary>
        public bool Fans329 { get; set; }

        /// <summary>
        /// Number 3.2.10
        /// </summary>
        public bool Dampers3210 { get; set; }

        /// <summary>
        /// Number 3.2.11
        /// </summary>
        public bool NonDamperedOpenings3211 { get; set; }

        /// <summary>
        /// Number 3.2.12
        /// </summary>
        public bool FanLouvers3212 { get; set; }

        /// <summary>
        /// Number 3.2.13
        /// </summary>
        public bool EvaporativeCoolers3213 { get; set; }

        /// <summary>
        /// Number 3.2.14
        /// </summary>
        public bool Vents3214 { get; set; }

        /// <summary>
        /// Number 3.2.15
        /// </summary>
        public bool Registers3215 { get; set; }

        /// <summary>
        ///Number 3.5.1
        /// </summary>
        public bool LeakageTestPurpose351 { get; set; }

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

        /// <summary>
        /// RESNET 380-2016 Number 3.2.16
        /// </summary>
        public bool PlumbingDrains3216 { get; set; }

        /// <summary>
        /// RESNET 380-2016 Number 3.2.17
        /// </summary>
        public bool CombustionAppliances3217 { get; set; }
    }
}
