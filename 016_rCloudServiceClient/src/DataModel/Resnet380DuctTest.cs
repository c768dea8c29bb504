using Microsoft.WindowsAzure.MobileServices;
using RalraRio.Enums;
using System;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// RESNET 380 duct test answers per test, named after numbered checklist items.
    /// </summary>
    public class Resnet380DuctTest
    {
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
        /// Number 4.2.2
        /// </summary>
        public bool AirHandler422 { get; set; }

        /// <summary>
        /// Number 4.3.4
        /// A string of the depressurized locations. i.e. A1, C2, K7
        /// </summary>
        public string ProbeLocations434 { get; set; }

        /// <summary>
        /// Number 4.3.4 A single alphabet letter representation of the 
        /// tester's depressurized location
        /// </summary>
        public string TesterLocation434 { get; set; }

        /// <summary>
        /// Number 4.4.1.1
        /// </summary>
        public bool Vents4411 { get; set; }

        /// <summary>
        /// Number 4.5.3
        /// </summary>
        public bool Auditing453 { get; set; }
    }
}
