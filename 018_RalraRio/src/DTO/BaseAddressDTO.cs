using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    /// <summary>
    /// The postal address a location or a test carries.
    /// </summary>
    [DataContract]
    public class BaseAddressDTO : BaseMobileDTOClass
    {
        [DataMember]
        public string Address1 { get; set; }

        [DataMember]
        public string Address2 { get; set; }

        [DataMember]
        public string SuiteNumber { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string Zip { get; set; }

        [DataMember]
        public string Country { get; set; }
    }
}
