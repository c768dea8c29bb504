using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using IDMGaugeLib;

namespace DM32SDKBase
{
	/// <summary>
	/// Base for every gauge: owns the gauge's client, sends each read or write as its opcode
	/// (see DM32Opcodes), parses the reply and keeps the last values. Commands are serialised, as
	/// the monitor and the test loops send at the same time. When a reply is missing, a read
	/// returns the kept (or overridden) value and a write returns false.
	/// </summary>
	public abstract class DM32GaugeBase : ObservableObject, IDisposable
	{
		public static readonly string DM32XDefaultSerialNumber = "500000";

		/// <summary>
		/// Marks a calibration date that has not been read yet.
		/// </summary>
		public static readonly DateTime DefaultCalibrationDate = DateTime.MinValue;

		protected DM32ClientBase _gaugeClient;
		protected DM32ManagerBase _manager;

		private readonly object _sendSync = new object();
		private readonly string _connectionName;
		private bool _isDM32X;
		private bool _displayLock;
		private int _deviceIndex = -1;
		private int _rangeIndex = -1;
		private int _sensorIndex;
		private string _firmwareVersion;
		private List<Device> _devices;
		private double _pressureA;
		private double _pressureB;
		private string _displayA = "";
		private string _displayB = "";

		#region Constructors

		protected DM32GaugeBase(DM32ClientType clientConnection, DM32ManagerBase manager, string serial, string connectionName = null)
		{
			Connection = clientConnection;
			_manager = manager;
			SerialNumber = serial;
			_connectionName = connectionName;
			TcpClientPort = 23;
		}

		protected DM32GaugeBase(DM32ManagerBase manager, string serial, string ipAddress, int port)
			: this(DM32ClientType.DM32TcpClient, manager, serial, ipAddress)
		{
			TcpClientPort = port;
			_isDM32X = port != 23;
		}

		#endregion Constructors

		#region Connection and identity

		public DM32ClientBase GaugeClient => _gaugeClient;
		public DM32ClientType Connection { get; protected set; }

		public virtual string ConnectionName
		{
			get
			{
				var name = _gaugeClient?.ConnectionName;
				return string.IsNullOrEmpty(name) ? _connectionName : name;
			}
		}

		public string ConnectionDisplayName => TcpClientPort == 23 ? ConnectionName : ConnectionName + ":" + TcpClientPort;
		public string SerialNumber { get; protected set; }

		public string FirmwareVersion
		{
			get { return _firmwareVersion; }
			protected set { _firmwareVersion = value; _devices = null; }
		}

		public int DM32FirmwareVersionNumeric => DM32FirmwareHelpers.GetDM32VersionNumeric(FirmwareVersion);
		public bool IsConnected => _gaugeClient?.IsConnected ?? false;
		public bool Reconnecting => _gaugeClient?.Reconnecting ?? false;
		public bool IsInitialized { get; private set; }
		public bool IsDM32X => _isDM32X;
		public bool IsDM32WifiRevG { get; protected set; }
		public bool IsSetPressureActive { get; protected set; }
		public int TcpClientPort { get; }

		/// <summary>
		/// Opens the client and reads serial and firmware, so the managed list can match the gauge
		/// by serial.
		/// </summary>
		internal bool Connect()
		{
			if (_gaugeClient == null || !_gaugeClient.Connect())
			{
				return false;
			}

			GetSerialNumber();
			GetFirmwareVersion();
			IsInitialized = true;
			return true;
		}

		internal void Disconnect()
		{
			_gaugeClient?.Disconnect();
		}

		public virtual void Dispose()
		{
			_gaugeClient?.Dispose();
		}

		public GaugeConnectionState GetGaugeConnectionState()
		{
			GaugeConnectionState state;
			if (_gaugeClient != null && Enum.TryParse(_gaugeClient.ConnectionState.ToString(), out state))
			{
				return state;
			}
			return GaugeConnectionState.Unknown;
		}

		#endregion Connection and identity

		#region Kept state

		public int TimeAvgInterval { get; protected set; }
		public int AutoZeroInterval { get; protected set; }
		public int EnclosureArea { get; protected set; }
		public int EnclosureVolume { get; protected set; }
		public double TargetPressure { get; protected set; }
		public double FanSpeed { get; protected set; }
		public double BaselinePressure { get; protected set; }
		public double EnclosureNValue { get; protected set; }
		public double HoleFlowArea { get; protected set; }
		public double DefaultAtPressure { get; protected set; }
		public bool AutoZeroEnabled { get; protected set; }
		public bool BaselineEnabled { get; protected set; }
		public bool SoundEnabled { get; protected set; }
		public bool AtPressureEnabled { get; protected set; }
		public bool HoldEnabled { get; protected set; }
		public string StaticIPGateway { get; protected set; }
		public string StaticIPAddress { get; protected set; }
		public string StaticIPSubnet { get; protected set; }
		public virtual DateTime CalibrationDate { get; protected set; } = DefaultCalibrationDate;
		public DateTime MfgDate { get; protected set; }
		public Device Device { get; protected set; }
		public Range Range { get; protected set; }
		public DM32DisplayMode DisplayMode { get; protected set; } = DM32DisplayMode.SafeDisplayModes[(int)DM32DisplayMode.DisplayModeEnum.flowCFM50];
		public DM32Unit PressureAModeDisplay { get; protected set; } = DM32Units.PA;
		public StaticIPMode IPMode { get; protected set; }
		public DM32Language Language { get; protected set; }
		public NetworkOperationMode NetworkMode { get; protected set; }
		public DM32PowerDownTime PowerDownTime { get; protected set; }
		public DM32Screen CurrentScreen { get; protected set; }

		/// <summary>
		/// The devices this gauge's firmware supports, worked out when first asked after the
		/// firmware version is known.
		/// </summary>
		public List<Device> Devices
		{
			get
			{
				if (_devices == null || _devices.Count == 0)
				{
					_devices = DM32ManagerBase.GetDeviceList(FirmwareVersion, IsDM32X);
				}
				return _devices;
			}
		}

		public Device FindDevice(int id)
		{
			return Devices.FirstOrDefault(d => d.ID == id);
		}

		public virtual double PressureA => _pressureA;
		public virtual double PressureB => _pressureB;
		public virtual string DisplayA => _displayA;
		public virtual string DisplayB => _displayB;

		/// <summary>
		/// Display mode IDs were renumbered with build 28; a DM32X uses the newer list.
		/// </summary>
		private List<DM32DisplayMode> DisplayModes => IsDM32X || DM32FirmwareVersionNumeric % 1000 >= 28 ? DM32DisplayMode.DisplayModesPostBuild28 : DM32DisplayMode.DisplayModesPreBuild28;

		protected virtual DM32Sensor GetSensorConfiguration()
		{
			return DM32SensorConfigurations.GetDM32Sensor(_sensorIndex);
		}

		#endregion Kept state

		#region Sending

		/// <summary>
		/// Sends one command under the gauge's lock and returns the raw reply, or "" when there is
		/// no client, no reply, or the opcode is one a DM32X does not take.
		/// </summary>
		protected string SendCommand(string opCode, string data = "")
		{
			if (_gaugeClient == null || (IsDM32X && DM32Opcodes.InvalidOpcodesForDM32X.Contains(opCode)))
			{
				return "";
			}

			lock (_sendSync)
			{
				return _gaugeClient.SendCommand(opCode, data) ?? "";
			}
		}

		/// <summary>
		/// The reply text after the echoed opcode, trimmed; null when there is none.
		/// </summary>
		private string Read(string opCode, string data = "")
		{
			var reply = SendCommand(opCode, data);
			var index = reply.IndexOf(opCode, StringComparison.Ordinal);
			if (index < 0)
			{
				return null;
			}
			var value = reply.Substring(index + opCode.Length).Trim();
			return value.Length == 0 ? null : value;
		}

		private bool ReadDouble(string opCode, out double value)
		{
			value = 0;
			var text = Read(opCode);
			return text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		private bool ReadInt(string opCode, out int value)
		{
			value = 0;
			var text = Read(opCode);
			return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		private bool ReadDate(string opCode, out DateTime value)
		{
			value = DefaultCalibrationDate;
			var text = Read(opCode);
			return text != null && DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
		}

		private bool Write(string opCode, string data = "")
		{
			return SendCommand(opCode, data).Contains(opCode);
		}

		private bool Write(string opCode, double value)
		{
			return Write(opCode, value.ToString(CultureInfo.InvariantCulture));
		}

		private static string Flag(bool value) => value ? "1" : "0";

		#endregion Sending

		#region Reads

		public string GetFirmwareVersion()
		{
			var reply = SendCommand(DM32Opcodes.GetFirmwareVersion);
			if (reply.Contains(DM32Opcodes.GetFirmwareVersion))
			{
				_isDM32X |= reply.Contains("DM32X");
				FirmwareVersion = DM32FirmwareHelpers.GetVersionString(reply);
			}
			return FirmwareVersion;
		}

		public string GetSerialNumber()
		{
			var serial = Read(DM32Opcodes.GetSerialNumber);
			if (serial != null)
			{
				SerialNumber = serial;
			}
			return SerialNumber;
		}

		/// <summary>
		/// Replaces the placeholder serial a DM32X gives while it starts up with its own.
		/// </summary>
		public void UpdateDM32XSerialNumber()
		{
			GetSerialNumber();
		}

		public virtual DateTime GetCalibrationDate()
		{
			DateTime date;
			if (ReadDate(DM32Opcodes.GetCalibrationDate, out date)) CalibrationDate = date;
			return CalibrationDate;
		}

		public DateTime GetMfgDate()
		{
			DateTime date;
			if (ReadDate(DM32Opcodes.GetMfgDate, out date)) MfgDate = date;
			return MfgDate;
		}

		public int GetSensorIndex()
		{
			int index;
			if (ReadInt(DM32Opcodes.GetSensorIndex, out index))
			{
				_sensorIndex = index;
				return index;
			}
			return GetSensorConfiguration().Index;
		}

		public int GetDeviceIndex()
		{
			int index;
			if (ReadInt(DM32Opcodes.GetDevice, out index)) _deviceIndex = index;
			else if (Device != null) _deviceIndex = Device.ID;
			return _deviceIndex;
		}

		public Device GetDevice()
		{
			var device = FindDevice(GetDeviceIndex());
			if (device != null) Device = device;
			return Device;
		}

		public int GetRangeIndex()
		{
			int index;
			if (ReadInt(DM32Opcodes.GetRange, out index)) _rangeIndex = index;
			else if (Range != null) _rangeIndex = Range.ID;
			return _rangeIndex;
		}

		public Range GetRange()
		{
			var index = GetRangeIndex();
			var device = Device ?? GetDevice();
			if (device?.Ranges != null && device.Ranges.Count > 0) Range = device.FindRange(index);
			return Range;
		}

		public double GetTargetPressure()
		{
			double value;
			if (ReadDouble(DM32Opcodes.GetTargetPressure, out value)) TargetPressure = value;
			return TargetPressure;
		}

		public double GetCurrentPressureA()
		{
			double value;
			if (ReadDouble(DM32Opcodes.GetPressureA, out value)) _pressureA = value;
			return PressureA;
		}

		public double GetCurrentPressureB()
		{
			double value;
			if (ReadDouble(DM32Opcodes.GetPressureB, out value)) _pressureB = value;
			return PressureB;
		}

		public string GetDisplayA()
		{
			var text = Read(DM32Opcodes.GetDisplayA);
			if (text != null) _displayA = text;
			return DisplayA;
		}

		public string GetDisplayB()
		{
			var text = Read(DM32Opcodes.GetDisplayBValue);
			if (text != null) _displayB = text;
			return DisplayB;
		}

		public double GetFanSpeed()
		{
			double value;
			if (ReadDouble(DM32Opcodes.GetFanSpeed, out value)) FanSpeed = value;
			return FanSpeed;
		}

		public PressureAMode GetPressureAMode()
		{
			int index;
			if (ReadInt(DM32Opcodes.GetPressureAMode, out index) && PressureAModes.GetPressureAMode(index) != null)
			{
				PressureAModeDisplay = PressureAModes.GetPressureAMode(index).Unit;
			}
			return new[] { PressureAModes.Pa, PressureAModes.InWc, PressureAModes.PSF }.First(m => m.Unit == PressureAModeDisplay);
		}

		public int GetPressureAUnits()
		{
			return GetPressureAMode().Index;
		}

		public DM32DisplayMode GetModeDisplay()
		{
			int id;
			if (ReadInt(DM32Opcodes.GetModeDisplay, out id))
			{
				DisplayMode = DisplayModes.FirstOrDefault(m => m.ID == id) ?? DisplayMode;
			}
			return DisplayMode;
		}

		public int GetTimeAveraging()
		{
			int value;
			if (ReadInt(DM32Opcodes.GetTimeAveraging, out value)) TimeAvgInterval = value;
			return TimeAvgInterval;
		}

		public int GetEnclosureArea()
		{
			int value;
			if (ReadInt(DM32Opcodes.GetEnclosureArea, out value)) EnclosureArea = value;
			return EnclosureArea;
		}

		public double GetEnclosureNValue()
		{
			double value;
			if (ReadDouble(DM32Opcodes.GetEnclosureNValue, out value)) EnclosureNValue = value;
			return EnclosureNValue;
		}

		public int GetEnclosureVolume()
		{
			int value;
			if (ReadInt(DM32Opcodes.GetEnclosureVolume, out value)) EnclosureVolume = value;
			return EnclosureVolume;
		}

		public double GetBaselinePressure()
		{
			double value;
			if (ReadDouble(DM32Opcodes.GetBaselinePressure, out value)) BaselinePressure = value;
			return BaselinePressure;
		}

		public bool GetAutoZeroStatus()
		{
			var text = Read(DM32Opcodes.GetAutoZeroStatus);
			if (text != null) AutoZeroEnabled = text == "1";
			return AutoZeroEnabled;
		}

		public int GetAutoZeroInterval()
		{
			int value;
			if (ReadInt(DM32Opcodes.GetAutoZeroInterval, out value)) AutoZeroInterval = value;
			return AutoZeroInterval;
		}

		public bool GetAtPressureStatus()
		{
			var text = Read(DM32Opcodes.GetAtPressureStatus);
			if (text != null) AtPressureEnabled = text == "1";
			return AtPressureEnabled;
		}

		public double GetDefaultAtPressure()
		{
			double value;
			if (ReadDouble(DM32Opcodes.GetDefaultAtPressure, out value)) DefaultAtPressure = value;
			return DefaultAtPressure;
		}

		public virtual bool GetDisplayLock()
		{
			var text = Read(DM32Opcodes.GetDisplayLock);
			if (text != null) _displayLock = text == "1";
			return _displayLock;
		}

		/// <summary>
		/// All live values in one command; DefaultValue when the gauge gives no usable reply.
		/// </summary>
		public virtual ActiveVariableData GetCurrentActiveVariables()
		{
			var text = Read(DM32Opcodes.GetActiveVariables);
			var parts = text?.Split(',');
			if (parts == null || parts.Length < 8)
			{
				return ActiveVariableData.DefaultValue;
			}

			try
			{
				var data = new ActiveVariableData
				{
					SerialNumber = parts[0].Trim(),
					ChAPa = double.Parse(parts[1], CultureInfo.InvariantCulture),
					ChBPa = double.Parse(parts[2], CultureInfo.InvariantCulture),
					FanSpeed = double.Parse(parts[3], CultureInfo.InvariantCulture),
					FanIndex = int.Parse(parts[4], CultureInfo.InvariantCulture),
					RangeIndex = int.Parse(parts[5], CultureInfo.InvariantCulture),
					FlowM3H = double.Parse(parts[6], CultureInfo.InvariantCulture),
					FlowCFM = double.Parse(parts[7], CultureInfo.InvariantCulture),
					Timestamp = DateTime.Now
				};
				_pressureA = data.ChAPa;
				_pressureB = data.ChBPa;
				FanSpeed = data.FanSpeed;
				_deviceIndex = data.FanIndex;
				_rangeIndex = data.RangeIndex;
				return data;
			}
			catch (FormatException)
			{
				return ActiveVariableData.DefaultValue;
			}
		}

		public GaugeProperties GetCurrentGaugeProperties()
		{
			var data = GetCurrentActiveVariables();
			return new GaugeProperties
			{
				SerialNumber = data.SerialNumber,
				ChAPa = data.ChAPa,
				ChBPa = data.ChBPa,
				FanSpeed = data.FanSpeed,
				FanIndex = data.FanIndex,
				RangeIndex = data.RangeIndex,
				FlowCFM = data.FlowCFM
			};
		}

		public virtual void UpdateAllProperties()
		{
			GetFirmwareVersion();
			GetSerialNumber();
			GetCalibrationDate();
			GetMfgDate();
			GetSensorIndex();
			GetDevice();
			GetRange();
			GetTargetPressure();
			GetCurrentPressureA();
			GetPressureAMode();
			GetCurrentPressureB();
			GetDisplayA();
			GetDisplayB();
			GetFanSpeed();
			GetModeDisplay();
			GetTimeAveraging();
			GetDisplayLock();
			GetEnclosureArea();
			GetEnclosureNValue();
			GetEnclosureVolume();
			GetBaselinePressure();
			GetAutoZeroStatus();
			GetAutoZeroInterval();
			GetAtPressureStatus();
			GetDefaultAtPressure();
		}

		#endregion Reads

		#region Writes

		public virtual void DoAutoZero()
		{
			Write(DM32Opcodes.DoAutoZero);
		}

		public virtual bool DisableAutoZero()
		{
			if (!Write(DM32Opcodes.SetAutoZero, Flag(false))) return false;
			AutoZeroEnabled = false;
			return true;
		}

		public virtual bool EnableAutoZero()
		{
			if (!Write(DM32Opcodes.SetAutoZero, Flag(true))) return false;
			AutoZeroEnabled = true;
			return true;
		}

		public virtual bool SetAutoZeroInterval(int seconds)
		{
			if (!Write(DM32Opcodes.SetAutoZeroInterval, seconds)) return false;
			AutoZeroInterval = seconds;
			return true;
		}

		public virtual bool SetBaseline(bool enabled, double baselinePr)
		{
			if (!Write(DM32Opcodes.SetBaseline, Flag(enabled) + "," + baselinePr.ToString(CultureInfo.InvariantCulture))) return false;
			BaselineEnabled = enabled;
			BaselinePressure = baselinePr;
			return true;
		}

		/// <summary>
		/// Choosing a device makes the gauge pick that device's range again, so the range is read
		/// back.
		/// </summary>
		public virtual bool SetDevice(Device device)
		{
			if (device == null || !Write(DM32Opcodes.SetDevice, device.ID)) return false;
			Device = device;
			_deviceIndex = device.ID;
			GetRange();
			return true;
		}

		public virtual bool SetEnclosureArea(int area)
		{
			if (!Write(DM32Opcodes.SetEnclosureArea, area)) return false;
			EnclosureArea = area;
			return true;
		}

		public virtual bool SetEnclosureNValue(double nvalue)
		{
			if (!Write(DM32Opcodes.SetEnclosureNValue, nvalue)) return false;
			EnclosureNValue = nvalue;
			return true;
		}

		public virtual bool SetEnclosureVolume(int volume)
		{
			if (!Write(DM32Opcodes.SetEnclosureVolume, volume)) return false;
			EnclosureVolume = volume;
			return true;
		}

		public virtual bool SetHoleFlowArea(double area)
		{
			if (!Write(DM32Opcodes.SetHoleFlowArea, area)) return false;
			HoleFlowArea = area;
			return true;
		}

		public virtual bool SetIPMode(StaticIPMode mode)
		{
			if (!Write(DM32Opcodes.SetIPMode, (int)mode)) return false;
			IPMode = mode;
			return true;
		}

		public virtual bool SetLanguage(DM32Language language)
		{
			if (language == null || !Write(DM32Opcodes.SetLanguage, language.ID)) return false;
			Language = language;
			return true;
		}

		public virtual bool SetModeDisplay(DM32DisplayMode mode)
		{
			if (mode == null || !Write(DM32Opcodes.SetModeDisplay, mode.ID)) return false;
			DisplayMode = mode;
			return true;
		}

		public virtual bool SetNetworkMode(NetworkOperationMode mode)
		{
			if (!Write(DM32Opcodes.SetNetworkMode, (int)mode)) return false;
			NetworkMode = mode;
			return true;
		}

		public virtual bool SetPowerDownTime(DM32PowerDownTime time)
		{
			if (!Write(DM32Opcodes.SetPowerDownTime, (int)time)) return false;
			PowerDownTime = time;
			return true;
		}

		/// <summary>
		/// Makes the gauge drive the fan to hold channel A at the given pressure.
		/// </summary>
		public virtual bool SetPressure(double pressure)
		{
			if (!Write(DM32Opcodes.SetPressure, pressure)) return false;
			TargetPressure = pressure;
			IsSetPressureActive = true;
			return true;
		}

		public virtual bool SetPressureAMode(PressureAMode mode)
		{
			if (mode == null || !Write(DM32Opcodes.SetPressureAMode, mode.Index)) return false;
			PressureAModeDisplay = mode.Unit;
			return true;
		}

		public virtual bool SetRange(Range range)
		{
			if (range == null || !Write(DM32Opcodes.SetRange, range.ID)) return false;
			Range = range;
			_rangeIndex = range.ID;
			return true;
		}

		public virtual bool SetScreen(DM32Screen screen)
		{
			if (!Write(DM32Opcodes.SetScreen, (int)screen)) return false;
			CurrentScreen = screen;
			return true;
		}

		/// <summary>
		/// Holds the fan at the given speed (percent), ending any set-pressure control.
		/// </summary>
		public virtual bool SetFanSpeed(double fanSpeed)
		{
			if (!Write(DM32Opcodes.SetFanSpeed, fanSpeed)) return false;
			FanSpeed = fanSpeed;
			IsSetPressureActive = false;
			return true;
		}

		public virtual bool SetStaticGateway(string gateway)
		{
			if (!Write(DM32Opcodes.SetStaticGateway, gateway)) return false;
			StaticIPGateway = gateway;
			return true;
		}

		public virtual bool SetStaticIP(string ipAddress)
		{
			if (!Write(DM32Opcodes.SetStaticIP, ipAddress)) return false;
			StaticIPAddress = ipAddress;
			return true;
		}

		public virtual bool SetStaticSubnet(string subnet)
		{
			if (!Write(DM32Opcodes.SetStaticSubnet, subnet)) return false;
			StaticIPSubnet = subnet;
			return true;
		}

		public virtual bool SetTimeAveraging(int seconds)
		{
			if (!Write(DM32Opcodes.SetTimeAveraging, seconds)) return false;
			TimeAvgInterval = seconds;
			return true;
		}

		public virtual bool ToggleSound()
		{
			if (!Write(DM32Opcodes.ToggleSound)) return false;
			SoundEnabled = !SoundEnabled;
			return true;
		}

		public virtual bool ToggleAtPressure()
		{
			if (!Write(DM32Opcodes.ToggleAtPressure)) return false;
			AtPressureEnabled = !AtPressureEnabled;
			return true;
		}

		public virtual bool EnableAtPressure()
		{
			if (!Write(DM32Opcodes.EnableAtPressure)) return false;
			AtPressureEnabled = true;
			return true;
		}

		public virtual bool DisableAtPressure()
		{
			if (!Write(DM32Opcodes.DisableAtPressure)) return false;
			AtPressureEnabled = false;
			return true;
		}

		public virtual bool SetDefaultAtPressure(double atPressure)
		{
			if (!Write(DM32Opcodes.SetDefaultAtPressure, atPressure)) return false;
			DefaultAtPressure = atPressure;
			return true;
		}

		public virtual bool JogSpeed(JogDirection dir)
		{
			return Write(DM32Opcodes.JogSpeed, (int)dir);
		}

		public virtual bool JogPressure(JogDirection dir)
		{
			return Write(DM32Opcodes.JogPressure, (int)dir);
		}

		public virtual bool EnableHold()
		{
			if (!Write(DM32Opcodes.SetHold, Flag(true))) return false;
			HoldEnabled = true;
			return true;
		}

		public virtual bool DisableHold()
		{
			if (!Write(DM32Opcodes.SetHold, Flag(false))) return false;
			HoldEnabled = false;
			return true;
		}

		public virtual bool ToggleHold()
		{
			if (!Write(DM32Opcodes.ToggleHold)) return false;
			HoldEnabled = !HoldEnabled;
			return true;
		}

		public virtual bool EnableSetPressureToZero()
		{
			return Write(DM32Opcodes.SetPressureToZero, Flag(true));
		}

		public virtual bool DisableSetPressureToZero()
		{
			return Write(DM32Opcodes.SetPressureToZero, Flag(false));
		}

		public virtual bool StopFan()
		{
			if (!Write(DM32Opcodes.StopFan)) return false;
			FanSpeed = 0;
			TargetPressure = 0;
			IsSetPressureActive = false;
			return true;
		}

		public virtual bool SetDisplayLock(bool lockState)
		{
			if (!Write(DM32Opcodes.SetDisplayLock, Flag(lockState))) return false;
			_displayLock = lockState;
			return true;
		}

		public bool SetScreen(int screenIndex)
		{
			return SetScreen((DM32Screen)screenIndex);
		}

		public bool SetDeviceIndex(int deviceIndex)
		{
			return SetDevice(FindDevice(deviceIndex));
		}

		public bool SetRangeIndex(int rangeIndex)
		{
			var device = Device ?? GetDevice();
			return device != null && SetRange(device.Ranges?.FirstOrDefault(r => r.ID == rangeIndex));
		}

		public bool SetChannelAUnits(int chAUnits)
		{
			return SetPressureAMode(PressureAModes.GetPressureAMode(chAUnits));
		}

		public bool SetChannelBUnits(int chBUnits)
		{
			return SetModeDisplay(DisplayModes.FirstOrDefault(m => m.ID == chBUnits));
		}

		#endregion Writes
	}
}
