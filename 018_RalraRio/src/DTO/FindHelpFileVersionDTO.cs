/*
 * Asks for help file versions by file language and a starting date and time.
 */
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class FindHelpFileVersionDTO : BaseDTOClass
    {
        [DataMember]
        public string FileLanguage { get; set; }

        [DataMember]
        public DateTime FromDateTime { get; set; }
    }
}
