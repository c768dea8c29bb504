namespace ExternalLauncherService.Abstraction
{
    /// <summary>
    /// Opens addresses and maps in other apps on the device.
    /// </summary>
    public interface ILauncher
    {
        /// <summary>
        /// Open a maps app at the given position, labelled with the given name
        /// </summary>
        void LaunchMap(string name, double latitude, double longitude);

        /// <summary>
        /// Open URI from external app or browser
        /// </summary>
        void LaunchUri(string uri);
    }
}
