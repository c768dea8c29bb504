/*
 * Wraps the app-wide DM32Manager in one shared instance that connects, disconnects, discovers and
 * disposes gauges and keeps other parts of the app told of the active gauge's connection state.
 * Connect requests are routed by gauge kind: simulated gauges go by serial number, DM32X gauges by
 * address, port and serial, and any other gauge by an IP-style connection name. A successful
 * connect starts a background loop that polls the active gauge every 1.5 seconds and broadcasts a
 * GaugeConnectionStateChangedMessage through the MVVM Light messenger when the state changes.
 * Disconnect paths stop that loop. An OnlineStatusMessage raises _networkStatusUpdating while the
 * active gauge is probed, and the discover, connect and disconnect entry points refuse to act
 * while it is set.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DM32SDK.Droid;
using DM32SDKBase;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using IDMGaugeLib;
using rCloud.Common;
using rCloud.Model;
using rCloud.ViewModel;

namespace rCloud.DataManagement
{
    public sealed class GaugeConnectionManager : IDisposable
    {
        /// <summary>
        /// Set by OnlineStatusChangedAsync for the length of a gauge probe. Discover, connect and
        /// disconnect calls return early while it is true, so they do not touch the gauge link
        /// during the probe.
        /// </summary>
        private bool _networkStatusUpdating = false;
        /// <summary>
        /// Keeps TestGaugeConnection from running inside itself: a second call made while a probe
        /// is under way returns at once.
        /// </summary>
        private bool _isCheckingGaugeConnectionState = false;

        private const string CLASSNAME = "GaugeConnectionManager";
        /// <summary>
        /// Read on each access from the application's shared manager, so every static method works
        /// on the same managed gauge list.
        /// </summary>
        static private DM32Manager GaugeManager
        {
            get { return rCloudMobile.Droid.App.GaugeManager; }
        }
        /// <summary>
        /// Both flags are false when ActiveGauge is null, which includes the DM32X Android case.
        /// </summary>
        static public bool IsGaugeConnected => ActiveGauge?.IsConnected ?? false;
        static public bool IsGaugeReconnecting => ActiveGauge?.Reconnecting ?? false;
        static public IDMGauge ActiveGauge
        {
            get { 
                // In a DM32X Android build no gauge is reported as active, so the monitor loop
                // reads Unknown there.
                if (rCloudMobile.Droid.App.IsDM32XAndroid) {
                    return null;
                }
                // Takes the first managed gauge that is connected or reconnecting. It returns null
                // when no gauge is in either state.
                return (DM32Gauge)GaugeManager.ManagedGauges.FirstOrDefault(g => (g.IsConnected || g.Reconnecting));
            }
        }

        #region Connection Monitor Properties
        /// <summary>
        /// Background loop started by StartConnectionMonitor. Its source is replaced on each start
        /// and cancelled by StopConnectionMonitor.
        /// </summary>
        private Task _monitorTask;
        private CancellationTokenSource _monitorCts;
        /// <summary>
        /// Last state broadcast by the monitor. It starts as Unknown, so a first reading of Unknown
        /// sends no message.
        /// </summary>
        private DM32ClientConnectionState _activeGaugeConnectionState;
        #endregion

        /// <summary>
        /// Created eagerly, so the online-status registration in the constructor is in place from
        /// the first use of the class.
        /// </summary>
        static private readonly GaugeConnectionManager _instance = new GaugeConnectionManager();
        /// <summary>
        /// Set when CheckGaugeConnection begins its loop and cleared by StopConnectionMonitor.
        /// StartConnectionMonitor checks it before starting another loop.
        /// </summary>
        private bool _connectionMonitorRunning = false;
        private bool disposedValue;

        private readonly Regex _ipRegex = new Regex(@"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\b");
        /// <summary>
        /// Allows one online-status handler at a time.
        /// </summary>
        private readonly SemaphoreSlim _onlineStatusSemaphore = new SemaphoreSlim(1, 1);
        private readonly object _messageLocker = new object();

        private GaugeConnectionManager()
        {
            // Each OnlineStatusMessage starts its own asynchronous handler. The semaphore inside
            // the handler puts overlapping handlers in order.
            Messenger.Default.Register<OnlineStatusMessage>(this, async (handler) => { await OnlineStatusChangedAsync(); });
        }

        static public GaugeConnectionManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// While a network-status update runs, this returns an already completed task instead of
        /// starting discovery.
        /// </summary>
        internal static Task DiscoverGaugesAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.DiscoverGaugesAsync()");
            if (Instance._networkStatusUpdating)
            {
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.DiscoverGaugesAsync - Network status update in progress. Aborting.");
                return Task.FromResult(0);
            }
            return GaugeManager.DiscoverGaugesAsync();
        }

        /// <summary>
        /// Routes the gauge to the connector for its kind and returns false during a network-status
        /// update. The chosen connector also checks that flag itself.
        /// </summary>
        internal static bool ConnectGauge(DM32GaugeBase gauge)
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.ConnectGauge(gauge:" + gauge.SerialNumber + ", " + gauge.ConnectionName + ")");
            if (Instance._networkStatusUpdating)
            {
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.ConnectGauge - Network status update in progress. Aborting.");
                return false;
            }

            bool connected = false;

            if (gauge is SimulatedDM32Gauge simGauge)
            {
                connected = ConnectSimulatedGauge((SimulatedDM32Gauge)gauge);
            }
            else if (gauge is DM32XGauge dmgauge) 
            {
                // A DM32X gauge is connected by connection name, TCP port and serial number. Every
                // other non-simulated gauge is connected by connection name alone, which must
                // contain an IP address.
                connected = ConnectDM32XGauge(dmgauge.ConnectionName, dmgauge.TcpPort, dmgauge.SerialNumber);
            }
            else 
            {
                connected = ConnectGaugeIp(gauge.ConnectionName);
            }

            if (connected)
            {
                // Only non-DM32X gauges get their display locked here. The simulated and IP
                // connectors also lock the display of the instance they find in the managed list.
                if (!gauge.IsDM32X) {
                    gauge.SetDisplayLock(true);
                }
                // This can be called when a connector has already started the monitor. The running
                // flag makes the repeat call log and return.
                Instance.StartConnectionMonitor();
            }
            return connected;
        }

        /// <summary>
        /// Tries three cases in order. A serial number found by the lookup with true counts as
        /// success with no further work. A serial number already in the managed list is
        /// reconnected. Otherwise the passed gauge is connected as a new one.
        /// </summary>
        internal static bool ConnectSimulatedGauge(SimulatedDM32Gauge gauge)
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.ConnectSimulatedGauge()");
            if (Instance._networkStatusUpdating)
            {
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.ConnectSimulatedGauge - Network status update in progress. Aborting.");
                return false;
            }
            bool gaugeConnected;
            try
            {
                string gaugeSerial = gauge.SerialNumber;
                DM32GaugeBase alreadyConnectedGauge = GaugeManager.FindGaugeBySerialNumber(gaugeSerial, true);
                if (alreadyConnectedGauge != null)
                {
                    gaugeConnected = true;
                }
                else
                {
                    DM32GaugeBase alreadyManagedGauge = GaugeManager.FindGaugeBySerialNumber(gaugeSerial);
                    if (alreadyManagedGauge != null)
                    {
                        // ...if already in managed list...
                        gaugeConnected = GaugeManager.ConnectGauge(alreadyManagedGauge);
                    }
                    else
                    {
                        // ...new one so connect...
                        gaugeConnected = GaugeManager.ConnectGauge(gauge);
                    }
                    // After a new connection, the manager's gauge monitor is stopped, the managed
                    // instance is looked up again by serial so its display is locked, and the
                    // connection monitor is started. The already-connected case does none of
                    // these.
                    if (gaugeConnected) {
                        // stop monitoring / looking for gauges after connected
                        GaugeManager.Monitor.Stop();

                        DM32GaugeBase connectedGauge = GaugeManager.FindGaugeBySerialNumber(gaugeSerial);
                        if (connectedGauge != null)
                        {
                            connectedGauge.SetDisplayLock(true);
                        }

                        Instance.StartConnectionMonitor();
                    }
                }
            }
            catch (Exception e)
            {
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.ConnectSimulatedGauge - Exception caught: " + e.Message + ".");

                // On any exception, a gauge found for this serial by the lookup with true is
                // disconnected so no half-made connection is left, and the method reports failure.
                DM32GaugeBase alreadyConnectedGauge = GaugeManager.FindGaugeBySerialNumber(gauge.SerialNumber, true);
                if (alreadyConnectedGauge != null)
                {
                    GaugeManager.DisconnectGauge(alreadyConnectedGauge);
                }
                gaugeConnected = false;
            }
            return gaugeConnected;
        }

        internal static bool ConnectGaugeIp(string ipaddress)
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.ConnectGaugeIp(ipaddress:" + ipaddress + ")");
            if (Instance._networkStatusUpdating)
            {
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.ConnectGaugeIp - Network status update in progress. Aborting.");
                return false;
            }
            
            // Only checks that a dotted-quad appears somewhere in the text. The lookups and
            // TcpConnect below use the whole string, not just the matched part.
            Group match = Instance._ipRegex.Match(ipaddress);
            if (!match.Success)
            {
                return false; // fail fast, an IP address is needed
            }

            bool gaugeConnected = false;

            // A connection name found by the lookup with true counts as connected. It returns true
            // without locking the display or starting the monitor.
            if (GaugeManager.FindGaugeByConnectionName(ipaddress, true) != null)
            {
                gaugeConnected = true;
            } 
            else 
            { 
                DM32GaugeBase alreadyManagedGauge = GaugeManager.FindGaugeByConnectionName(ipaddress);
                // see if its already in the managed list
                if (alreadyManagedGauge != null) 
                {
                    gaugeConnected = GaugeManager.ConnectGauge(alreadyManagedGauge);
                }  
                else 
                {
                    // not already managed, so connect it..
                    gaugeConnected = GaugeManager.TcpConnect(ipaddress);
                }

                if (gaugeConnected) 
                {
                    // and mark it as a connected gauge
                    DM32GaugeBase connectedGauge = GaugeManager.FindGaugeByConnectionName(ipaddress);
                    if (connectedGauge != null)
                    {
                        connectedGauge.SetDisplayLock(true);
                    }

                    Instance.StartConnectionMonitor();
                }
            }
            return gaugeConnected;
        }

        internal static bool ConnectDM32XGauge(string ipAddress, int port, string dm32xSerial) 
        {
            rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.ConnectDM32XGauge(ipAddress:{ipAddress}, port: {port})");
            if (Instance._networkStatusUpdating)
            {
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.ConnectDM32XGauge - Network status update in progress. Aborting.");
                return false;
            }
            bool gaugeConnected;
            // An existing connection is matched by serial number and counts as success without
            // starting the monitor. The address is not checked in that case.
            if (GaugeManager.FindGaugeBySerialNumber(dm32xSerial, true) != null)
            {
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.ConnectDM32XGauge - Found alreadyConnectedGauge (" + dm32xSerial + "), returning gaugeConnected = true");
                gaugeConnected = true;
            }
            else
            {
                // A managed entry that is not a DM32XGauge becomes null here, so it is treated as
                // not managed.
                DM32XGauge alreadyManagedDM32X = GaugeManager.FindGaugeByConnectionName(ipAddress, false, true) as DM32XGauge;
                DM32XGauge connectedGauge = null;


                // see if its already in the managed list
                if (alreadyManagedDM32X != null && !alreadyManagedDM32X.IsConnected)
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.ConnectDM32XGauge - Gauge found in ManagedGauges, alreadyManagedDM32X = DM32X (version: {alreadyManagedDM32X.FirmwareVersion}) at {ipAddress}:{port}.");

                    gaugeConnected = GaugeManager.ConnectGauge(alreadyManagedDM32X);
                    if (gaugeConnected) {
                        connectedGauge = alreadyManagedDM32X;
                    }
                }
                else
                {
                    // not already managed, so connect it..
                    rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.ConnectDM32XGauge - Gauge not found in ManagedGauges, calling GaugeManager.DM32XTcpConnect({ipAddress}, {port}).");
                    gaugeConnected = GaugeManager.DM32XTcpConnect(ipAddress, port, dm32xSerial, out connectedGauge);
                }

                if (gaugeConnected)
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"GaugeConnectionManager.ConnectDM32XGauge - gaugeConnected is true.");

                    // A connect reported as successful but with no gauge object is turned into a
                    // failure. The monitor is still started after this check in both cases.
                    if (connectedGauge != null) {
                        rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.ConnectDM32XGauge - Connected to DM32X gauge (version: {connectedGauge.FirmwareVersion}) at {ipAddress}:{port}");
                    }
                    else
                    {
                        rCloudMobile.Droid.App.LogDebugMessage($"GaugeConnectionManager.ConnectDM32XGauge - connectedGauge is null, couldn't create DM32X gauge");
                        gaugeConnected = false;
                    }
                    Instance.StartConnectionMonitor();
                }
                else
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"GaugeConnectionManager.ConnectDM32XGauge - DM32X gauge connection failed");
                }

            }
            return gaugeConnected;
        }

        internal static void DisconnectAllGauges()
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.DisconnectAllGauges()");
            if (Instance._networkStatusUpdating)
            {
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.DisconnectAllGauges - Network status update in progress. Aborting.");
                return;
            }

            // Walks the managed list from last to first. Only entries that are DM32Gauge instances
            // are disconnected.
            foreach (DM32GaugeBase dataItem in GaugeManager.ManagedGauges.Reverse())
            {
                if (dataItem is DM32Gauge activeGauge)
                {
                    DisconnectGauge(activeGauge);
                }
            }

            // DisconnectGauge already stops the monitor for each gauge. This call covers a list
            // with no DM32Gauge in it. An early return during a network update leaves the monitor
            // running.
            Instance.StopConnectionMonitor();
        }

        internal static void DisconnectGauge(DM32Gauge gaugeToDisconnect)
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.DisconnectGauge(gaugeToDisconnect:" + gaugeToDisconnect?.SerialNumber + ")");
            // A null gauge returns before the monitor is stopped.
            if (gaugeToDisconnect == null)
            {
                return;
            }
            if (Instance._networkStatusUpdating)
            {
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.DisconnectGauge - Network status update in progress. Aborting.");
                return;
            }
            // The display is unlocked while the gauge is still connected, and then the manager
            // disconnects it. A gauge that is not connected is skipped, but the monitor is stopped
            // anyway.
            if (gaugeToDisconnect.IsConnected)
            {
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.DisconnectGauge - Disconnecting gauge " + gaugeToDisconnect.SerialNumber);
                gaugeToDisconnect.SetDisplayLock(false);
                GaugeManager.DisconnectGauge(gaugeToDisconnect);
            }

            Instance.StopConnectionMonitor();
        }

        private async Task OnlineStatusChangedAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.OnlineStatusChangedAsync()");
            // Each message waits one second and then takes its turn on the semaphore. The update
            // flag is set only after that, so connect calls made during the delay still go ahead.
            await Task.Delay(1000);
            await _onlineStatusSemaphore.WaitAsync();
            _networkStatusUpdating = true;
            try
            {
                // Probes the link only when a gauge is connected or reconnecting. Every exception
                // is caught and logged, so the flag below is cleared on each run.
                if (IsGaugeConnected)
                {
                    TestGaugeConnection(ActiveGauge);
                }
            }
            catch (AggregateException)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"GaugeConnectionManager.OnlineStatusChanged - Gauge connection check task was canceled");
            }
            catch (OperationCanceledException)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"GaugeConnectionManager.OnlineStatusChanged - Gauge connection check task was canceled");
            }
            catch (NullReferenceException ex)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"GaugeConnectionManager.OnlineStatusChanged - Exception caught: {ex.Message}");
            }
            catch (Exception ex)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"GaugeConnectionManager.OnlineStatusChanged - Exception caught: {ex.Message}");
            }
            finally
            {
                _onlineStatusSemaphore.Release();
            }
            _networkStatusUpdating = false;
        }

        /// <summary>
        /// Exercises the link by asking the gauge for its serial number up to four times and
        /// ignores the replies. Exceptions other than the null case here go to the caller, which is
        /// OnlineStatusChangedAsync.
        /// </summary>
        internal void TestGaugeConnection(IDMGauge gauge)
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.TestGaugeConnectionAsync(gauge:" + gauge?.SerialNumber + ")");
            if (_isCheckingGaugeConnectionState)
            {
                return;
            }
            _isCheckingGaugeConnectionState = true;
            for (int i = 0; i < 4; i++)
            {
                // A null gauge is logged once and ends the loop on its first pass.
                if (gauge != null)
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.TestGaugeConnectionAsync - Checking connection: Attempt {i + 1}");
                    try
                    {
                        gauge.GetSerialNumber();
                    } 
                    catch (NullReferenceException) 
                    {
                        if (gauge == null) 
                        {
                            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.TestGaugeConnectionAsync - gauge not found");
                        } else {
                            // A NullReferenceException from a non-null gauge is thrown on to the
                            // caller.
                            throw;
                        }
                        break;
                    }
                }
                else
                {
                    rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.TestGaugeConnectionAsync - gauge not found");
                    break;
                }
            }
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.TestGaugeConnectionAsync - Checking connection: Done");
            _isCheckingGaugeConnectionState = false;
        }

        internal static void DisposeAllGauges()
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.DisposeAllGauges()");
            // Goes through the list by index from the end, disconnecting and then disposing each
            // entry. Unlike the other entry points, this does not check the network-status flag.
            for (int i = GaugeManager.ManagedGauges.Count - 1; i >= 0; i--)
            {
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.DisposeAllGauges - Disposing Gauge: " + GaugeManager.ManagedGauges[i].ConnectionName);
                GaugeManager.DisconnectGauge(GaugeManager.ManagedGauges[i]);
                GaugeManager.ManagedGauges[i].Dispose();
            }
            Instance.StopConnectionMonitor();
        }

        #region Connection Monitor

        private void StartConnectionMonitor()
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.StartConnectionMonitor()");
            if (_connectionMonitorRunning)
            {
                //only start the monitor one time
                rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.StartConnectionMonitor - Already running. Aborting.");
                return;
            }

            // Each start makes a new token source. The same token goes to Task.Run and to the
            // loop, so a source cancelled before the task is scheduled keeps the loop from
            // running.
            _monitorCts = new CancellationTokenSource();
            _monitorTask = Task.Run(() => CheckGaugeConnection(_monitorCts.Token), _monitorCts.Token);
        }
        private void StopConnectionMonitor()
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.StopConnectionMonitor()");
            // Does nothing until a monitor has been started once.
            if ((_monitorCts != null) && (_monitorCts.Token.CanBeCanceled))
            {
                // Cancellation is only requested after three seconds. With a 1.5-second poll, the
                // loop can read the state and broadcast about twice more before it ends.
                _monitorCts.CancelAfter(3000);
                _connectionMonitorRunning = false;
                // The running flag is cleared and the stored state reset at once, so the next loop
                // broadcasts any first reading other than Unknown.
                _activeGaugeConnectionState = DM32ClientConnectionState.Unknown;
            }
        }

        private async Task CheckGaugeConnection(CancellationToken cancelMonitor)
        {
            rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.CheckGaugeConnection()");
            _connectionMonitorRunning = true;
            while (!cancelMonitor.IsCancellationRequested)
            {
                //get gauge connection state from ActiveGauge, if not connected ActiveGauge is null
                var connectionState = EnumHelper.ToDM32ClientConnectionState(ActiveGauge?.GetGaugeConnectionState() ?? GaugeConnectionState.Unknown);

                // Only a change from the last broadcast state sends a message. A steady connection
                // sends nothing.
                if (connectionState != _activeGaugeConnectionState)
                {
                    rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.CheckGaugeConnection() SendConnectionMessage() called.");
                    _activeGaugeConnectionState = connectionState;
                    SendConnectionMessage();                    
                }
                // The delay is not given the token, so the loop sees a cancellation only at its
                // next check, up to 1.5 seconds later.
                await Task.Delay(1500);
            }
        }
        private void SendConnectionMessage()
        {
            // The lock keeps overlapping monitor loops from mixing up the view-model creation and
            // the message sends.
            lock (_messageLocker)
            {
                // Makes sure the three view models exist through SimpleIoc before the message is
                // sent. Each one is created only if the container has not created it yet.
                if (!SimpleIoc.Default.ContainsCreated<EquipmentSetupViewModel>())
                {
                    SimpleIoc.Default.GetInstance<EquipmentSetupViewModel>();
                }
                if (!SimpleIoc.Default.ContainsCreated<AutoTestViewModel>())
                {
                    SimpleIoc.Default.GetInstance<AutoTestViewModel>();
                }
                if (!SimpleIoc.Default.ContainsCreated<ExhaustFanTestViewModel>())
                {
                    SimpleIoc.Default.GetInstance<ExhaustFanTestViewModel>();
                }
                //was the gauge disconnected?
                if (_activeGaugeConnectionState == DM32ClientConnectionState.Disconnected)
                {
                    rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.SendConnectionMessage() send disconnected message.");
                    Messenger.Default.Send(new GaugeConnectionStateChangedMessage(DM32ClientConnectionState.Disconnected));
                }
                else if (_activeGaugeConnectionState == DM32ClientConnectionState.Unknown)
                {
                    rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.SendConnectionMessage() send unknown state message.");
                    Messenger.Default.Send(new GaugeConnectionStateChangedMessage(DM32ClientConnectionState.Unknown));
                }
                else
                {
                    //connection state (ie Connected, Connecting, Reconnecting)
                    rCloudMobile.Droid.App.LogDebugMessage("GaugeConnectionManager.SendConnectionMessage() send connected message.");
                    Messenger.Default.Send(new GaugeConnectionStateChangedMessage(DM32ClientConnectionState.Connected, ActiveGauge));
                }
            }

        }

        #endregion Connection Monitor

        #region IDisposable Support
        /// <summary>
        /// Releases the semaphore and the current token source only once, guarded by disposedValue.
        /// It does not cancel the monitor loop.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _onlineStatusSemaphore?.Dispose();
                    _monitorCts?.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion IDisposable Support
    }
}
