/*
 * Declares what the shared code needs from the platform app. It covers the app key and URL, online
 * state, and showing or hiding the login UI. It also gives network and IP address lookups, message
 * dialogs, and creating the navigation service. Further members open the about, settings, gauge
 * settings and print pages, and report camera and photo support along with photo capture.
 */
using LocalStorageAccess;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace rCloud.Common
{
    public interface IRCloudApp
    {
        string RCloudAppKey { get; }
        string RCloudAppUrl { get; }
        bool IsOnline { get; }
        void HideLoginUI();
        void ShowLoginUI();
        bool LoginUIVisible { get; }
        string GetNetworkName();
        string GetHotSpotIPAddress();
        string GetWiFiIPAddress();
        /// <summary>
        /// Only the title has a default, an empty string, while each of the three button labels
        /// defaults to null; the awaited result comes back as a string.
        /// </summary>
        Task<string> ShowMessageAsync(string message, string title = "", string positiveLabel = null, string negativeLabel = null, string neutralLabel = null);
        void CreateNavigationService();
        /// <summary>
        /// Show About Page
        /// </summary>
        void ShowAboutUI();
        /// <summary>
        /// Display settings page.
        /// </summary>
        void ShowSettingsUI();
        /// <summary>
        /// Display Gauge Settings page
        /// </summary>
        void ShowGaugeSettingsUI();
        /// <summary>
        /// Show Print Dialog/UI
        /// </summary>
        void ShowPrintUI();
        /// <summary>
        /// The capability flags are separate from the capture calls, which return
        /// Xamarin.Essentials FileResult tasks.
        /// </summary>
        bool IsCameraAvailable { get; }
        bool PhotosSupported { get; }
        Task<FileResult> TakePhotoAsync();
        Task<FileResult> PickPhotoAsync();
    }
}
