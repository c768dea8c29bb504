/*
 * Singleton that loads gauge device definitions and discovers network gauges on Android.
 * Initialize checks and stores the API key, fills AllDM32Devices and AllDM32XDevices from two XML
 * asset files, then creates the gauge monitor; most later entry points re-check IsAuthorized, so
 * Initialize must succeed first. DiscoverTcpGauges broadcasts a UDP probe from every local IPv4
 * address, and the SendToComplete and ReceiveFromComplete callbacks then keep each socket
 * receiving, turning replies into DM32Gauge or DM32XGauge objects for the managed list until the
 * sockets are disposed. Property changes are posted through AndroidSyncContext.
 */
using DM32SDK.Droid.Properties;
using DM32SDKBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Range = DM32SDKBase.Range;

namespace DM32SDK.Droid
{
    public sealed class DM32Manager : DM32ManagerBase
    {
        #region Singleton
        private DM32Manager() : base() { }
        /// <summary>
        /// The nested type's static initializer runs once, on the first read of Instance, so the
        /// single manager is created lazily and only once.
        /// </summary>
        private class Nested
        {
            internal static readonly DM32Manager instance = new DM32Manager();
        }
        public static DM32Manager Instance
        {
            get { return Nested.instance; }
        }
        #endregion Singleton


        #region Internal Instance Fields
        /// <summary>
        /// Reset at the start of each discovery and incremented once for each reply that produced a
        /// gauge with a real address; it is read only for the summary log line.
        /// </summary>
        private int _udpResponseCount;
        /// <summary>
        /// Replaced at the start of each discovery and set by SendToComplete; each per-address
        /// worker waits on it, and every Set releases one waiter.
        /// </summary>
        private AutoResetEvent _sendtoDone;
        private Regex _ipRegex = new Regex(@"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\b");
        private readonly object _discoverSync = new object();
        private readonly object _sendSync = new object();
        /// <summary>
        /// Source addresses already handled in the current discovery, so several replies from one
        /// device create only one gauge; it is cleared when each discovery starts.
        /// </summary>
        private readonly List<string> _ipAddressesConnectionInProgress = new List<string>();

        /// <summary>
        /// Target for PropertyChanged notifications; it stays null until SetAndroidSyncContext is
        /// called.
        /// </summary>
        public SynchronizationContext AndroidSyncContext;
        #endregion Private and Internal Instance Fields

        #region Static Methods
        /// <summary>
        /// Each address returned here becomes the bind address of one broadcasting socket, so the
        /// probe leaves on every IPv4 interface.
        /// </summary>
        private static List<IPAddress> GetAllIpAddresses()
        {
            List<IPAddress> ipAddresses = Dns.GetHostAddresses(Dns.GetHostName())
                .Where(ipAddress => ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToList();

            return ipAddresses;
        }
        #endregion


        #region Public Instance Methods
        /// <summary>
        /// Check for a valid api key
        /// </summary>
        public bool IsAuthorized()
        {
            // _apiKey is assigned only after Initialize has validated the key, so it is null
            // before that point.
            if (_apiKey == null)
            {
                return false;
            }
            return Authorizer.CheckKey(_apiKey);
        }

        public void SetAndroidSyncContext(SynchronizationContext context)
        {
            AndroidSyncContext = context;
        }
        #endregion Public Instance Methods


        #region Internal Instance Methods
        /// <summary>
        /// The id, name and devicename attributes are required: a missing one throws, which is
        /// logged and rethrown so that GetDevices returns null for the whole file. Optional numeric
        /// attributes parse with InvariantInfo, so "1.5" reads the same in any locale; missing ones
        /// default to 0, except K4, which defaults to 1. The ispoly value is compared to "true"
        /// without regard to case.
        /// </summary>
        private Range CreateRange(XElement r)
        {
            Range range = null;
            try
            {
                range = new Range
                {
                    ID = Convert.ToInt32(r.Attribute("id").Value),
                    Name = r.Attribute("name").Value,
                    DeviceName = r.Attribute("devicename").Value,
                    N = r.Attribute("N") != null ? Convert.ToDouble(r.Attribute("N").Value, InvariantInfo) : 0,
                    K = r.Attribute("K") != null ? Convert.ToDouble(r.Attribute("K").Value, InvariantInfo) : 0,
                    K1 = r.Attribute("K1") != null ? Convert.ToDouble(r.Attribute("K1").Value, InvariantInfo) : 0,
                    K2 = r.Attribute("K2") != null ? Convert.ToDouble(r.Attribute("K2").Value, InvariantInfo) : 0,
                    K3 = r.Attribute("K3") != null ? Convert.ToDouble(r.Attribute("K3").Value, InvariantInfo) : 0,
                    K4 = r.Attribute("K4") != null ? Convert.ToDouble(r.Attribute("K4").Value, InvariantInfo) : 1,
                    MF = r.Attribute("MF") != null ? Convert.ToDouble(r.Attribute("MF").Value, InvariantInfo) : 0,
                    G = r.Attribute("G") != null ? Convert.ToDouble(r.Attribute("G").Value, InvariantInfo) : 0,
                    F = r.Attribute("F") != null ? Convert.ToDouble(r.Attribute("F").Value, InvariantInfo) : 0,
                    A = r.Attribute("A") != null ? Convert.ToDouble(r.Attribute("A").Value, InvariantInfo) : 0,
                    B = r.Attribute("B") != null ? Convert.ToDouble(r.Attribute("B").Value, InvariantInfo) : 0,
                    C = r.Attribute("C") != null ? Convert.ToDouble(r.Attribute("C").Value, InvariantInfo) : 0,
                    D = r.Attribute("D") != null ? Convert.ToDouble(r.Attribute("D").Value, InvariantInfo) : 0,
                    IsPolynomial = r.Attribute("ispoly") != null ? r.Attribute("ispoly").Value.ToLower() == "true" : false
                };
            }
            catch (Exception ex)
            {
                Logger.LogDebugMessage("DM32Manager.Droid.CreateRange() - Could not read file. Error message: " + ex.Message);
                throw;
            }
            return range;
        }

        /// <summary>
        /// The query is lazy, so attribute reads happen inside the foreach and any failure is
        /// caught below; one bad Device or Range element makes the method return null instead of a
        /// partial list. ID is parsed as Int16, so a value outside -32768..32767 also fails the
        /// file.
        /// </summary>
        protected override List<Device> GetDevices(XDocument devicesXml)
        {
            if(!IsAuthorized())
            {
                throw new Exception("Invalid API key detected. API use not authorized.");
            }

            List<Device> devices = new List<Device>();
            try
            {
                // Descendants matches Device and Range elements at any depth, not just as direct
                // children.
                var q = from d in devicesXml.Descendants("Device")
                        select new
                        {
                            make = d.Attribute("make").Value,
                            name = d.Attribute("name").Value,
                            id = Convert.ToInt16(d.Attribute("ID").Value, InvariantInfo),
                            fw = d.Attribute("fw").Value,
                            ranges = d.Descendants("Range")
                        };

                foreach (var dd in q)
                {
                    List<Range> ranges = new List<Range>();
                    foreach (var r in dd.ranges)
                    {
                        Range range = CreateRange(r);
                        ranges.Add(range);
                    }
                    Device d = new Device(dd.id, dd.make, dd.name, ranges, dd.fw);
                    devices.Add(d);
                }
                return devices;
            }
            catch (Exception ex)
            {
                Logger.LogDebugMessage("DM32Manager.Droid.GetDevices() - Could not read file. Error message: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Order matters: the logger is assigned first so every later step can log, and the key is
        /// validated before it is stored. An apiKey array with fewer than two entries throws from
        /// CheckKey, and an invalid key throws before the device lists or the monitor are touched.
        /// </summary>
        public override void Initialize(TaskScheduler uiContext, string[] apiKey, string xmlPath, bool removeDisconnected, PrivoMex.IDebugLogger logger = null)
        {
            if (logger == null)
            {
                Logger = new DebugLogger();
            }
            else
            {
                Logger = logger;
            }

            bool authorized = Authorizer.CheckKey(apiKey);

            // The restricted flag is derived from the key text alone and is assigned even when the
            // authorization below then fails.
            _restrictedAccess = apiKey[0] == Resources.SelsatoName && apiKey[1] == Resources.SelsatoKey;

            if (!authorized)
            {
                throw new Exception("Invalid API key detected. API use not authorized.");
            }

            _apiKey = apiKey;

            Logger.LogDebugMessage("DM32Manager.Droid.Initialize() - API key check passed. Continuing initialization...");

            UIContext = uiContext;

            Logger.LogDebugMessage("DM32Manager.Droid.Initialize() - Loading DM32 gauge devices from Devices.xml");
            // The DM32 list loads before the DM32X list, and both load before the monitor is
            // created; each list is replaced only when its file yields at least one device.
            PopulateDm32Devices(xmlPath);

            Logger.LogDebugMessage("DM32Manager.Droid.Initialize() - Loading DM32X gauge devices from Devices_DM32X.xml");
            PopulateDm32XDevices(xmlPath);

            RemoveDisconnectedGauges = removeDisconnected;
            CreateGaugeMonitor(removeDisconnected);
        }

        /// <summary>
        /// The form the app calls, by parameter name; it removes no disconnected gauges.
        /// </summary>
        public void Initialize(TaskScheduler uiContext, string[] apiKey, string xmlPath, PrivoMex.IDebugLogger debugLogger, bool isDebugRun = false)
        {
            // Passes removeDisconnected as false; isDebugRun is not used.
            Initialize(uiContext, apiKey, xmlPath, false, debugLogger);
        }

        /// <summary>
        /// Reads xmlPath/Devices.xml from the app assets and parses it on the calling thread, then
        /// runs GetDevices on the thread pool. A null or empty result keeps the previous
        /// AllDM32Devices contents and only logs an error.
        /// </summary>
        private void PopulateDm32Devices(string xmlPath)
        {
            XDocument dm32DeviceXml;
            const string _DM32_DEVICE_XML_FILENAME = "Devices.xml";

            var filename = Path.Combine(xmlPath, _DM32_DEVICE_XML_FILENAME);

            using (System.IO.StreamReader sr = new System.IO.StreamReader(Android.App.Application.Context.Assets.Open(filename)))
            {
                string fileData = sr.ReadToEnd();
                dm32DeviceXml = XDocument.Parse(fileData);
            }

            var task = Task.Run<List<Device>>(() =>
            {
                return GetDevices(dm32DeviceXml);
            });

            task.Wait(2000);

            if (task.Result != null && task.Result.Count > 0)
            {
                AllDM32Devices.Clear();
                foreach (Device d in task.Result)
                {
                    AllDM32Devices.Add(d);
                }
                Logger.LogDebugMessage("DM32Manager.Droid.PopulateDm32Devices - complete");
            }
            else
            {
                Logger.LogDebugMessage("DM32Manager.Droid.PopulateDm32Devices - Error reading Devices.xml");
                return;
            }
        }

        /// <summary>
        /// Same steps as PopulateDm32Devices, applied to Devices_DM32X.xml and AllDM32XDevices.
        /// </summary>
        private void PopulateDm32XDevices(string xmlPath)
        {
            XDocument dm32XDeviceXml;
            const string _DM32X_DEVICE_XML_FILENAME = "Devices_DM32X.xml";

            var filename = Path.Combine(xmlPath, _DM32X_DEVICE_XML_FILENAME);

            using (System.IO.StreamReader sr = new System.IO.StreamReader(Android.App.Application.Context.Assets.Open(filename)))
            {
                string fileData = sr.ReadToEnd();
                dm32XDeviceXml = XDocument.Parse(fileData);
            }

            var task = Task.Run<List<Device>>(() =>
            {
                return GetDevices(dm32XDeviceXml);
            });

            task.Wait(2000);

            if (task.Result != null && task.Result.Count > 0)
            {
                AllDM32XDevices.Clear();
                foreach (Device d in task.Result)
                {
                    AllDM32XDevices.Add(d);
                }
                Logger.LogDebugMessage("DM32Manager.Droid.PopulateDm32XDevices - complete");
            }
            else
            {
                Logger.LogDebugMessage("DM32Manager.Droid.PopulateDm32XDevices - Error reading Devices_DM32X.xml");
                return;
            }
        }

        private string GetIPAddressFromUDPResponse(string response)
        {
            string ip = "0.0.0.0";
            string[] lines = response.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 0 || lines[0].Length < 10)
            {
                return ip;
            }
            Match m = _ipRegex.Match(lines[0], 10);
            if (m.Success)
            {
                ip = m.Groups[0].Value;
            }

            return ip;
        }

        private DM32Gauge ParseDiscoverResponse(string response)
        {
            string[] lines = response.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            string ip = string.Empty;
            if (lines.Length == 0 || lines[0].Length < 11)
            {
                Logger.LogDebugMessage("DM32Manager.Droid.ParseDiscoverResponse - Malformed discovery response");
                return null;
            }
            string serial = lines[0].Substring(5, 6);

            // Unlike GetIPAddressFromUDPResponse, this search starts at the beginning of the line.
            Match m = _ipRegex.Match(lines[0]);
            if (m.Success)
            {
                ip = m.Groups[0].Value;
            }
            else
                ip = "0.0.0.0";

            DM32Gauge gauge = new DM32Gauge(DM32ClientType.DM32TcpClient, this, serial, ip);
            return gauge;
        }

        /// <summary>
        /// The port is the text after the last '-': with no '-' it stays -1, and with non-numeric
        /// text TryParse sets it to 0. For "DM32X 654321-5000" the serial is "654321" (characters 6
        /// through 11, so the reply needs at least 12 characters) and the port is 5000. A LAUNCHING
        /// reply gets the default DM32X serial and skips the length check.
        /// </summary>
        private DM32XGauge ParseDiscoverResponse_DM32X(string response, string ipAddress)
        {
            Logger.LogDebugMessage("DM32Manager.Droid.ParseDiscoverResponse_DM32X(" + response + ", " + ipAddress + ")");

            string serial;

            int port = -1;

            int pos = response.LastIndexOf("-") + 1;
            if (pos > 0)
            {
                string portString = response.Substring(pos);
                int.TryParse(portString, out port);
            }

            if (response.Contains("LAUNCHING"))
            {
                serial = DM32GaugeBase.DM32XDefaultSerialNumber;
                Logger.LogDebugMessage("DM32Manager.Droid.ParseDiscoverResponse_DM32X - DM32X Gauge App is launching");
            }
            else
            {
                if (response.Length < 12)
                {
                    Logger.LogDebugMessage("DM32Manager.Droid.ParseDiscoverResponse_DM32X - Malformed discovery response");
                    return null;
                }
                serial = response.Substring(6, 6);
            }

            if (IPAddressesInUse.Contains(ipAddress))
            {
                ipAddress = "0.0.0.0";
            }

            DM32XGauge gauge = new DM32XGauge(this, serial, ipAddress, port);
            return gauge;
        }

        /// <summary>
        /// Handles one received datagram, then re-arms the receive on the same args, so each socket
        /// keeps collecting replies until it is disposed. A completion with an error disposes the
        /// args, which ends that socket's loop.
        /// </summary>
        private void ReceiveFromComplete(object sender, SocketAsyncEventArgs e)
        {
            if (e.SocketError == SocketError.Success)
            {
                // Payloads of four bytes or fewer, no longer than the probe, are skipped but still
                // re-arm the receive.
                if (e.BytesTransferred > 4)
                {
                    string result = Encoding.UTF8.GetString(e.Buffer, e.Offset, e.BytesTransferred);

                    // A reply is treated as DM32X when its text, once trimmed, starts with
                    // "DM32X"; other replies carry their address in the text itself.
                    bool dm32X = result.Trim().StartsWith("DM32X");
                    string sourceIp;

                    if (dm32X)
                    {
                        Logger.LogDebugMessage("DM32Manager.Droid.ReceiveFromComplete() - Found DM32X gauge");

                        if (e.RemoteEndPoint is IPEndPoint remoteIpEndPoint)
                        {
                            sourceIp = remoteIpEndPoint.Address.ToString();
                        }
                        else
                        {
                            var remoteEp = e.RemoteEndPoint.ToString();
                            sourceIp = remoteEp.Substring(0, remoteEp.IndexOf(":"));
                        }
                    }
                    else
                    {
                        sourceIp = GetIPAddressFromUDPResponse(result);
                    }

                    // The address is recorded before parsing, so a reply that fails to parse still
                    // blocks later replies from the same address in this discovery.
                    if (!_ipAddressesConnectionInProgress.Contains(sourceIp))
                    {
                        _ipAddressesConnectionInProgress.Add(sourceIp);
                        DM32Gauge gauge;
                        if (dm32X)
                        {
                            gauge = ParseDiscoverResponse_DM32X(result, sourceIp);
                        }
                        else
                        {
                            gauge = ParseDiscoverResponse(result);
                        }
                        // Only a gauge with a real address is counted and added to the managed
                        // list.
                        if (gauge != null && gauge.ConnectionName != "0.0.0.0")
                        {
                            _udpResponseCount++;
                            Logger.LogDebugMessage("DM32Manager.Droid.ReceiveFromComplete() - Found TCP gauge " + gauge.SerialNumber + " at " + gauge.ConnectionName);
                            AddGaugeToManagedList(gauge);
                        }
                    }
                }

                // UserToken holds the socket that DiscoverTcpGauges stored on the send args, which
                // are now reused for receiving.
                var socket = e.UserToken as Socket;
                if (socket != null)
                {
                    try
                    {
                        // Re-arms the receive on the same args (a UDP socket is never Connected);
                        // Dispose in DiscoverTcpGauges makes the next call fail or complete with
                        // an error, which ends the loop.
                        if (!socket.ReceiveFromAsync(e))
                        {
                            ReceiveFromComplete(socket, e);
                        }
                    }

                    catch (Exception ex)
                    {
                        // The args are released because no further receive will use them.
                        e.Dispose();
                        Logger.LogDebugMessage("DM32Manager.Droid.ReceivefromComplete() - EXCEPTION CAUGHT: " + ex.Message);
                    }
                }

            }
            else
                e.Dispose();
        }

        /// <summary>
        /// Runs once the broadcast is sent: it signals the waiting worker, then reuses the same
        /// args to receive replies into a fresh 160-byte buffer. RemoteEndPoint still holds the
        /// broadcast endpoint, which ReceiveFromAsync requires to be set. After this, Completed
        /// fires both handlers, and this one ignores receive completions because LastOperation is
        /// then ReceiveFrom.
        /// </summary>
        private void SendToComplete(object sender, SocketAsyncEventArgs e)
        {
            if (e.SocketError == SocketError.Success && e.LastOperation == SocketAsyncOperation.SendTo)
            {
                // Dispose may already have closed the event, and calling Set on a closed handle
                // throws.
                if (!_sendtoDone.SafeWaitHandle.IsClosed)
                {
                    _sendtoDone.Set();
                }
                // Serializes buffer setup and the first receive across completions from the
                // parallel sockets.
                lock (_sendSync)
                {
                    byte[] receivebuf = new byte[160];
                    e.SetBuffer(receivebuf, 0, receivebuf.Length);
                    e.Completed += ReceiveFromComplete;

                    if (e.UserToken is Socket socket && !socket.ReceiveFromAsync(e))
                    {
                        ReceiveFromComplete(socket, e);
                    }
                }
            }
        }

        /// <summary>
        /// Blocks the caller for the 10-second reply window, plus up to 2 seconds per address for
        /// the sends. The _discoverSync lock lets only one discovery run at a time. Replies arrive
        /// on socket callbacks during the pause, and disposing the sockets afterwards ends their
        /// receive loops. The completion event reports all managed gauges, not only the new ones.
        /// </summary>
        protected override void DiscoverTcpGauges(bool fullRefresh)
        {
            if (!IsAuthorized())
            {
                throw new Exception("Invalid API key detected. API use not authorized.");
            }

            lock (_discoverSync)
            {
                if (fullRefresh)
                {
                    // Iterates backwards because each removal shrinks ManagedGauges.
                    for (int i = ManagedGauges.Count - 1; i >= 0; i--)
                    {
                        RemoveGaugeFromManagedList(ManagedGauges[i]);
                    }
                }

                _ipAddressesConnectionInProgress.Clear();

                List<Socket> sockets = new List<Socket>();
                _udpResponseCount = 0;
                _sendtoDone = new AutoResetEvent(false);
                // Sent unchanged as the payload of every broadcast.
                byte[] magicPacket = new byte[] { 0x00, 0x00, 0x00, 0xF6 };

                List<IPAddress> allIpAddresses = GetAllIpAddresses();

                // The loop bodies run concurrently, one socket per local IPv4 address; binding to
                // port 0 picks a free local port, on which that socket then receives the replies.
                Parallel.ForEach(allIpAddresses, ipAddress =>
                {
                    Logger.LogDebugMessage($"DM32Manager.Droid.DiscoverTcpGauges - Broadcasting on IP address: {ipAddress}");
                    Socket socket = null;
                    try
                    {
                        socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
                        {
                            EnableBroadcast = true
                        };
                        // The list is locked because the parallel bodies add to it concurrently;
                        // the socket is added before Bind so it is disposed later even if the
                        // setup below throws.
                        lock (sockets)
                            sockets.Add(socket);
                        socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                        EndPoint local = new IPEndPoint(ipAddress, 0);
                        socket.Bind(local);

                        // Every probe goes to the limited broadcast address on UDP port 30303.
                        EndPoint endpointDirect = new IPEndPoint(IPAddress.Broadcast, 30303);

                        var sendArgs = new SocketAsyncEventArgs();
                        sendArgs.SetBuffer(magicPacket, 0, magicPacket.Length);
                        sendArgs.RemoteEndPoint = endpointDirect;

                        sendArgs.UserToken = socket;

                        sendArgs.Completed += SendToComplete;

                        // SendToAsync returns false when it finishes synchronously, and in that
                        // case Completed does not fire, so the handler is called directly.
                        if (!socket.SendToAsync(sendArgs))
                        {
                            SendToComplete(socket, sendArgs);
                        }

                        if (!_sendtoDone.SafeWaitHandle.IsClosed)
                        {
                            // Waits at most 2000 ms; because each Set releases only one waiter, a
                            // worker can be released by another socket's send.
                            _sendtoDone.WaitOne(2000, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogDebugMessage("DM32Manager.Droid.DiscoverTcpGauges - EXCEPTION CAUGHT: " + ex.Message);
                    }
                });

                // Replies are gathered by the callbacks during this fixed wait, and
                // _udpResponseCount is read only after it.
                Pause(10000);

                if (_udpResponseCount == 0)
                {
                    Logger.LogDebugMessage("DM32Manager.Droid.DiscoverTcpGauges - No network gauges found.");
                }
                else
                {
                    Logger.LogDebugMessage($"DM32Manager.Droid.DiscoverTcpGauges - Discovered {_udpResponseCount} network gauges.");
                }


                // Disposing the sockets makes each pending receive fail, which ends the
                // ReceiveFromComplete loops.
                foreach (Socket socket in sockets)
                {
                    socket?.Dispose();
                }


                int managedGaugesCount = 0;
                // Counted under the managed-gauge lock so the value is not read while the list is
                // being changed.
                lock (_managedGaugesLocker)
                {
                    managedGaugesCount = ManagedGauges.Count;
                }

                OnGaugeDiscoveryCompleted(new GaugeDiscoveryCompletedEventArgs(managedGaugesCount));
            }
        }

        /// <summary>
        /// Runs the blocking discovery on the thread pool so the caller is not held for the reply
        /// window.
        /// </summary>
        protected override async Task DiscoverTcpGaugesAsync(bool fullRefresh)
        {
            await Task.Run(() => { DiscoverTcpGauges(fullRefresh); });
        }
        /// <summary>
        /// Blocks the current thread for the given time on an event that nothing sets, so it always
        /// waits the full timeout.
        /// </summary>
        private void Pause(int milliseconds)
        {
            AutoResetEvent pause = new AutoResetEvent(false);
            pause.WaitOne(milliseconds);
        }
        #endregion Internal Methods


        #region Public Instance Methods
        /// <summary>
        /// Rejects an empty address, a non-positive port and port 23, then creates and connects a
        /// DM32X gauge. It throws if the key is not authorized, starts the monitor only when the
        /// connection succeeds, and returns the gauge through the out parameter even when the
        /// connection fails.
        /// </summary>
        public bool DM32XTcpConnect(string ipAddress, int port, string serialNumber, out DM32XGauge dm32X)
        {
            if (string.IsNullOrEmpty(ipAddress))
            {
                throw new ArgumentNullException("ipAddress");
            }
            if (port <= 0 || port == 23)
            {
                throw new ArgumentException(string.Format("Invalid port: {0}", port));
            }

            Logger.LogDebugMessage($"DM32Manager.Droid.DM32XTcpConnect({ipAddress}, {port})");

            DM32XGauge c = CreateDM32XTCPGauge(ipAddress, port, serialNumber);
            bool status = ConnectGauge(c);
            if (status)
            {
                Monitor.Start();
            }
            dm32X = c;
            return status;
        }
        #endregion Public Methods


        #region Internal Methods
        protected override DM32GaugeBase CreateTCPGauge(string targetIP)
        {
            if (!IsAuthorized())
            {
                throw new Exception("Invalid API key detected. API use not authorized.");
            }

            // Created with an empty serial number; the target address becomes the connection name.
            return new DM32Gauge(DM32ClientType.DM32TcpClient, this, "", targetIP);
        }

        private DM32XGauge CreateDM32XTCPGauge(string ipAddress, int port, string serialNumber)
        {
            if (!IsAuthorized())
            {
                throw new Exception("Invalid API key detected. API use not authorized.");
            }

            Logger.LogDebugMessage($"DM32Manager.Droid.CreateDM32XTCPGauge({ipAddress}, {port})");

            return new DM32XGauge(this, serialNumber, ipAddress, port);

        }

        #region PropertyChanged Event
        public override event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the handler at the time of raising and posts the invocation asynchronously to
        /// AndroidSyncContext, so SetAndroidSyncContext must be called before any property change
        /// is raised.
        /// </summary>
        protected override void RaisePropertyChanged(string name)
        {
            var propertyChanged = PropertyChanged;
            AndroidSyncContext.Post(_ => propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)), null);
        }
        #endregion


        #region IDisposable Interface
        protected override void Dispose(bool disposing)
        {
            Logger?.LogDebugMessage($"DM32Manager.Droid.Dispose(disposing: {disposing})");

            if (disposing)
            {
                // The discovery event exists only after the first DiscoverTcpGauges call, and it
                // is disposed only while its handle is still open.
                if (_sendtoDone != null)
                {
                    if (!_sendtoDone.SafeWaitHandle.IsClosed)
                    {
                        _sendtoDone.Dispose();
                    }
                }
                // Base cleanup runs only when disposing is true.
                base.Dispose(disposing);
            }
        }
        #endregion IDisposable Interface
        #endregion Internal Methods

    }
}
