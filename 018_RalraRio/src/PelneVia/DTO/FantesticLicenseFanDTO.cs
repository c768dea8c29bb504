/*
 * Describes one fan registered under a license: the license it belongs to through
 * FantesticLicenseInfoId, the owning user and company, its serial number, model, firmware model
 * and user-given name, and RcloudFanId. SelsatoLicenseBaseDTO holds a list of these.
 */
using System.Runtime.Serialization;
using RalraRio.DTO;
using System.ComponentModel.DataAnnotations;

namespace PelneVia.DTO
{
    public class FantesticLicenseFanDTO : BaseDTOClass
    {
        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseFanDTO.Id")]
        public string Id { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseFanDTO.FantesticLicenseInfoId")]
        public string FantesticLicenseInfoId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseFanDTO.SelsatoUserId")]
        public string SelsatoUserId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseFanDTO.SelsatoCompanyId")]
        public string SelsatoCompanyId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseFanDTO.SerialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Required only rejects null, and an int can never be null, so validation accepts this
        /// field when it is left at 0. Only the string properties are really checked for presence.
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseFanDTO.FirmwareModelId")]
        public int FirmwareModelId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseFanDTO.Model")]
        public string Model { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseFanDTO.UserEnteredName")]
        public string UserEnteredName { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseFanDTO.RcloudFanId")]
        public string RcloudFanId { get; set; }
    }
}
