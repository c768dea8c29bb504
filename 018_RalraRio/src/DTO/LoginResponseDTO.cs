/*
 * Serializable reply to a login request, holding two account-standing flags, the user's first and
 * last name, a result string and a user ID.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class LoginResponseDTO : BaseDTOClass
    {
        [DataMember]
        public bool IsRcloudAccount { get; set; }
        [DataMember]
        public bool IsRcloudAccountInGoodStanding { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        /// <summary>
        /// The result is plain text rather than an enum, so callers have to compare it as a string.
        /// </summary>
        [DataMember]
        public string LoginResult { get; set; }
        [DataMember]
        public string UserId { get; set; }

        public LoginResponseDTO()
        {

        }
    }
}
