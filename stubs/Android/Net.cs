// Stands in for the Android host: Android.Net (connectivity, Uri), Android.Net.Wifi, Android.Telephony
// and Android.Locations, answering from the stand-in device's state (AndroidHost.Device).
using System;
using System.Linq;
using Android.App;
using Android.OS;

namespace Android.Net
{
    public enum TransportType { Cellular = 0, Wifi = 1, Bluetooth = 2, Ethernet = 3, Vpn = 4 }
    public enum ConnectivityType { Mobile = 0, Wifi = 1 }
    public enum NetCapability { Internet = 12, Validated = 16 }

    public class Uri : Java.Lang.Object
    {
        readonly string _text;
        Uri(string text) { _text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));
        internal static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public string Scheme { get { var i = _text.IndexOf(':'); return i > 0 && _text.Take(i).All(c => char.IsLetterOrDigit(c) || c == '+' || c == '-' || c == '.') ? _text.Substring(0, i) : null; } }
        System.Uri Parsed => System.Uri.TryCreate(_text, UriKind.Absolute, out var u) ? u : null;
        public string Host => Parsed?.Host;
        public string Path => Parsed != null ? System.Uri.UnescapeDataString(Parsed.AbsolutePath) : _text;
        public string Query => Parsed?.Query.TrimStart('?');
        public override string ToString() => _text;
        public override bool Equals(object obj) => obj is Uri u && u._text == _text;
        public override int GetHashCode() => _text.GetHashCode();
    }

    public sealed class Network : Java.Lang.Object { }
    public sealed class LinkProperties : Java.Lang.Object { }

    public class NetworkCapabilities : Java.Lang.Object
    {
        readonly TransportType _transport;
        internal NetworkCapabilities(TransportType transport, Wifi.WifiInfo wifi) { _transport = transport; TransportInfo = transport == TransportType.Wifi ? wifi : null; }
        public bool HasTransport(TransportType transportType) => transportType == _transport;
        public bool HasCapability(NetCapability capability) => true;
        public Java.Lang.Object TransportInfo { get; }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType type) { Type = type; }
        public ConnectivityType Type { get; }
        public bool IsConnected => true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        readonly DeviceState _device;
        internal ConnectivityManager(DeviceState device) { _device = device; }
        public Network ActiveNetwork => _device.ActiveNetwork;
        public NetworkInfo ActiveNetworkInfo => _device.Transport == null ? null : new NetworkInfo(_device.Transport == TransportType.Wifi ? ConnectivityType.Wifi : ConnectivityType.Mobile);
        public NetworkCapabilities GetNetworkCapabilities(Network network) =>
            network != null && network == _device.ActiveNetwork ? new NetworkCapabilities(_device.Transport.Value, new Wifi.WifiManager(_device).ConnectionInfo) : null;

        /// <summary>The callback hears of the current default network at once (on the main loop), then of every change.</summary>
        public void RegisterDefaultNetworkCallback(NetworkCallback networkCallback)
        {
            lock (_device.NetworkCallbacks) _device.NetworkCallbacks.Add(networkCallback);
            Notify(networkCallback, null, _device.ActiveNetwork);
        }
        public void UnregisterNetworkCallback(NetworkCallback networkCallback)
        {
            lock (_device.NetworkCallbacks)
                if (!_device.NetworkCallbacks.Remove(networkCallback)) throw new Java.Lang.IllegalArgumentException("NetworkCallback was not registered");
        }

        internal static void Notify(NetworkCallback callback, Network lost, Network available) => Looper.MainLooper.Post(() =>
        {
            if (lost != null) callback.OnLost(lost);
            if (available == null) return;
            var cm = (ConnectivityManager)AndroidHost.Device.GetService(Content.Context.ConnectivityService);
            callback.OnAvailable(available);
            var caps = cm.GetNetworkCapabilities(available);
            if (caps != null) callback.OnCapabilitiesChanged(available, caps);
            callback.OnLinkPropertiesChanged(available, new LinkProperties());
        });

        public class NetworkCallback : Java.Lang.Object
        {
            public NetworkCallback() { }
            public virtual void OnAvailable(Network network) { }
            public virtual void OnCapabilitiesChanged(Network network, NetworkCapabilities networkCapabilities) { }
            public virtual void OnLinkPropertiesChanged(Network network, LinkProperties linkProperties) { }
            public virtual void OnLost(Network network) { }
        }
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo : Java.Lang.Object
    {
        internal WifiInfo(string ssid, int ipAddress) { SSID = ssid; IpAddress = ipAddress; }
        /// <summary>The SSID in quotes, or "&lt;unknown ssid&gt;" when no network is joined.</summary>
        public string SSID { get; }
        /// <summary>The IPv4 address as an int with the first octet in the low byte, 0 when none.</summary>
        public int IpAddress { get; }
    }

    public class WifiManager : Java.Lang.Object
    {
        readonly DeviceState _device;
        internal WifiManager(DeviceState device) { _device = device; }
        public WifiInfo ConnectionInfo => new WifiInfo(_device.WifiSsid ?? "<unknown ssid>",
            _device.WifiAddress == null ? 0 : BitConverter.ToInt32(_device.WifiAddress.GetAddressBytes().Take(4).ToArray(), 0) is var raw && BitConverter.IsLittleEndian ? raw : System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(raw));

        // Hidden platform methods that apps reach by reflection.
        int GetWifiApState() => _device.WifiApState;
        Java.Lang.Object GetWifiApConfiguration() => null;
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        readonly DeviceState _device;
        internal TelephonyManager(DeviceState device) { _device = device; }
        public string NetworkOperatorName => _device.NetworkOperatorName;
    }
}

namespace Android.Locations
{
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        readonly DeviceState _device;
        internal LocationManager(DeviceState device) { _device = device; }
        public bool IsLocationEnabled => _device.LocationEnabled;
        public bool IsProviderEnabled(string provider) => _device.LocationEnabled && provider == GpsProvider;
    }
}
