/*
 * Named constants shared across the SDK for gauge screens, result kinds, sensor types, network and
 * Wi-Fi modes, power-down times, jog directions, client connection states, client types and
 * discovery methods. Every member has an explicit number, so reordering members does not change
 * stored or transmitted values.
 */
namespace DM32SDKBase
{
	/// <summary>
	/// Screen numbers run 0 to 60 in steps of one, with none skipped.
	/// </summary>
	public enum DM32Screen
	{
		Splash = 0,
		Calibration = 1,
		Ethernet = 2,
		Devices1 = 3,
		Devices2 = 4,
		Devices3 = 5,
		WiFi = 6,
		Ranges3000 = 7,
		Firmware = 8,
		FirmwareConfirm = 9,
		GaugeManual = 10,
		Mode = 11,
		Mode2 = 12,
		Ranges200 = 13,
		Ranges1000 = 14,
		Ranges2000 = 15,
		Ranges3000SR = 16,
		RangesDuctBlaster = 17,
		RangesModel3_120 = 18,
		RangesModel3_240 = 19,
		RangesModel4 = 20,
		RangesExhaust = 21,
		RangesTrueFlow = 22,
		SetPressure = 23,
		SetSpeed = 24,
		SetEthernetIP = 25,
		Settings = 26,
		Settings2 = 27,
		UserProfile = 28,
		UserProfile2 = 29,
		Keypad1 = 30,
		Keypad2 = 31,
		Keypad3 = 32,
		Keypad4 = 33,
		TimeAveraging = 34,
		Baseline = 35,
		Baseline2 = 36,
		SetSubnetMask = 37,
		SetGateway = 38,
		SetTimeAverage = 39,
		SetEnclosureArea = 40,
		SetEnclosureVolume = 41,
		SetHoleflowArea = 42,
		ChargingRequired = 43,
		Shutdown = 44,
		Settings3 = 45,
		Ranges240 = 46, // New for SR11 Devices (65B)
		Ranges300 = 47,
		SetDefaultAtPressure = 48,
		SetNValue = 49,
		CalibrateConfirm = 50,
		GraphicsTransfer = 51,
		Devices4 = 52,
		Ranges340 = 53, // New for SR11 Devices (65B)
		Ranges350 = 54, // New for SR11 Devices (65B)
		Ranges450 = 55, // New for SR11 Devices (65B)
		Ranges4000 = 56,
		Ranges5000 = 57,
		Ranges6000 = 58,
		Ranges500 = 59,
		RangesFlowBox = 60
	}

	public enum DM32ResultType
	{
		Pressure = 0,
		Flow = 1,
		EqLA = 2,
		EqLA10 = 3,
		EfLA = 4,
		EfLA4 = 5,
		ACH = 6,
		FlowArea = 7,
		EqLA10Area = 8,
		EfLA4Area = 9
	}

	/// <summary>
	/// No member has value 5, so casting 5 gives an unnamed SensorType value.
	/// </summary>
	public enum SensorType
	{
		DM32OLD = 0,
		DM325A = 1,
		DM324A = 2,
		DM3220A = 3,
		DM325H = 4,
		DM3210A = 6,
		DM32X30A = 7
	}

	public enum NetworkOperationMode
	{
		Disabled = 0,
		Ethernet = 1,
		WiFi = 2
	}

	public enum StaticIPMode
	{
		DHCP = 0,
		Static = 1
	}

	/// <summary>
	/// Only the values 1 and 4 are named; any other cast value has no name.
	/// </summary>
	public enum WiFiMode
	{
		Join = 1,
		Create = 4
	}

	public enum DM32PowerDownTime
	{
		OneHour = 0,
		TwoHours = 1,
		QuarterHour = 2,
		HalfHour = 3,
		Off = 4
	}

	/// <summary>
	/// left and right are aliases, so left equals Down (0) and right equals Up (1), and each pair
	/// compares equal.
	/// </summary>
	public enum JogDirection
	{
		Down = 0,
		Up = 1,
		left = Down,
		right = Up
	}

	public enum DM32ClientConnectionState
	{
		Unknown = 0,
		Connected = 1,
		Disconnected = 2,
		Reconnecting = 3,
		CannotReconnect = 4,
		None = 5,
		Faulted = 6,
		Disconnecting = 7,
		NotConnected = 8,
		Attaching = 9,
		Detaching = 10,
		Ready = 11
	}

	public enum DM32ClientType
	{
		TCP = 0,
		Serial = 1,
		DM32TcpClient = 2,
		TcpAsync = 3,
		rPad = 4,
		M32 = 5
	}

	/// <summary>
	/// DM32ManagerBase.DiscoverGaugesAsync treats Both and any unlisted value alike, running serial
	/// and TCP discovery together.
	/// </summary>
	public enum DM32DiscoverMethod
	{
		TCP = 0,
		Serial = 1,
		Both = 2
	}
}
