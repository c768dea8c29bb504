namespace TaldeRen
{
    /// <summary>
    /// Holds the map site provider and the API key used to obtain mapping images.
    /// </summary>
    public class MapImageProvider
    {
        #region PROPERTIES

        /// <summary>
        /// The key is only ever written, through the private setter in the constructor; nothing in
        /// this class reads it back.
        /// </summary>
        private string _providerApiKey; // apiKey (or licensing key)

        /// <summary>
        /// Gets or sets the Site Provider
        /// </summary>
        /// <value>
        /// MapsSiteProvider
        /// </value>
        public MapsSiteProvider SiteProvider { get; private set; }

        /// <summary>
        /// Sets the Provider Api Key
        /// </summary>
        /// <value>
        /// A string
        /// </value>
        private string ProviderApiKey
        {
            // Write-only on purpose: callers can supply the key but cannot read it from the
            // provider.
            set { _providerApiKey = value; }
        }

        #endregion PROPERTIES

        #region CONSTRUCTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="MapImageProvider" /> class with Provider type and associate ApiKey
        /// </summary>
        /// <param name="siteProvider">
        /// The <see cref="MapsSiteProvider"/>
        /// </param>
        /// <param name="apiKey">
        /// API Key
        /// </param>
        public MapImageProvider(MapsSiteProvider siteProvider, string apiKey)
        {
            // The provider is fixed at construction because SiteProvider has a private setter.
            SiteProvider = siteProvider;
            ProviderApiKey = apiKey;
        }

        #endregion CONSTRUCTOR
    }
}
