/*
 * Request to set a new password, where the password token identifies the target in place of a user
 * ID.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class PasswordUpdateDTO : BaseDTOClass
    {
        [DataMember]
        public string PasswordToken { get; set; }
        [DataMember]
        public string NewPassword { get; set; }
    }
}
