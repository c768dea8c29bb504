using RalraRio.Enums;
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    //Doesn't Inherit base dto because we are sending day from log on service
    [DataContract]
    public class SearchAddressDTO
    {
        /// <summary>
        /// Sent together with CompanyId; AddressType picks which owner's address is meant.
        /// </summary>
        [DataMember]
        public String UserAccountId { get; set; }

        [DataMember]
        public String CompanyId { get; set; }

        /// <summary>
        /// EnumAddressType can be Company or Technician.
        /// </summary>
        [DataMember]
        public EnumAddressType AddressType { get; set; }
    }
}
