/*
 * Keeps the set of gauges an application works with, connects and disconnects them, and answers
 * lookups against two shared device catalogues. TcpConnect and ConnectGauge open a gauge, then
 * pass it to AddGaugeToManagedList and start the GaugeMonitor. DisconnectGauge and
 * RemoveGaugeFromManagedList stop that monitor once no gauge is left connected or managed.
 * ManagedGauges is read under _managedGaugesLocker, while the add and remove methods change it
 * inside tasks run on UIContext. So UIContext must be set, and CreateGaugeMonitor must have run,
 * before any gauge connects. The static device methods choose catalogue entries per device ID by
 * comparing numeric firmware versions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

using PrivoMex;

namespace DM32SDKBase
{
	public abstract class DM32ManagerBase : ObservableObject, IDisposable
	{
		#region Constructor

		protected DM32ManagerBase()
		{
		}

		#endregion Constructor

		#region Public Members

		/// <summary>
		/// Scheduler on which every ManagedGauges and in-use list change from AddGaugeToManagedList
		/// and RemoveGaugeFromManagedList runs; both methods throw InvalidOperationException while
		/// it is null.
		/// </summary>
		public TaskScheduler UIContext;
		/// <summary>
		/// Invariant-culture number format, shared by every instance, for culture-independent
		/// number parsing and formatting.
		/// </summary>
		public static NumberFormatInfo InvariantInfo = CultureInfo.InvariantCulture.NumberFormat;

		private readonly object _discoverSync = new object();
		private readonly object _sendSync = new object();
		protected readonly object _managedGaugesLocker = new object();

		/// <summary>
		/// Guard shared by ConnectGauge and DisconnectGauge: while one of them runs, the other
		/// returns early without acting.
		/// </summary>
		private bool _connecting = false;

		/// <summary>Keeps a record of all configured API keys for this project.</summary>
		protected internal String[] _apiKey;
		protected internal bool _restrictedAccess;


		/// <summary>
		/// Holds one entry per connection name, and per serial number except the DM32X default
		/// serial; AddGaugeToManagedList keeps this by replacing any match.
		/// </summary>
		public virtual ObservableCollection<DM32GaugeBase> ManagedGauges { get; } = new ObservableCollection<DM32GaugeBase>();

		public ObservableCollection<string> IPAddressesInUse { get; } = new ObservableCollection<string>();
		public ObservableCollection<string> SerialPortsInUse { get; } = new ObservableCollection<string>();
		/// <summary>
		/// Static catalogues shared by all manager instances; the device lookup methods below read
		/// only these two collections.
		/// </summary>
		public static ObservableCollection<Device> AllDM32Devices { get; } = new ObservableCollection<Device>();
		public static ObservableCollection<Device> AllDM32XDevices { get; } = new ObservableCollection<Device>();

		#region Gauge Monitor properties

		/// <summary>
		/// Background poller created by CreateGaugeMonitor; ConnectGauge, TcpConnect,
		/// DisconnectGauge and RemoveGaugeFromManagedList call it without a null check.
		/// </summary>
		public GaugeMonitor Monitor;

		#endregion Gauge Monitor properties

		#endregion Public Members

		#region Public Properties

		/// <summary>
		/// Static GetLatestDevice and GetDeviceForFirmware call this without a null check, so it
		/// must be set before they run; the instance LogDebugMessage skips logging when it is null.
		/// </summary>
		public static IDebugLogger Logger { get; protected set; }

		#endregion Public Properties

		#region Public events

		public delegate void GaugeDiscoveryCompletedEventHandler(object sender, GaugeDiscoveryCompletedEventArgs e);
		private GaugeDiscoveryCompletedEventHandler GaugeDiscoveryCompleted;

		protected virtual void OnGaugeDiscoveryCompleted(GaugeDiscoveryCompletedEventArgs e)
		{
			GaugeDiscoveryCompleted?.Invoke(this, e);
		}

		#endregion Public events

		#region Abstract Methods

		protected abstract DM32GaugeBase CreateTCPGauge(string targetIP);

		protected abstract List<Device> GetDevices(XDocument devicesXml);

		public abstract void Initialize(TaskScheduler uiContext, string[] apiKey, string xmlPath, bool removeDisconnected = false, IDebugLogger logger = null);

		#endregion Abstract Methods

		#region Protected/Internal Properties

		private bool _removeDisconnectedGauges;
		protected bool RemoveDisconnectedGauges
		{
			set { _removeDisconnectedGauges = value; }
		}

		#endregion Protected/Internal Properties

		#region Protected/Internal Methods

		/// <summary>
		/// The Contains checks keep each address or port at most once, so repeated adds or removes
		/// of the same name do nothing.
		/// </summary>
		protected internal void AddToIPAddressesInUse(string ipAddress)
		{
			if (!IPAddressesInUse.Contains(ipAddress))
			{
				IPAddressesInUse.Add(ipAddress);
			}
		}

		protected internal void RemoveFromIPAddressesInUse(string ipAddress)
		{
			if (IPAddressesInUse.Contains(ipAddress))
			{
				IPAddressesInUse.Remove(ipAddress);
			}
		}

		protected internal void AddToSerialPortsInUse(string port)
		{
			if (!SerialPortsInUse.Contains(port))
			{
				SerialPortsInUse.Add(port);
			}
		}

		protected internal void RemoveFromSerialPortsInUse(string port)
		{
			if (SerialPortsInUse.Contains(port))
			{
				SerialPortsInUse.Remove(port);
			}
		}

		/// <summary>
		/// Adds or replaces a gauge. The search runs under the lock, and the collection change is
		/// queued as a task on UIContext. The gauge may therefore not be in ManagedGauges yet when
		/// this returns. A null gauge is ignored, but a null UIContext throws first.
		/// </summary>
		protected internal void AddGaugeToManagedList(DM32GaugeBase gauge)
		{
			if (UIContext == null)
			{
				throw new InvalidOperationException("UIContext cannot be null");
			}

			if (gauge == null)
			{
				return;
			}

			LogDebugMessage("DM32ManagerBase.AddGaugeToManagedList(gauge:" + gauge?.SerialNumber + ")");

			DM32GaugeBase matchingGauge = null;

			lock (_managedGaugesLocker)
			{
				if (ManagedGauges.Count > 0)
				{
					for (int i = ManagedGauges.Count - 1; i >= 0; i--)
					{
						try
						{
							// A match is the same connection name, or the same serial number
							// unless the new gauge still carries DM32XDefaultSerialNumber.
							// Unconfigured DM32X units share that default, so they are told apart
							// only by connection name.
							if (ManagedGauges[i].ConnectionName == gauge.ConnectionName || (ManagedGauges[i].SerialNumber == gauge.SerialNumber && gauge.SerialNumber != DM32GaugeBase.DM32XDefaultSerialNumber))
							{
								matchingGauge = ManagedGauges[i];
								break;
							}
						}
						catch
						{
							// An exception while reading an entry ends the search, and the gauge
							// is then added as if no match were found.
							break;
						}
					}
				}
			}
			if (matchingGauge == null)
			{
				lock (_managedGaugesLocker)
				{
					var t = new Task(() =>
					{
						ManagedGauges.Add(gauge);
						if (gauge.Connection == DM32ClientType.Serial)
						{
							AddToSerialPortsInUse(gauge.ConnectionName);
						}
						else
						{
							AddToIPAddressesInUse(gauge.ConnectionName);
						}
					});
					t.Start(UIContext);
				}
			}

			else
			{
				lock (_managedGaugesLocker)
				{
					// Replacement removes the old entry and its address or port, then adds the new
					// gauge and registers its connection name, all in one UI task so observers
					// never see both entries.
					var t = new Task(() =>
					{
						ManagedGauges.Remove(matchingGauge);
						if (matchingGauge.Connection == DM32ClientType.Serial)
						{
							RemoveFromSerialPortsInUse(matchingGauge.ConnectionName);
						}
						else
						{
							RemoveFromIPAddressesInUse(matchingGauge.ConnectionName);
						}

						ManagedGauges.Add(gauge);
						if (gauge.Connection == DM32ClientType.Serial)
						{
							AddToSerialPortsInUse(gauge.ConnectionName);
						}
						else
						{
							AddToIPAddressesInUse(gauge.ConnectionName);
						}
					});
					t.Start(UIContext);
				}
			}
		}

		/// <summary>
		/// Disposes the gauge's client at once, then queues removal of the entry with the same
		/// connection name on UIContext. It stops the monitor when the list holds no gauges at the
		/// time of the check.
		/// </summary>
		protected internal void RemoveGaugeFromManagedList(DM32GaugeBase gauge)
		{
			if (UIContext == null)
			{
				throw new InvalidOperationException("UIContext cannot be null");
			}

			if (gauge == null)
			{
				return;
			}

			LogDebugMessage("DM32ManagerBase.RemoveGaugeFromManagedList(gauge:" + gauge?.SerialNumber + ")");
			gauge.GaugeClient?.Dispose();

			lock (_managedGaugesLocker)
			{
				var match = ManagedGauges.FirstOrDefault((g) => g.ConnectionName == gauge.ConnectionName);
				if (match != null)
				{
					var t = new Task(() =>
					{
						ManagedGauges.Remove(match);
						if (match.Connection == DM32ClientType.Serial)
						{
							SerialPortsInUse.Remove(match.ConnectionName);
						}
						else
						{
							IPAddressesInUse.Remove(match.ConnectionName);
						}
					});
					t.Start(UIContext);
				}

				if (ManagedGauges.Count == 0)
				{
					// Monitor must exist here; it is created only by CreateGaugeMonitor.
					Monitor.Stop();
				}
			}
		}

		#endregion Protected/Internal Methods

		#region Public Methods

		/// <summary>
		/// Attempts to find an added device matching the required ConnectionName and optionally required connection state.
		/// Used when a driver needs to confirm if a gauge is already connected before the connection is re-established, or connected for the first time.
		/// </summary>
		/// <param name="connectionName">ConnectionName to search for.</param>
		/// <param name="connectedOnly">Optional. Only return gauge if it exists and is already connected.</param>
		/// <param name="isDM32X">Optional. Require gauge connection be a DM32X.</param>
		/// <returns>Returns connected DM32GaugeBase, if found and connected, otherwise returns null.</returns>
		public DM32GaugeBase FindGaugeByConnectionName(string connectionName, bool connectedOnly = false, bool isDM32X = false)
		{
			// The two flags narrow the first-match search: connectedOnly adds IsConnected, and
			// isDM32X adds IsDM32X. With both false, any entry with that connection name is
			// returned.
			DM32GaugeBase gauge = null;

			if (connectedOnly)
			{
				lock (_managedGaugesLocker)
				{
					if (isDM32X)
					{
						gauge = ManagedGauges.FirstOrDefault((g) => g.ConnectionName == connectionName && g.IsConnected && g.IsDM32X);
					}
					else
					{
						gauge = ManagedGauges.FirstOrDefault((g) => g.ConnectionName == connectionName && g.IsConnected);
					}
				}
			}
			else
			{
				lock (_managedGaugesLocker)
				{
					if (isDM32X)
					{
						gauge = ManagedGauges.FirstOrDefault((g) => g.ConnectionName == connectionName && g.IsDM32X);
					}
					else
					{
						gauge = ManagedGauges.FirstOrDefault((g) => g.ConnectionName == connectionName);
					}
				}
			}

			return gauge;
		}


		/// <summary>
		/// Attempts to find an added device matching the required serial number and optional connection state.
		/// Used when a driver needs to confirm if a gauge is already connected before the connection is re-established, or connected for the first time.
		/// </summary>
		/// <param name="serialNumber">Serial Number to search for.</param>
		/// <param name="connectedOnly">Optional. Only return gauge if it exists and is already connected.</param>
		/// <returns>Returns connected DM32GaugeBase, if found and connected, otherwise returns null.</returns>
		public DM32GaugeBase FindGaugeBySerialNumber(string serialNumber, bool connectedOnly = false)
		{
			// Serial numbers are not unique for DM32X units left at the default serial, so this
			// returns only the first such entry.
			DM32GaugeBase gauge = null;

			if (connectedOnly)
			{
				lock (_managedGaugesLocker)
				{
					gauge = ManagedGauges.FirstOrDefault((g) => g.SerialNumber == serialNumber && g.IsConnected);
				}
			}
			else
			{
				lock (_managedGaugesLocker)
				{
					gauge = ManagedGauges.FirstOrDefault((g) => g.SerialNumber == serialNumber);
				}
			}

			return gauge;
		}

		protected internal virtual void DiscoverTcpGauges(bool fullRefresh)
		{
			throw new NotImplementedException();
		}

		protected internal virtual Task DiscoverTcpGaugesAsync(bool fullRefresh)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// TCP and Serial each call one discovery method; Both, or any other value, runs serial and
		/// TCP discovery together and completes when both finish. The base discovery methods throw
		/// NotImplementedException, so a subclass must override the ones it uses.
		/// </summary>
		public Task DiscoverGaugesAsync(DM32DiscoverMethod discoverType = DM32DiscoverMethod.TCP, bool fullRefresh = true)
		{
			switch (discoverType)
			{
				case DM32DiscoverMethod.TCP:
					return DiscoverTcpGaugesAsync(fullRefresh);
				case DM32DiscoverMethod.Serial:
					return DiscoverSerialGaugesAsync(fullRefresh);
				default:
					return Task.WhenAll(new []
					{
						DiscoverSerialGaugesAsync(fullRefresh),
						DiscoverTcpGaugesAsync(fullRefresh)
					});
			}
		}


		protected internal virtual Task<int> DiscoverSerialGaugesAsync(bool fullRefresh)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns false without acting when another connect or disconnect is in progress or the
		/// gauge is null. A gauge that is already connected is accepted without calling Connect
		/// again. On success the gauge is queued into ManagedGauges and the monitor started, which
		/// needs Monitor created first.
		/// </summary>
		public bool ConnectGauge(DM32GaugeBase gauge)
		{
			if (_connecting)
			{
				return false;
			}

			if (gauge == null)
			{
				return false;
			}

			LogDebugMessage("DM32ManagerBase.ConnectGauge() - Connecting to '" + gauge?.GetType().Name + "' SerialNumber:'" + gauge?.SerialNumber + "' at '" + gauge?.ConnectionName + "'");

			_connecting = true;

			bool connected = (gauge.IsConnected) ? true : gauge.Connect();

			if (connected)
			{
				LogDebugMessage("DM32ManagerBase.ConnectGauge() - Successfully connected to '" + gauge?.GetType().Name + "' SerialNumber:'" + gauge?.SerialNumber + "' at '" + gauge?.ConnectionName + "'");
				AddGaugeToManagedList(gauge);
				Monitor.Start();
			}
			else
			{
				LogDebugMessage("DM32ManagerBase.ConnectGauge() - Couldn't connect to '" + gauge?.GetType().Name +
								"' SerialNumber:'" + gauge?.SerialNumber + "' at '" + gauge?.ConnectionName + "'");
			}

			// Reset on both the success and failure paths; an exception from Connect would leave
			// it set, and later connect and disconnect calls would then return early.
			_connecting = false;
			return connected;
		}

		/// <summary>
		/// An empty or null address throws ArgumentNullException. An address already held by a
		/// connected managed gauge returns true without creating a new gauge. Otherwise the
		/// subclass factory builds a gauge, and ConnectGauge opens and registers it.
		/// </summary>
		public virtual bool TcpConnect(string targetIP)
		{
			if (string.IsNullOrEmpty(targetIP))
			{
				throw new ArgumentNullException("targetIP");
			}

			lock (_managedGaugesLocker)
			{
				if (ManagedGauges.Any((g) => g.ConnectionName == targetIP && g.IsConnected))
				{
					return true;
				}
			}

			DM32GaugeBase newGauge = CreateTCPGauge(targetIP);

			bool ret = ConnectGauge(newGauge);

			if (ret)
			{
				// ConnectGauge has already started the monitor; Start does nothing when IsRunning
				// is true.
				Monitor.Start();
			}

			return ret;
		}

		/// <summary>
		/// Does nothing for a null or unconnected gauge, or while another connect or disconnect is
		/// running. The gauge stays in ManagedGauges after disconnecting.
		/// </summary>
		public void DisconnectGauge(DM32GaugeBase gauge)
		{
			if (_connecting || gauge == null || !gauge.IsConnected)
			{
				return;
			}

			_connecting = true;
			gauge.Disconnect();

			lock (_managedGaugesLocker)
			{
				// If there are no connected gauges, stop the monitor
				if (!ManagedGauges.Any((g) => g.IsConnected || g.Reconnecting))
				{
					Monitor.Stop();
				}
			}
			_connecting = false;
		}

		/// <summary>
		/// Creates the monitor only once; later calls keep the first monitor and its
		/// removeDisconnected setting.
		/// </summary>
		protected void CreateGaugeMonitor(bool removeDisconnected)
		{
			if (Monitor == null)
			{
				Monitor = new GaugeMonitor(this, removeDisconnected);
			}
		}

		#region Data retrieval & manipulation methods

		/// <summary>
		/// Starts from the newest DM32 entry per ID and adds each newest DM32X entry whose ID is
		/// absent, or whose numeric MinFWVersion is higher. For example, DM32 ID 7 at 100 and DM32X
		/// ID 7 at 150 both stay, while DM32X at 90 is dropped. One ID can therefore appear twice.
		/// </summary>
		public static List<Device> GetLatestDeviceListCombined()
		{
			var dm32Devices = GetLatestDeviceList(false);
			var dm32xDevices = GetLatestDeviceList(true);
			var combinedList = new List<Device>(dm32Devices);

			foreach (var dm32XDevice in dm32xDevices)
			{
				var matchingDM32Devce = combinedList.FirstOrDefault(d => d.ID == dm32XDevice.ID);
				if (matchingDM32Devce != null)
				{
					// If the DM32 version isn't the latest then add the DM32X version
					int dm32XVersion = DM32FirmwareHelpers.GetDM32VersionNumeric(dm32XDevice.MinFWVersion);
					int dm32Version = DM32FirmwareHelpers.GetDM32VersionNumeric(matchingDM32Devce.MinFWVersion);
					if (dm32XVersion > dm32Version)
					{
						combinedList.Add(dm32XDevice);
					}
				}
				else
				{
					combinedList.Add(dm32XDevice);
				}
			}


			return combinedList;
		}

		/// <summary>
		/// Reduces the chosen catalogue to one entry per ID, keeping the highest numeric
		/// MinFWVersion. For ID 5 at 100 and then 120, the 100 entry is replaced. Equal versions
		/// keep the entry seen first.
		/// </summary>
		public static List<Device> GetLatestDeviceList(bool forDM32X)
		{
			List<Device> latestFWList = new List<Device>();

			var deviceList = (forDM32X) ? AllDM32XDevices : AllDM32Devices;

			if (deviceList != null)
			{
				foreach (var device in deviceList)
				{
					int minDeviceFirmwareVersion = DM32FirmwareHelpers.GetDM32VersionNumeric(device.MinFWVersion);

					var matchingDevice = latestFWList.FirstOrDefault(d => d.ID == device.ID);
					if (matchingDevice != null)
					{
						if (minDeviceFirmwareVersion > DM32FirmwareHelpers.GetDM32VersionNumeric(matchingDevice.MinFWVersion))
						{
							latestFWList.Remove(matchingDevice);
							latestFWList.Add(device);
						}
					}
					else
					{
						latestFWList.Add(device);
					}
				}

				// Remove any "1000" entries if a 1000/2000 (DM32X Support) entry exists - 
				if (latestFWList.Any(d => d.Name == "1000/2000"))
				{
					var gauge1000 = latestFWList.FirstOrDefault(d => d.Name == "1000");
					if (gauge1000 != null)
					{
						latestFWList.Remove(gauge1000);
					}
				}
			}

			return latestFWList;
		}

		/// <summary>
		/// Like GetLatestDeviceList, but it first drops entries whose minimum firmware exceeds the
		/// gauge's. With gauge firmware numeric 110 and ID 5 entries at 100 and 120, only the 100
		/// entry qualifies and is kept.
		/// </summary>
		public static List<Device> GetDeviceList(string fwVersion, bool forDM32X)
		{
			int gaugeFirmwareVersion = DM32FirmwareHelpers.GetDM32VersionNumeric(fwVersion);

			List<Device> latestFWCompatibleList = new List<Device>();

			var deviceList = (forDM32X) ? AllDM32XDevices : AllDM32Devices;
			if (deviceList != null)
			{
				foreach (var device in deviceList)
				{
					int minDeviceFirmwareVersion = DM32FirmwareHelpers.GetDM32VersionNumeric(device.MinFWVersion);
					if (minDeviceFirmwareVersion <= gaugeFirmwareVersion)
					{
						var foundDevice = latestFWCompatibleList.FirstOrDefault(d => d.ID == device.ID);
						if (foundDevice != null)
						{
							if (minDeviceFirmwareVersion > DM32FirmwareHelpers.GetDM32VersionNumeric(foundDevice.MinFWVersion))
							{
								latestFWCompatibleList.Remove(foundDevice);
								latestFWCompatibleList.Add(device);
							}
						}
						else
						{
							latestFWCompatibleList.Add(device);
						}
					}
				}

				// Remove any "1000" entries if a 1000/2000 (DM32X Support) entry exists - 
				if (latestFWCompatibleList.Any(d => d.Name == "1000/2000"))
				{
					var gauge1000 = latestFWCompatibleList.FirstOrDefault(d => d.Name == "1000");
					if (gauge1000 != null)
					{
						latestFWCompatibleList.Remove(gauge1000);
					}
				}
			}

			return latestFWCompatibleList;
		}

		/// <summary>
		/// Returns the entry for the model with the highest minimum firmware version. It returns
		/// null if no entry has that name, and throws if the device list is empty.
		/// </summary>
		public static Device GetLatestDevice(string model, bool forDM32X)
		{
			Logger.LogDebugMessage($"{nameof(DM32ManagerBase)}.GetLatestDevice(model:{model}, forDM32X:{forDM32X})");
			Device latestFirmwarevDevice = null;

			var deviceList = (forDM32X) ? AllDM32XDevices : AllDM32Devices;

			// Channge for DM32X versions
			if (forDM32X == true && model == "1000/2000")
			{
				model = "1000";
			}

			if (deviceList == null || deviceList.Count == 0)
			{
				Logger.LogDebugMessage("DM32ManagerBase.GetLatestDevice - ERROR: No devices found");
				throw new InvalidOperationException();
			}

			var devicesFound = deviceList.Where(d => d.Name == model).ToList();
			if (devicesFound.Count > 0)
			{
				foreach (Device d in devicesFound)
				{
					if (latestFirmwarevDevice == null)
					{
						latestFirmwarevDevice = d;
					}
					else
					{
						if (DM32FirmwareHelpers.GetDM32VersionNumeric(latestFirmwarevDevice.MinFWVersion) <
							DM32FirmwareHelpers.GetDM32VersionNumeric(d.MinFWVersion))
						{
							latestFirmwarevDevice = d;
						}
					}
				}
			}

			return latestFirmwarevDevice;
		}

		/// <summary>
		/// Picks, among compatible entries with the given ID, the one with the lowest numeric
		/// MinFWVersion. It returns null when none has that ID, and throws
		/// InvalidOperationException when no entry is compatible at all.
		/// </summary>
		public static Device GetDeviceForFirmware(int deviceId, string firmwareVersion, bool forDM32X)
		{
			Device compatibleDevice = null;

			// Get all firmware compatible devices
			var compatibleList = GetDeviceList(firmwareVersion, forDM32X);

			if (compatibleList == null || compatibleList.Count == 0)
			{
				Logger.LogDebugMessage("DM32ManagerBase.GetDeviceForFirmware - ERROR: No devices found");
				throw new InvalidOperationException("No devices found");
			}

			// Create a list of any matching IDs
			var matchingDevices = compatibleList.Where(d => d.ID == deviceId).ToList();

			// Check the list and determine the MinFWVersion of each item,
			if (matchingDevices.Count > 0)
			{
				foreach (Device d in matchingDevices)
				{
					if (compatibleDevice == null)
					{
						compatibleDevice = d;
					}
					else
					{
						if (DM32FirmwareHelpers.GetDM32VersionNumeric(compatibleDevice.MinFWVersion) >
							DM32FirmwareHelpers.GetDM32VersionNumeric(d.MinFWVersion))
						{
							compatibleDevice = d;
						}
					}
				}
			}
			return compatibleDevice;
		}

		#endregion Data retrieval & manipulation methods

		#endregion Public Methods

		#region Destructor and Dispose

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes each managed gauge from the last index down, then the monitor. The gauges
		/// remain in ManagedGauges.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				lock (_managedGaugesLocker)
				{
					if (ManagedGauges.Count > 0)
					{
						for (int i = ManagedGauges.Count - 1; i >= 0; i--)
						{
							ManagedGauges[i]?.Dispose();
						}
					}
				}
                
				Monitor?.Dispose();
			}
		}

		#endregion Destructor and Dispose

		/// <summary>
		/// Blank messages and a missing Logger are skipped, and exceptions from the logger are
		/// swallowed so logging never breaks the calling code.
		/// </summary>
		protected void LogDebugMessage(string message)
		{
			if (!string.IsNullOrWhiteSpace(message) && Logger != null)
			{
				try
				{
					Logger.LogDebugMessage(message);
				}
				catch (Exception)
				{
					//we don't want a logging exception throwing an exception into our code
				}
			}
		}
	}
}
