using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    /// <summary>
    /// This DTO is used for passing back and forth user account connections between companies
    /// </summary>
    [DataContract]
    public class UserAccountCompanyDTO : BaseDTOClass
    {
        [DataMember]
        public string UserAccountId { get; set; }
        /// <summary>
        /// Together with UserAccountId this forms one user to company link.
        /// </summary>
        [DataMember]
        public string CompanyId { get; set; }       // The company associated with this user
        /// <summary>
        /// Applies to the pair of companies in this link, not to a single user.
        /// </summary>
        [DataMember]
        public bool CanViewTests { get; set; }      // Indicate if we can view tests of users of these two companies         
    }
}
