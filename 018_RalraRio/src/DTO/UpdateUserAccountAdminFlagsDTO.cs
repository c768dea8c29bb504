using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    /// <summary>
    /// This DTO is used to update the administrative flags of a user account
    /// </summary>
    [DataContract]
    public class UpdateUserAccountAdminFlagsDTO : BaseMobileDTOClass
    {
        /// <summary>
        /// All three flags are sent together, so a sender that changes one must also send the
        /// current values of the other two.
        /// </summary>
        [DataMember]
        public bool IsRTAdmin { get; set; }
        [DataMember]
        public bool IsSelsatoEmployee { get; set; }
        [DataMember]
        public bool IsExcaliburUser { get; set; }
    }
}
