using Microsoft.WindowsAzure.MobileServices;
using System;


namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Lookup record naming a standards body.
    /// </summary>
    public class StandardsAuthority
    {
        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }
    }
}
