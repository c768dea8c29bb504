/*
 * Describes one app release as two four-part version numbers, one for the client and one for its
 * data, plus an optional publish time, update text and a source id. The Guid Id comes from
 * BaseEntityDTOClass.
 */
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppVersionDTO : BaseEntityDTOClass
    {
        [DataMember]
        public int ClientMajorVersion { get; set; }
        [DataMember]
        public int ClientMinorVersion { get; set; }
        [DataMember]
        public int ClientRevisionVersion { get; set; }
        [DataMember]
        public int ClientBuildNumber { get; set; }
        [DataMember]
        public int DataMajorVersion { get; set; }
        [DataMember]
        public int DataMinorVersion { get; set; }
        [DataMember]
        public int DataRevisionVersion { get; set; }
        [DataMember]
        public int DataBuildNumber { get; set; }
        [DataMember]
        public DateTime? PublishedDateTime { get; set; }
        [DataMember]
        public string UpdateText { get; set; }
        [DataMember]
        public string AppSourceId { get; set; }

        public override string ToString()
        {
            return $"{ClientMajorVersion}.{ClientMinorVersion}.{ClientRevisionVersion}.{ClientBuildNumber}";
        }
    }
}
