using System;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// A client app version as the service stores it (same fields as the service's AppVersionDTO).
    /// </summary>
    public class AppVersion
    {
        public string Id { get; set; }
        public string AppSourceId { get; set; }
        public int ClientMajorVersion { get; set; }
        public int ClientMinorVersion { get; set; }
        public int ClientRevisionVersion { get; set; }
        public int ClientBuildNumber { get; set; }
        public int DataMajorVersion { get; set; }
        public int DataMinorVersion { get; set; }
        public int DataRevisionVersion { get; set; }
        public int DataBuildNumber { get; set; }
        public DateTime? PublishedDateTime { get; set; }
        public string UpdateText { get; set; }

        /// <summary>
        /// Compares the client version parts in order: greater than zero when this version is newer
        /// than <paramref name="other"/>, zero when equal, less than zero when older.
        /// </summary>
        public int CompareClientVersion(AppVersion other)
        {
            if (other == null)
                return 1;
            int result = ClientMajorVersion.CompareTo(other.ClientMajorVersion);
            if (result == 0) result = ClientMinorVersion.CompareTo(other.ClientMinorVersion);
            if (result == 0) result = ClientRevisionVersion.CompareTo(other.ClientRevisionVersion);
            if (result == 0) result = ClientBuildNumber.CompareTo(other.ClientBuildNumber);
            return result;
        }
    }

    /// <summary>
    /// The service's answer to a version check: the caller's version and the latest published one.
    /// </summary>
    public class AppVersions
    {
        public AppVersion YourAppVersion { get; set; }
        public AppVersion PublishedAppVersion { get; set; }
    }
}
