using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    /// <summary>
    /// This class is used to update a users account to LOCKED, DISABLED, SUSPENDED, etc
    /// </summary>
    [DataContract]
    public class UserAccountStatusDTO : BaseMobileDTOClass
    {
        /// <summary>
        /// The new status to set on the account; it replaces the current value rather than adding
        /// to it.
        /// </summary>
        [DataMember]
        public EnumUserAccountStatus AccountStatus { get; set; }
    }
}
