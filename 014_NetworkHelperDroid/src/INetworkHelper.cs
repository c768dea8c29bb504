namespace NetworkHelper
{
    /// <summary>
    /// The device's network: the name of the active network, the Wi-Fi address and whether the
    /// mobile hotspot is on.
    /// </summary>
    public interface INetworkHelper
    {
        string GetNetworkName();

        string GetWiFiIPAddress();

        bool GetMobileApEnabled(Android.Net.Wifi.WifiManager wifiManager = null);
    }
}
