namespace RTExtensions
{
    /// <summary>
    /// The app's licence values for the gauge SDK, passed to DM32Manager.Initialize. The company
    /// name and API key are not part of the source, so both are empty here and the SDK's licence
    /// check refuses them.
    /// </summary>
    internal static class Resources
    {
        internal static string CompanyName => string.Empty;

        internal static string ApiKey => string.Empty;
    }
}
