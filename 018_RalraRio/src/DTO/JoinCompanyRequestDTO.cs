/*
 * Invites people to a company; each invitee has its own language code apart from
 * CompanyUserLangaugeCode, and Invitees is null until set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class JoinCompanyRequestDTO : BaseDTOClass
    {
        [DataMember]
        public String CompanyId { get; set; }

        [DataMember]
        public IEnumerable<InviteeDTO> Invitees { get; set; }

        [DataMember]
        public String CompanyUserLangaugeCode { get; set; }
    }
}
