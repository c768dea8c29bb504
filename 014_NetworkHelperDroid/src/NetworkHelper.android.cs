/*
 * Reports Android network details through one lazily created shared instance. GetWiFiIPAddress
 * turns the Wi-Fi connection's integer address into dotted text, GetMobileApEnabled reads hotspot
 * state by calling WifiManager methods through Java reflection, and GetNetworkName picks the
 * active transport and returns the SSID or carrier name. Each method fetches the system services
 * it needs from the application context on every call, so no state is kept between calls apart
 * from the singleton.
 */
using System;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Java.Lang.Reflect;
using Android.App;
using Java.Lang;
using Java.Net;

namespace NetworkHelper.Droid
{
    public class NetworkHelper : INetworkHelper
    {
        /// <summary>
        /// PublicationOnly lets concurrent first reads each run the factory, but only one result is
        /// published and returned from then on.
        /// </summary>
        static readonly Lazy<INetworkHelper> Implementation = new Lazy<INetworkHelper>(() => CreateNetworkHelper(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Current plugin implementation to use
        /// </summary>
        public static INetworkHelper Current
        {
            get
            {
                return Implementation.Value;
            }
        }

        static INetworkHelper CreateNetworkHelper()
        {
            return new NetworkHelper();
        }
        
        public string GetWiFiIPAddress()
        {
            string ipAddress = string.Empty;
            Android.Net.Wifi.WifiManager wifiManager = 
                (Android.Net.Wifi.WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);
            int ip = wifiManager.ConnectionInfo.IpAddress;

            // Zero means the connection has no address, so the empty string is returned without
            // logging.
            if (ip == 0)
            {
                return ipAddress;
            }
            else if (ip > 0)
            {
                // On a little-endian device BitConverter puts the int's low byte first, so
                // 0x0100A8C0 gives bytes C0 A8 00 01 and the text 192.168.0.1.
                var addressBytes = System.BitConverter.GetBytes(ip);
                ipAddress = new System.Net.IPAddress(addressBytes).ToString();
            } 
            else
            {
                var byteOrderWrapper = Java.Nio.ByteOrder.NativeOrder();
                if (byteOrderWrapper != null && byteOrderWrapper == Java.Nio.ByteOrder.LittleEndian)
                {
                    // On little-endian devices, reversing makes the first octet the high byte, so
                    // 0xC800A8C0 becomes 0xC0A800C8.
                    ip = Integer.ReverseBytes(ip);
                }

                // ToByteArray yields big-endian two's-complement bytes, so 0xC0A800C8 gives C0 A8
                // 00 C8, which InetAddress reads as 192.168.0.200.
                var ipByteArray = Java.Math.BigInteger.ValueOf(ip).ToByteArray();

                ipAddress = InetAddress.GetByAddress(ipByteArray).HostAddress;
            }

            Android.Util.Log.Debug(nameof(NetworkHelper), "GetWiFiIPAddress - ip address: " + ipAddress);

            return ipAddress;
        }

        public bool GetMobileApEnabled(Android.Net.Wifi.WifiManager wifiManager = null)
        {
            if (wifiManager == null)
            {
                wifiManager = (Android.Net.Wifi.WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);
            }

            bool isApEnabled;
            // These lookups are by name and sit outside the try, so a failure to find a method
            // reaches the caller instead of producing false.
            Java.Lang.Class wifiApManager = Java.Lang.Class.ForName("android.net.wifi.WifiManager");
            Method isWifiAp = wifiApManager.GetMethod("getWifiApConfiguration");
            Method wifiApState = wifiApManager.GetMethod("getWifiApState");

            try
            {
                var state = wifiApState.Invoke(wifiManager);
                int stateValue = (int)state;
                // Values above 10 are shifted down onto the enum's 0 to 4 range; for example, 13
                // becomes 3, which is the enabled state.
                if (stateValue > 10)
                {
                    stateValue = stateValue - 10;
                }
                WifiApState apStateConstant = (WifiApState)stateValue;
                // Casting to the enum accepts any int, so only a value of exactly 3 after the
                // shift counts as enabled.
                isApEnabled = apStateConstant == WifiApState.WIFI_AP_STATE_ENABLED;
            }
            catch (System.Exception ex)
            {
                // Any failure while invoking or converting the state is logged and treated as the
                // hotspot being off.
                Android.Util.Log.Warn(nameof(NetworkHelper), "GetMobileApEnabled - " + ex.Message);
                isApEnabled = false;
            }

            return isApEnabled;
        }

        public string GetNetworkName()
        {
            string networkName = "";

            ConnectivityManager connManager = (ConnectivityManager)Android.App.Application.Context.GetSystemService("connectivity");
            Android.Net.Wifi.WifiManager wifiManager = 
                (Android.Net.Wifi.WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);

            // API 23 and later test ActiveNetwork, while older versions test ActiveNetworkInfo;
            // with no active network the name stays empty.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23 ? connManager.ActiveNetwork != null : connManager.ActiveNetworkInfo != null)
            {
                bool isWifi, isMobile;

                // NetworkCapabilities is used only from API 28, so API 23 to 27 still go through
                // NetworkInfo.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 28)
                {
                    Network activeNetwork = connManager.ActiveNetwork;
                    NetworkCapabilities networkCapabilities = connManager.GetNetworkCapabilities(activeNetwork);
                    isWifi = networkCapabilities.HasTransport(TransportType.Wifi);
                    isMobile = networkCapabilities.HasTransport(TransportType.Cellular);
                }
                else
                {
                    NetworkInfo networkInfo = connManager.ActiveNetworkInfo;
                    isWifi = networkInfo.Type == ConnectivityType.Wifi;
                    isMobile = networkInfo.Type == ConnectivityType.Mobile;
                }

                if (isWifi)
                {
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 27)
                    {
                        WifiInfo wifiInfo = wifiManager.ConnectionInfo;
                        if (wifiInfo != null && !string.IsNullOrEmpty(wifiInfo.SSID))
                        {
                            networkName = wifiInfo.SSID;
                        }
                    }
                    else
                    {
                        WifiInfo wifiInfo = wifiManager.ConnectionInfo;
                        if (wifiInfo != null && !string.IsNullOrEmpty(wifiInfo.SSID))
                        {
                            networkName = wifiInfo.SSID;
                        }
                    }
                }
                else if (isMobile)
                {
                    // On cellular, a Wi-Fi connection that still holds a non-zero address wins.
                    // Otherwise the carrier name is used.
                    WifiInfo wifiInfo = wifiManager.ConnectionInfo;
                    if (wifiInfo != null && wifiInfo.IpAddress != 0)
                    {
                        networkName = wifiInfo.SSID;
                    } 
                    else
                    {
                        Android.Telephony.TelephonyManager telephonyManager =
                            (Android.Telephony.TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService);

                        // Reached when the Wi-Fi connection reports address 0, so the carrier name
                        // stands in for an SSID.
                        networkName = telephonyManager.NetworkOperatorName;
                    }
                }
            }

            Android.Util.Log.Debug(nameof(NetworkHelper), "GetNetworkName - network name: " + networkName);

            // Android returns SSIDs wrapped in double quotes, so a value like "Home" becomes Home;
            // Trim strips every leading and trailing quote, not just one pair.
            if (networkName.StartsWith("\"") && networkName.EndsWith("\""))
            {
                networkName = networkName.Trim('"');
            }

            return networkName;
        }
    }

    /// <summary>
    /// Numbered to match the state values that remain after the shift by 10 in GetMobileApEnabled.
    /// </summary>
    public enum WifiApState
    {
        WIFI_AP_STATE_UNKNOWN = -1,
        WIFI_AP_STATE_DISABLING = 0,
        WIFI_AP_STATE_DISABLED = 1,
        WIFI_AP_STATE_ENABLING = 2,
        WIFI_AP_STATE_ENABLED = 3,
        WIFI_AP_STATE_FAILED = 4
    }
}
