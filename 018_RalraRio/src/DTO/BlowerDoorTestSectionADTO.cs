/*
 * Section A of the blower door test: procedure, target infiltration rate, indoor and outdoor
 * temperatures, blower door location, elevation, conditioned volume and test date.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract(Name = "Section_A")]
    public class BlowerDoorTestSectionADTO : BaseDTOClass
    {
        public BlowerDoorTestSectionADTO()
        {

        }

        [DataMember]
        public string A01_AirLeakageTestProcedure { get; set; }

        [DataMember]
        public double A02_TargetAirInfiltrationRate { get; set; }

        [DataMember]
        public int A03_TestTemperatureIndoor { get; set; }

        [DataMember]
        public int A04_TestTemperatureOutdoor { get; set; }

        [DataMember]
        public string A05_BlowerDoorLocation { get; set; }

        [DataMember]
        public int A06_Elevation { get; set; }

        [DataMember]
        public double A07_TotalConditionedVolume { get; set; }

        /// <summary>
        /// The date is kept as a string, so its format is whatever the producer writes; nothing
        /// here parses or checks it.
        /// </summary>
        [DataMember]
        public string A08_TestDate { get; set; }
    }
}
