using Microsoft.WindowsAzure.MobileServices;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Building type reference record synced through the Azure Mobile Apps client.
    /// </summary>
    public class BuildingType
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
