namespace rCloud.Model
{
    public class TechnicianAuthorityId
    {
        /// <summary>
        /// Display name of the issuing authority.
        /// </summary>
        public string AuthorityName { get; set; }
        /// <summary>
        /// The identifier the technician holds with that authority.
        /// </summary>
        public string IdValue { get; set; }

        /// <summary>
        /// used to find the authority id in the repository in certain cases (for certification ids, it's the certification id.id)
        /// </summary>
        public string AuthorityIdId { get; set; }

        public TechnicianAuthorityId(string authority, string id, string authorityIdId)
        {
            this.AuthorityName = authority;
            this.IdValue = id;
            this.AuthorityIdId = authorityIdId;
        }
    }
}
