/*
 * Records, for one license on one computer, when the license was last refreshed, when its expiry
 * was first seen, and how many runs, generates, calculates and saves have been used since then.
 * The same refresh dates and counters also appear on SelsatoLicenseBaseDTO; here the license and
 * computer ids tie them to one machine.
 */
using System;
using System.Runtime.Serialization;
using RalraRio.DTO;
using System.ComponentModel.DataAnnotations;

namespace PelneVia.DTO
{
    /// <summary>
    /// Tracks the refreshes of FP licenses for users by computer button
    /// </summary>
    public class FantesticLicenseStatusDTO : BaseDTOClass
    {
        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseStatusDTO.FantesticLicenseId")]
        public string FantesticLicenseId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseStatusDTO.UniqueComputerId")]
        public string UniqueComputerId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseStatusDTO.ComputerName")]
        public string ComputerName { get; set; }

        /// <summary>
        /// Required never fails on a DateTime or an int, since neither can be null. An unset date
        /// arrives as DateTime.MinValue and an unset counter as 0 without any validation error.
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseStatusDTO.DateOfLastLicenseRefresh")]
        public DateTime DateOfLastLicenseRefresh { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseStatusDTO.DateExpiryDiscovered")]
        public DateTime DateExpiryDiscovered { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseStatusDTO.AfterExpiryRunsUsed")]
        public int AfterExpiryRunsUsed { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseStatusDTO.AfterExpiryGeneratesUsed")]
        public int AfterExpiryGeneratesUsed { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseStatusDTO.AfterExpiryCalculatesUsed")]
        public int AfterExpiryCalculatesUsed { get; set; }

        [DataMember]
        [Required(ErrorMessage = "FantesticLicenseStatusDTO.AfterExpirySavesUsed")]
        public int AfterExpirySavesUsed { get; set; }
    }
}
