/*
 * Asks for user account counts across the listed companies, optionally only for accounts with
 * RCloud enabled; the list is null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class CompanyUserAccountCountDTO : BaseDTOClass
    {
        [DataMember]
        public bool RCloudEnabledAccountsOnly { get; set; }

        [DataMember]
        public List<CompanyLiteStatsDTO> CompaniesToCount { get; set; }
    }
}
