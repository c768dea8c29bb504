/*
 * Serializable message made of a translation key and an array of string parameters.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class APIMessageDTO : BaseDTOClass
    {        
        [DataMember]
        public string TranslationKey { get; set; }

        [DataMember]
        public string[] Parameters { get; set; }

        
        
    }
}
