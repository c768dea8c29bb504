/*
 * Extends CompanyDTO with one more serialized string, the user account activation token.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class ActivateAccountCompanyDTO : CompanyDTO
    {
        [DataMember]
        public string UserAccountActivationToken { get; set; }
    }
}
