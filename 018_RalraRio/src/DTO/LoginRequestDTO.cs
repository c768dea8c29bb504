/*
 * Carries the email address and password sent to log in.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class LoginRequestDTO : BaseDTOClass
    {
        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public string Password { get; set; }
    }
}
