using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    /// <summary>
    /// Request to remove a user account from a company, keyed by company id and email address.
    /// </summary>
    [DataContract]
    public class RemoveFromCompanyRequestDTO : BaseDTOClass
    {
        //Just an essential (unauthenticated) request and no token, so just need company and email address
        [DataMember]
        public string CompanyId { get; set; }

        /// <summary>
        /// Identifies the user by email; no account id is sent.
        /// </summary>
        [DataMember]
        public string UserAccountEmailAddress { get; set; }

        //For server side emails
        [DataMember]
        public string LanguageCodeForRemovedUser { get; set; }
    }
}
