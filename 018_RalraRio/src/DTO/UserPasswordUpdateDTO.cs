using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    /// <summary>
    /// This class is used to update a users password (both normally by menus and by administrator)
    /// </summary>
    [DataContract]
    public class UserPasswordUpdateDTO : BaseDTOClass
    {
        /// <summary>
        /// The account whose password changes; it may differ from the caller when an administrator
        /// resets it.
        /// </summary>
        [DataMember]
        public string UserId { get; set; }

        /// <summary>
        /// Sent as given, so the receiver has to apply any rules on the password.
        /// </summary>
        [DataMember]
        public string NewPassword { get; set; }
    }
}
