/*
 * Adds eight per-protocol permission flags to the shared license fields from
 * SelsatoLicenseBaseDTO. The catch-all AllowAllProtocols flag sits in the base class beside them.
 */
using RalraRio.Enums;
using System.Runtime.Serialization;

namespace PelneVia.DTO
{
    [DataContract]
    public class FantesticLicenseDTO : SelsatoLicenseBaseDTO
    {
        [DataMember]
        public bool AllowEN12237 { get; set; }

        [DataMember]
        public bool AllowRESDUCT { get; set; }

        [DataMember]
        public bool AllowSMACNA { get; set; }

        [DataMember]
        public bool AllowATTMA { get; set; }

        [DataMember]
        public bool AllowASTM { get; set; }

        [DataMember]
        public bool AllowCGSB { get; set; }

        [DataMember]
        public bool AllowEN13829 { get; set; }

        [DataMember]
        public bool AllowUSACE { get; set; }
    }
}
