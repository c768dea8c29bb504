namespace rCloudServiceClient
{
    public partial class rCloudMobileServiceClientBase
    {
        /// <summary>
        /// Class name used as the source in log messages.
        /// </summary>
        private const string mName = nameof(rCloudMobileServiceClientBase);
        private const string LogSource = nameof(rCloudMobileServiceClientBase);
    }
}
