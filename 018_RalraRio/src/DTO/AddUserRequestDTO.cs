/*
 * Serializable request that pairs an email address string with a token string.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class AddUserRequestDTO : BaseDTOClass
    {

        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public string Token { get; set; }

    }
}
