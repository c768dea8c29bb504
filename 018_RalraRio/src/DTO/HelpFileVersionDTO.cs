/*
 * One help file version: its language, file name, Azure sub-folder and publish time, with a Guid
 * Id; PublishedDateTime is null when no time is set.
 */
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class HelpFileVersionDTO : BaseEntityDTOClass
    {
        [DataMember]
        public string FileLanguage { get; set; }

        [DataMember]
        public DateTime? PublishedDateTime { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string AzureSubFolder { get; set; }
    }
}
