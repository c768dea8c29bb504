/*
 * Sets a technician's language preference from a technician id and a language code.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class ChangeLanguagePerferenceDTO : BaseDTOClass
    {
        [DataMember]
        public string TechnicianId { get; set; }

        [DataMember]
        public string LanguageCode { get; set; }
    }
}
