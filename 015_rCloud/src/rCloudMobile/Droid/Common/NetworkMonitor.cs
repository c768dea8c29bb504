/*
 * Tracks device connectivity for the app and decides whether the service is actually reachable. A
 * broadcast or the NetworkCallbackListener calls CheckNetworkStatus, which reads four values:
 * whether a network is active, whether Xamarin.Essentials reports Internet access, the Wi-Fi SSID,
 * and App.DroidNetworkHelper.GetMobileApEnabled(). It stores them on App and starts a background
 * probe only if any of them changed. The probe re-checks the network and, when connected, sends an
 * HTTP request to the service. Its result goes to IsOnline, whose setter passes it to
 * App.SetIsOnlineAsync. Create runs the same probe once, synchronously.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.App;
using System.Threading.Tasks;
using System;
using System.Net;

namespace rCloudMobile.Droid.Common
{
    /// <summary>
    /// Marks the receiver as enabled in its generated manifest entry.
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    public class NetworkMonitor : BroadcastReceiver
    {
        private const string CLASSNAME = "NetworkMonitor";

        /// <summary>
        /// Endpoint the reachability probe requests: the service address the RCLOUD_SERVICE_URL
        /// setting gives, when set. Only an HTTP 200 from it counts as online.
        /// </summary>
        private static readonly string _testFileUrl = System.Environment.GetEnvironmentVariable("RCLOUD_SERVICE_URL") ?? "https://cloudservice.example/";

        // Android may not detect when the internet connection is down unless it is actually trying to connect.
        // Since the Android documentation warns against regular connectivty checks there really isn't any 
        // better way to continually check to see if the internet is up.  The reliability of these connection 
        // checks may be dependent on the caching infrastructure being employed by the requested server.

        private bool _isOnline;
        /// <summary>
        /// Serialises IsNetworkConnected and IsInternetReachable across threads.
        /// IsInternetConnected takes the lock twice, once per call, so another probe can run
        /// between its two steps.
        /// </summary>
        private readonly object locker = new object();

        public NetworkMonitor()
        {
        }

        /// <summary>
        /// Blocks the calling thread for the whole probe, which can include an HTTP wait of up to 5
        /// seconds. It writes _isOnline directly, so IsOnlineChanged is not called, and it returns
        /// this so the call can be chained after construction.
        /// </summary>
        public NetworkMonitor Create()
        {
            Log.Debug(CLASSNAME, "Creating instance. Checking internet connection.");
            _isOnline = IsInternetConnected();
            return this;
        }

        public bool IsOnline
        {
            get => _isOnline;
            // Every assignment is forwarded to the App, even when the value did not change.
            private set
            {
                _isOnline = value;
                IsOnlineChanged(value);
            }
        }

        /// <summary>
        /// Method called when the Network Connectivity status changes
        /// on this device.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="intent"></param>
        public override void OnReceive(Context context, Intent intent)
        {
            Log.Debug(CLASSNAME, "OnReceive - Received network changed broadcast");
            // Every received broadcast leads to the same check; the intent is not inspected.
            CheckNetworkStatus(context);
        }

        internal void CheckNetworkStatus(Context context)
        {
            Log.Debug(CLASSNAME, "CheckNetworkStatus()");

            bool connected;
            var connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);

            // From API 23 (M) the ActiveNetwork property is used, and older versions fall back to
            // ActiveNetworkInfo. Either way, connected only means that some network is active.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                connected = connectivityManager.ActiveNetwork != null;
            }
            else
            {
                connected = connectivityManager.ActiveNetworkInfo != null;
            }
            bool isInternetConnected = false;
            string networkSsid = string.Empty;

            bool isMobileApEnabled = false;

            // This is the system's view of Internet access and is compared with App's cached
            // value; the HTTP probe result is kept separately in IsOnline.
            isInternetConnected = Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;

            isMobileApEnabled = App.DroidNetworkHelper.GetMobileApEnabled();

            // With no active network the SSID stays an empty string, so a disconnect also clears
            // the stored network name.
            if (connected)
            {
                networkSsid = GetWiFiSSID();
            }

            var app = (App)Application.Context.ApplicationContext;

            // Only a change in one of the four values starts a probe. Example: moving from one
            // Wi-Fi to another keeps connected and Internet true but changes the SSID. The new
            // values are then stored and a probe runs.
            if (connected != app.HasActiveConnection ||
                isInternetConnected != app.ActiveConnectionConnected ||
                networkSsid != app.ActiveConnectionNetworkName ||
                isMobileApEnabled != app.IsMobileAPEnabled)
            {
                app.HasActiveConnection = connected;
                app.ActiveConnectionConnected = isInternetConnected;
                app.ActiveConnectionNetworkName = networkSsid;
                app.IsMobileAPEnabled = isMobileApEnabled;

                // The probe runs on the thread pool and the task is discarded. The check returns
                // at once, and the IsOnline setter and IsOnlineChanged run on the pool thread, not
                // on the caller's thread.
                _ = Task.Run(() =>
                {
                    return IsOnline = IsInternetConnected();
                });
            }
        }

        /// <summary>
        /// Because this is async void, the setter does not wait for App.SetIsOnlineAsync to finish.
        /// </summary>
        private async void IsOnlineChanged(bool isOnline)
        {
            await App.SetIsOnlineAsync(isOnline);
        }

        /// <summary>
        /// Returns the SSID of the active network if it is Wi-Fi, or an empty string. From API 29
        /// (Q) it comes from the active network's TransportInfo, and before that from
        /// WifiManager.ConnectionInfo.
        /// </summary>
        private string GetWiFiSSID()
        {
            var networkSsid = "";

            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                var ConnectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                var WiFiInfo = ConnectivityManager.GetNetworkCapabilities(ConnectivityManager.ActiveNetwork)?.TransportInfo as Android.Net.Wifi.WifiInfo;

                if (WiFiInfo != null)
                {
                    networkSsid = WiFiInfo.SSID;
                }
            }
            else
            {
                var wifiManager = (Android.Net.Wifi.WifiManager)Application.Context.GetSystemService(Context.WifiService);
                var connectionInfo = wifiManager.ConnectionInfo;

                if (connectionInfo != null && !string.IsNullOrEmpty(connectionInfo.SSID))
                {
                    networkSsid = connectionInfo.SSID;
                }
            }

            return networkSsid;
        }

        /// <summary>
        /// Sends a GET to _testFileUrl and counts only status 200 as reachable. HttpWebRequest
        /// raises WebException for error statuses such as 404 and for timeouts, so those end in the
        /// catch and return false.
        /// </summary>
        private bool IsInternetReachable()
        {
            lock (locker)
            {
                Log.Debug(CLASSNAME, "IsInternetReachable()");

                bool connected = false;

                HttpWebResponse response = null;
                try
                {
                    HttpWebRequest webRequest = WebRequest.CreateHttp(new System.Uri(_testFileUrl));
                    // set timeout for 5 seconds
                    webRequest.Timeout = 5000;
                    // GetResponse is synchronous, so the lock is held for the whole request.
                    response = (HttpWebResponse)webRequest.GetResponse();
                    if (response != null)
                    {
                        Log.Debug(CLASSNAME, $"IsInternetReachable - response StatusCode = {response.StatusCode}");
                    }
                    else
                    {
                        Log.Debug(CLASSNAME, "IsInternetReachable - no response received for request: " + webRequest.Address.OriginalString);
                    }

                    if (response != null && response.StatusCode == HttpStatusCode.OK)
                    {
                        connected = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(CLASSNAME, "IsInternetReachable - EXCEPTION: " + ex.Message);
                    connected = false;
                }
                finally
                {
                    // The response is disposed whether or not the request succeeded, which
                    // releases its connection.
                    response?.Dispose();
                }

                Log.Debug(CLASSNAME, $"IsInternetReachable - connected = {connected}");
                return connected;
            }
        }

        /// <summary>
        /// Reads the same network state as the start of CheckNetworkStatus, and also writes to App.
        /// HasActiveConnection is always written; the Internet flag and the SSID are written only
        /// when a network is active, so without one they keep their previous values. Returns true
        /// only when a network is active and Essentials reports Internet.
        /// </summary>
        private bool IsNetworkConnected()
        {
            lock (locker)
            {
                Log.Debug(CLASSNAME, "IsNetworkConnected - Checking app connectivity state");

                var app = (App)Application.Context.ApplicationContext;

                if (app != null)
                {
                    Log.Debug(CLASSNAME, "IsNetworkConnected - Current app = " + app.PackageName);
                }
                else
                {
                    Log.Warn(CLASSNAME, "IsNetworkConnected - Current app not found");
                    return false;
                }

                var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);

                bool isInternetConnected = Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;

                bool connected;

                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    connected = connectivityManager.ActiveNetwork != null;
                }
                else
                {
                    connected = connectivityManager.ActiveNetworkInfo != null;
                }

                app.HasActiveConnection = connected;

                if (connected)
                {
                    string networkSsid = GetWiFiSSID();
                    app.ActiveConnectionConnected = isInternetConnected;
                    app.ActiveConnectionNetworkName = networkSsid;

                    Log.Debug(CLASSNAME, $"IsNetworkConnected - ActiveConnectionConnected = {isInternetConnected}, ActiveConnectionNetworkName = {networkSsid}");
                }
                else
                {
                    Log.Debug(CLASSNAME, "IsNetworkConnected - No active connection found");
                }

                return connected && isInternetConnected;
            }
        }

        /// <summary>
        /// Runs the HTTP probe only after the network check passes; with no network it returns
        /// false without sending a request.
        /// </summary>
        private bool IsInternetConnected()
        {
            Log.Debug(CLASSNAME, "IsInternetConnected - Checking network connection state");

            bool networkConnected = IsNetworkConnected();
            Log.Debug(CLASSNAME, $"IsInternetConnected - networkConnected = {networkConnected}");

            bool internetConnected;

            if (networkConnected)
            {
                internetConnected = IsInternetReachable();
            }
            else
            {
                internetConnected = false;
            }

            Log.Debug(CLASSNAME, $"IsInternetConnected - internetConnected = {internetConnected}");

            return internetConnected;
        }
    }
}
