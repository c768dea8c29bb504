using RalraRio.DTO;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using PelneVia.Enums;

namespace PelneVia.DTO
{
    /// <summary>
    /// The core objects that are stored in the database.
    /// </summary>
    public class RtApiKeyRoleDTO : BaseMobileDTOClass
    {
        /// <summary>
        /// The name of the role
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "RtApiKeyRoleDTO.Name")]
        public string Name { get; set; }

        /// <summary>
        /// The level of authorization for this role
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "RtApiKeyRoleDTO.KeyId")]
        public AuthorizationLevel AuthorizationLevel { get; set; }
    }
}
