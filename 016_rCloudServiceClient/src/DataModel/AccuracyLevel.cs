using Microsoft.WindowsAzure.MobileServices;
using System.Collections.Generic;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Accuracy level reference record synced through the Azure Mobile Apps client.
    /// </summary>
    public class AccuracyLevel
    {
        /// <summary>
        /// The accuracy levels a test can carry, by the ids the automated tests assign
        /// (1 standard, 2 reduced, 3 invalid).
        /// </summary>
        public static List<AccuracyLevel> AccuracyLevels = new List<AccuracyLevel>
        {
            new AccuracyLevel { Id = "1", Name = "Standard" },
            new AccuracyLevel { Id = "2", Name = "Reduced" },
            new AccuracyLevel { Id = "3", Name = "Invalid" }
        };

        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }
    }
}
