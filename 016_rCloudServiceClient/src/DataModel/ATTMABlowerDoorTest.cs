using Microsoft.WindowsAzure.MobileServices;
using RalraRio.Enums;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// ATTMA (UK) blower door results of a test, synced through the Azure Mobile Apps client.
    /// </summary>
    public class ATTMABlowerDoorTest
    {
        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        public string TechnicianId { get; set; }

        /// <summary>
        /// FK
        /// </summary>
        public string TestId { get; set; }

        public EnumATTMATestMethod ATTMATestMethod { get; set; }
        public EnumBuildingUse BuildingUse { get; set; }
        public double AirPermeabilityTarget { get; set; }
        public double AirFlowUncertainty { get; set; }
        public double AirPermeabilityUncertainty { get; set; }
        public double EquivalentLeakageAreaUncertainty { get; set; }
        public double AirChangesUncertainty { get; set; }
        public string LegalPlot { get; set; }
        public string UniquePropertyId { get; set; }
    }
}
