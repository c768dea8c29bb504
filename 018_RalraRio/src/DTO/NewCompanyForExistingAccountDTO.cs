/*
 * Request to create a company for an existing user account, carrying the full company data and
 * whether tests move to it.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class NewCompanyForExistingAccountDTO : BaseDTOClass
    {
        public NewCompanyForExistingAccountDTO()
        {
        }

        [DataMember] public string UserAccountId { get; set; }
        [DataMember] public CompanyDTO Company { get; set; }
        [DataMember] public bool MoveTestsToNewCompany { get; set; }
    }
}
