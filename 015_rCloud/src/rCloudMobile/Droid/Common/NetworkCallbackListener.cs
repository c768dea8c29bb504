/*
 * Listens for network callbacks and asks the NetworkMonitor to re-check status only when the
 * Internet capability it last saw flips. Each of the four callbacks works out whether the network
 * has NetCapability.Internet and compares that with the single _hasInternet flag. On a change it
 * stores the new value and calls CheckNetworkStatus with the context given at construction.
 */
using Android.Content;
using Android.Net;
using Android.App;

namespace rCloudMobile.Droid.Common
{
    public class NetworkCallbackListener : ConnectivityManager.NetworkCallback
    {
        private const string CLASSNAME = "NetworkCallbackListener";

        private readonly NetworkMonitor _networkMonitor;
        private readonly Context _context;
        private readonly ConnectivityManager _connectivityManager;

        /// <summary>
        /// Starts false, so the first callback that reports Internet triggers a check. The flag is
        /// shared by all networks, so a callback for one network compares against the last value
        /// seen for any network.
        /// </summary>
        private bool _hasInternet;

        public NetworkCallbackListener(Context context, NetworkMonitor networkMonitor) : base()
        {
            _context = context;
            _networkMonitor = networkMonitor;

            // Capabilities are looked up through the application context; the constructor's
            // context is only passed on to CheckNetworkStatus.
            _connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
        }

        public override void OnAvailable(Network network)
        {
            global::Android.Util.Log.Debug(CLASSNAME, $"OnAvailable()");

            base.OnAvailable(network);

            var networkCapabilities = _connectivityManager.GetNetworkCapabilities(network);

            // A null capabilities result counts as no Internet.
            var hasInternet = networkCapabilities?.HasCapability(NetCapability.Internet) ?? false;

            if (hasInternet != _hasInternet)
            {
                _hasInternet = hasInternet;

                _networkMonitor.CheckNetworkStatus(_context);
            }
        }

        public override void OnCapabilitiesChanged(Network network, NetworkCapabilities networkCapabilities)
        {
            global::Android.Util.Log.Debug(CLASSNAME, $"OnCapabilitiesChanged() - {networkCapabilities}");

            base.OnCapabilitiesChanged(network, networkCapabilities);

            // Uses the capabilities handed to the callback instead of querying the manager.
            var hasInternet = networkCapabilities?.HasCapability(NetCapability.Internet) ?? false;

            if (hasInternet != _hasInternet)
            {
                _hasInternet = hasInternet;

                _networkMonitor.CheckNetworkStatus(_context);
            }
        }

        public override void OnLinkPropertiesChanged(Network network, LinkProperties linkProperties)
        {
            global::Android.Util.Log.Debug(CLASSNAME, $"OnLinkPropertiesChanged()");

            base.OnLinkPropertiesChanged(network, linkProperties);

            var networkCapabilities = _connectivityManager.GetNetworkCapabilities(network);

            var hasInternet = networkCapabilities?.HasCapability(NetCapability.Internet) ?? false;

            if (hasInternet != _hasInternet)
            {
                _hasInternet = hasInternet;

                _networkMonitor.CheckNetworkStatus(_context);
            }
        }

        public override void OnLost(Network network)
        {
            global::Android.Util.Log.Debug(CLASSNAME, $"OnLost()");

            base.OnLost(network);

            // For a lost network a null lookup counts as no Internet, so a drop is reported if the
            // flag was true.
            var networkCapabilities = _connectivityManager.GetNetworkCapabilities(network);

            var hasInternet = networkCapabilities?.HasCapability(NetCapability.Internet) ?? false;

            if (hasInternet != _hasInternet)
            {
                _hasInternet = hasInternet;

                _networkMonitor.CheckNetworkStatus(_context);
            }
        }
    }
}
