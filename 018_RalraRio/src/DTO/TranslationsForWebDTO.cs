/*
 * Serializable contract carrying a language code, a version string and a key-to-text translation
 * map.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class TranslationsForWebDTO : BaseDTOClass
    {
        [DataMember]
        public string LanguageCode { get; set; }

        [DataMember]
        public string TranslationVersion { get; set; }

        /// <summary>
        /// Stays null unless the sender fills it.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Translations { get; set; }

    }
}
