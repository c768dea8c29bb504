/*
 * Section B of the duct test holds the cooling and heating capacities, the conditioned floor area,
 * the test condition, method and airflow method as enums, a leakage factor, a not-applicable
 * message, the allowed and measured leakage and an int pass result.
 */
using RalraRio.Enums;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract(Name = "Section_B")]
    public class DuctTestSectionBDTO : BaseDTOClass
    {
        public DuctTestSectionBDTO()
        {

        }

        [DataMember]
        public double B01_CondenserNominalCoolingCapacity { get; set; }

        [DataMember]
        public double B02_HeatingCapacity { get; set; }

        [DataMember]
        public int B03_HvacSystemConditionedFloorArea { get; set; }

        [DataMember]
        public EnumDuctTestCondition B04_LeakageTestCondition { get; set; }

        [DataMember]
        public EnumDuctTestMethod B05_LeakageTestMethod { get; set; }

        [DataMember]
        public double B06_DuctSystemLeakageFactor { get; set; }
        
        [DataMember]
        public EnumDuctTestAirFlowMethod B07_AirflowMethod { get; set; }

        [DataMember]
        public string B08_NotApplicableMessage { get; set; }

        /// <summary>
        /// Allowed and actual leakage are both stored as given; nothing here compares them or sets
        /// B11 from them.
        /// </summary>
        [DataMember]
        public double B09_DuctLeakageAllowed { get; set; }

        [DataMember]
        public double B10_DuctLeakageTestActual { get; set; }

        [DataMember]
        public int B11_DoesDuctLeakageTestPass { get; set; }
    }
}
