/*
 * Serializable ATTMA blower-door extras: the test method, uncertainty values for airflow, air
 * permeability, equivalent leakage area and air changes, and two property identifiers.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class rCloudATTMABlowerDoorTestDTO : BaseDTOClass
    {

        [DataMember]
        public EnumATTMATestMethod ATTMATestMethod { get; set; }

        [DataMember]
        public double AirFlowUncertainty { get; set; }

        [DataMember]
        public double AirPermeabilityUncertainty { get; set; }

        [DataMember]
        public double EquivalentLeakageAreaUncertainty { get; set; }

        [DataMember]
        public double AirChangesUncertainty { get; set; }

        /// <summary>
        /// The plot and property ID are free text, and this class checks neither their format nor
        /// their presence.
        /// </summary>
        [DataMember]
        public string LegalPlot { get; set; }

        [DataMember]
        public string UniquePropertyId { get; set; }

        public rCloudATTMABlowerDoorTestDTO()
        {
        }
    }
}
