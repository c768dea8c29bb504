using System;
using Microsoft.WindowsAzure.MobileServices;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Title 24 duct test details tied to a test by TestId and a technician by TechnicianId.
    /// </summary>
    public class Title24DuctTest
    {
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// TestId links these details to the parent test.
        /// </summary>
        public string TestId { get; set; }
        public string TechnicianId { get; set; }
        /// <summary>
        /// Cooling capacity of the system in Btu per hour.
        /// </summary>
        public double CoolingCapacity { get; set; }
        /// <summary>
        /// Heating capacity of the system in Btu per hour.
        /// </summary>
        public double HeatingCapacity { get; set; }
        /// <summary>
        /// Conditioned floor area in square feet.
        /// </summary>
        public int ConditionedFloorArea { get; set; }
        /// <summary>
        /// CFM at 25Pa - measured all conditions
        /// </summary>
        public string MeasuredAirflow { get; set; }

        /// <summary>
        /// CFM per 100sq ft
        /// </summary>
        public double LeakageFactor { get; set; }

        /// <summary>
        /// CFM allowed before failure
        /// </summary>
        public double LeakageAllowed { get; set; }
        /// <summary>
        /// The enum values come from a shared DTO library, so they must stay in step with the
        /// service.
        /// </summary>
        public RalraRio.Enums.EnumDuctTestCondition TestCondition { get; set; }
        public RalraRio.Enums.EnumDuctTestMethod TestMethod { get; set; }
        public RalraRio.Enums.EnumDuctTestAirFlowMethod AirflowMethod { get; set; }
        public RalraRio.Enums.EnumDuctTestComplianceCategory ComplianceCategory { get; set; }
        public RalraRio.Enums.EnumDuctTestBuildingType BuildingType { get; set; }
    }
}
