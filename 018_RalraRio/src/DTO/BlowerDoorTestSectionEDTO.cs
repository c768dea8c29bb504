/*
 * Section E holds a test accuracy factor and the adjusted CFM50, both stored as given.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract(Name = "Section_E")]
    public class BlowerDoorTestSectionEDTO : BaseDTOClass
    {
        public BlowerDoorTestSectionEDTO()
        {

        }

        [DataMember]
        public double E01_TestAccuracyFactor { get; set; }

        [DataMember]
        public double E02_CFM50Adjusted { get; set; }
    }
}
