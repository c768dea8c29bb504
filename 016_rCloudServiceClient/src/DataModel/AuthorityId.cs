using Microsoft.WindowsAzure.MobileServices;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// A technician's id with one standards authority, synced through the Azure Mobile Apps client.
    /// </summary>
    public class AuthorityId
    {
        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        public string TechnicianId { get; set; }

        public string StandardsAuthorityId { get; set; }

        /// <summary>
        /// The technician's id value issued by the authority.
        /// </summary>
        public string IdValue { get; set; }

        [Deleted]
        public bool Deleted { get; set; }
    }
}
