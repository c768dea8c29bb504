/*
 * Title24 duct test parameters nested in AppToAppDTO. Enums give the compliance category, building
 * type, code standard, test conditions, test method and airflow method, and numbers give the
 * condenser, heating capacity, tested floor area and measured airflow. Every member is nullable,
 * so a sender can leave out any of them.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppTitle24DuctTestDTO
    {
        [DataMember]
        public EnumDuctTestComplianceCategory? ComplianceCategory { get; set; }

        [DataMember]
        public EnumDuctTestBuildingType? BuildingType { get; set; }

        [DataMember]
        public EnumDuctTestCodeStandard? CodeStandard { get; set; }

        [DataMember]
        public double? Condenser { get; set; }

        [DataMember]
        public double? HeatingCapacity { get; set; }

        [DataMember]
        public double? TestedFloorArea { get; set; }

        [DataMember]
        public EnumDuctTestCondition? TestConditions { get; set; }
        [DataMember]
        public EnumDuctTestMethod? TestMethod { get; set; }

        [DataMember]
        public EnumDuctTestAirFlowMethod? AirflowMethod { get; set; }

        [DataMember]
        public double? MeasuredAirflow { get; set; }
    }
}
