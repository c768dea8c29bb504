/*
 * One person to invite: email address, language code and whether to add them only as a test
 * viewer.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class InviteeDTO : BaseDTOClass
    {
        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public bool AddAsTestViewerOnly { get; set; }

        [DataMember]
        public string LanguageCode { get; set; }
    }
}
