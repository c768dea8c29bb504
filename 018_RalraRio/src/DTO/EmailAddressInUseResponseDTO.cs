/*
 * Answers whether an email address is in use, with the owning account and company ids and whether
 * that account is activated; InUse is a string, not a bool.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class EmailAddressInUseResponseDTO : BaseDTOClass
    {
        [DataMember]
        public string InUse { get; set; }

        [DataMember]
        public string AccountId { get; set; }

        [DataMember]
        public string CompanyId { get; set; }

        [DataMember]
        public bool IsAccountActived { get; set; }
    }
}
