/*
 * Holds the fields that FantesticLicenseDTO and FantesticIntegrityLicenseDTO share before adding
 * their own protocol flags. These are the license, company and user ids, company details, UTC
 * expiry, refresh and expiry-discovery dates, plan type and fan limit. It also holds the
 * activating computer, the fans and gauges attached to the license, and the after-expiry usage
 * counters. Every ErrorMessage here uses the SelsatoIntegrityLicenseBaseDTO prefix, so code
 * matching on those messages must use that prefix rather than this class name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using RalraRio.DTO;
using RalraRio.Enums;

namespace PelneVia.DTO
{
    public class SelsatoLicenseBaseDTO : BaseDTOClass
    {
        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.Id")]
        public string Id { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.SelsatoCompanyId")]
        public string SelsatoCompanyId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.SelsatoUserId")]
        public string SelsatoUserId { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.CompanyName")]
        public string CompanyName { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.CompanyAddress")]
        public string CompanyAddress { get; set; }

        /// <summary>
        /// The UTC suffix is only a name, because DateTime does not enforce its Kind. Whatever
        /// fills this property decides whether Kind is Utc.
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.ExpirationDateUTC")]
        public DateTime ExpirationDateUTC { get; set; }

        /// <summary>
        /// Neither this date nor DateExpiryDiscovered is Required. If never set, they hold
        /// DateTime.MinValue, which compares earlier than any real date.
        /// </summary>
        [DataMember]
        public DateTime DateOfLastLicenseRefresh { get; set; }

        [DataMember]
        public DateTime DateExpiryDiscovered { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.AllowAllProtocols")]
        public bool AllowAllProtocols { get; set; }

        /// <summary>
        /// Required has no effect on the int, bool and enum fields here, since none of them can be
        /// null. A missing value stays 0, false or the enum's zero value.
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.MaxNumberOfFans")]
        public int MaxNumberOfFans { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.PlanType")]
        public EnumSubscriptionPlanType PlanType { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.ActivatedComputerName")]
        public string ActivatedComputerName { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.IsActive")]
        public bool IsActive { get; set; }

        /// <summary>
        /// Unique ID of the computer that activated the license
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.ActivatedComputerId")]
        public string ActivatedComputerId { get; set; }

        /// <summary>
        /// Neither list is initialized or Required, so either one can be null as well as empty.
        /// Check for null before iterating.
        /// </summary>
        [DataMember]
        public IList<FantesticLicenseFanDTO> FantesticLicenseFanDTOs { get; set; }

        [DataMember]
        public IList<FantesticLicenseGaugeDTO> FantesticLicenseGaugeDTOs { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.AfterExpiryRunsUsed")]
        public int AfterExpiryRunsUsed { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.AfterExpiryGeneratesUsed")]
        public int AfterExpiryGeneratesUsed { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.AfterExpiryCalculatesUsed")]
        public int AfterExpiryCalculatesUsed { get; set; }

        [DataMember]
        [Required(ErrorMessage = "SelsatoIntegrityLicenseBaseDTO.AfterExpirySavesUsed")]
        public int AfterExpirySavesUsed { get; set; }
    }
}
