/*
 * Serializable contract holding a technician id, a preferred language code and a translation guid
 * string.
 */
using System.Runtime.Serialization;
namespace RalraRio.DTO
{
    [DataContract]
    public class TranslationPreferenceDTO : BaseDTOClass
    {

        [DataMember]
        public string TechnicianId { get; set; }

        [DataMember]
        public string PreferredLanguageCode { get; set; }

        [DataMember]
        public string TranslationGuid { get; set; }


    }
}
