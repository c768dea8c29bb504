/*
 * Describes one gauge registered under a license, with the same license-link, owner, model, serial
 * and user-name fields as the fan record but no firmware model. SelsatoLicenseBaseDTO carries a
 * list of these.
 */
using System.Runtime.Serialization;
using RalraRio.DTO;
using System.ComponentModel.DataAnnotations;

namespace PelneVia.DTO
{
    public class FantesticLicenseGaugeDTO : BaseDTOClass
    {
        /// <summary>
        /// Each Required string here fails validation when it is null, empty or whitespace. The
        /// ErrorMessage text is what the validator reports, so it is the key a caller sees for the
        /// failing field.
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseGaugeDTO.Id")]
        public string Id { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseGaugeDTO.SelsatoUserId")]
        public string FantesticLicenseInfoId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseGaugeDTO.SelsatoUserId")]
        public string SelsatoUserId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseGaugeDTO.SelsatoCompanyId")]
        public string SelsatoCompanyId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseGaugeDTO.Model")]
        public string Model { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseGaugeDTO.SerialNumber")]
        public string SerialNumber { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseGaugeDTO.UserEnteredName")]
        public string UserEnteredName { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseGaugeDTO.RcloudGaugeId")]
        public string RcloudGaugeId { get; set; }

    }
}
