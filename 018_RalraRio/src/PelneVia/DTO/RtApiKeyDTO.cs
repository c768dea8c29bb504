using System;
using RalraRio.DTO;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace PelneVia.DTO
{
    /// <summary>
    /// The core objects that are stored in the database.
    /// </summary>
    public class RtApiKeyDTO : BaseMobileDTOClass
    {
        /// <summary>
        /// Who owns this key.  Information only for administrators.
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "RtApiKeyDTO.Owner")]
        public string Owner { get; set; }
        /// <summary>
        /// The actual key itself, this is what is passed back and forth to grant users access to the webapi
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "RtApiKeyDTO.Key")]
        public string Key { get; set; }

        /// <summary>
        /// The roles that are assigned to this key.  Set when the RtApiKeyDTO is created.       
        /// Using this string instead of a list as the webapi makes it cumbersome to pass over http
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "RtApiKeyDTO.Roles")]
        public string Roles { get; set; }

        /// <summary>
        /// set to the date the key was created (UTC)
        /// </summary>
        [DataMember]
        public DateTime CreatedUTC { get; set; }

    }
}
