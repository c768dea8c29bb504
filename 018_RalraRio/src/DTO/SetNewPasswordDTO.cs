using System.Linq;
using RalraRio.DTO;
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    /// <summary>
    /// This object is used to set a new password based on the technician's Id.  This technician id is provided 
    /// by the web api 'Forgot password' service and that number is translated into a guid then emailed to the
    /// user.  Once the user has received this email they are prompted for a new password on login.  Coming
    /// from the web app, this number is resolved on login to a technician ID and sent here.
    /// </summary>
    [DataContract]
    public class SetNewPasswordDTO : BaseDTOClass
    {
        /// <summary>
        /// This is the guid from the URL of the verification page.
        /// </summary>
        [DataMember]
        public string UserAccountId { get; set; }

        /// <summary>
        /// This is the new password to be applied in place of the old one for the technician.
        /// </summary>
        [DataMember]
        public string NewPassword { get; set; }
    }
}
