/*
 * Keeps two enum values for section A of the duct test: the low-rise building type and the leakage
 * compliance category, numbered A03 and A06.
 */
using RalraRio.Enums;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    // Section A of Duct Test
    [DataContract(Name = "Section_A")]
    public class DuctTestSectionADTO : BaseDTOClass
    {
        public DuctTestSectionADTO()
        {

        }

        [DataMember]
        public EnumDuctTestBuildingType A03_ResidentialLowriseBuildingType { get; set; }
        
        [DataMember]
        public EnumDuctTestComplianceCategory A06_DuctSystemLeakageComplianceCategory { get; set; }
    }
}
