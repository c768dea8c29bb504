/*
 * Holds a snapshot of a license record once it has been archived, with its company and user ids,
 * expiry, fan limit, protocol permission flags, plan type, activating computer and the archive
 * time. Every property is a DataMember and none has a Required attribute, so nothing here is
 * validated on input.
 */
using System;
using System.Runtime.Serialization;
using RalraRio.DTO;
using RalraRio.Enums;

namespace PelneVia.DTO
{
    [DataContract]
    public class ArchivedFantesticLicenseDTO : BaseDTOClass
    {
        /// <summary>
        /// This is named OriginalId rather than Id, and the expiry below is ExpirationDate rather
        /// than the ExpirationDateUTC of SelsatoLicenseBaseDTO. A mapping between the two types by
        /// property name will not pair these fields.
        /// </summary>
        [DataMember]
        public string OriginalId { get; set; }

        [DataMember]
        public string SelsatoCompanyId { get; set; }

        [DataMember]
        public string SelsatoUserId { get; set; }

        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public DateTime ExpirationDate { get; set; }

        [DataMember]
        public int MaxNumberOfFans { get; set; }

        [DataMember]
        public bool AllowAllProtocols { get; set; }

        [DataMember]
        public bool AllowEN12237 { get; set; }

        [DataMember]
        public bool AllowRESDUCT { get; set; }

        [DataMember]
        public bool AllowSMACNA { get; set; }

        [DataMember]
        public bool AllowATTMA { get; set; }

        [DataMember]
        public bool AllowASTM { get; set; }

        [DataMember]
        public bool AllowCGSB { get; set; }

        [DataMember]
        public bool AllowEN13829 { get; set; }

        [DataMember]
        public bool AllowUSACE { get; set; }

        [DataMember]
        public EnumSubscriptionPlanType PlanType { get; set; }

        [DataMember]
        public string ActivatedComputerName { get; set; }

        /// <summary>
        /// When the license was archived
        /// </summary>
        [DataMember]
        public DateTime ArchivedOn { get; set; }

        /// <summary>
        /// Unique ID of the computer that activated the license
        /// </summary>
        [DataMember]
        public string ActivatedComputerId { get; set; }
    }
}
