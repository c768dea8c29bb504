/*
 * Section F holds one int result for whether the building air leakage test complies.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract(Name = "Section_F")]
    public class BlowerDoorTestSectionFDTO : BaseDTOClass
    {
        public BlowerDoorTestSectionFDTO()
        {

        }

        [DataMember]
        public int F01_DoesBuildingAirLeakageTestComply { get; set; }
    }
}
