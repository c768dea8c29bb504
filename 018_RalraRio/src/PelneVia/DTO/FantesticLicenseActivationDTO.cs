using System.Runtime.Serialization;
using RalraRio.DTO;
using System.ComponentModel.DataAnnotations;

namespace PelneVia.DTO
{
    /// <summary>
    /// This DTO is used to track installs of FP licenses per computer button
    /// </summary>
    public class FantesticLicenseActivationDTO : BaseDTOClass
    {
        /// <summary>
        /// Together with UniqueComputerId this records one install of a license on one computer.
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseActivationDTO.FantesticLicenseId")]
        public string FantesticLicenseId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseActivationDTO.UniqueComputerId")]
        public string UniqueComputerId { get; set; }

        /// <summary>
        /// Stored as the readable name; UniqueComputerId is what tells computers apart.
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseActivationDTO.ComputerName")]
        public string ComputerName { get; set; }
    }
}
