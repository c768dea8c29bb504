/*
 * Section D holds the altitude and temperature correction factors and the CFM50 corrected for
 * both; the corrected value is stored, not computed here.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract(Name = "Section_D")]
    public class BlowerDoorTestSectionDDTO : BaseDTOClass
    {
        public BlowerDoorTestSectionDDTO()
        {

        }

        [DataMember]
        public double D01_AltitudeCorrectionFactor { get; set; }

        [DataMember]
        public double D02_TemperatureCorrectionFactor { get; set; }

        [DataMember]
        public double D03_CFM50TempAltCorrected { get; set; }
    }
}
