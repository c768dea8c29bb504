using System.Collections.Generic;
using System.Threading.Tasks;
using DM32SDK.Droid;
using DM32SDKBase;
using GaugeStub;
using IDMGaugeLib;
using PrivoMex;
using Range = DM32SDKBase.Range;

namespace Gauge.Tests
{
	/// <summary>Collects the SDK's log.</summary>
	public sealed class ListLogger : IDebugLogger
	{
		public readonly List<string> Messages = new List<string>();
		public void LogDebugMessage(string message) { lock (Messages) Messages.Add(message); }
	}

	/// <summary>
	/// A manager that starts behind the licence check: it sets the log, the UI context, the
	/// device table and the monitor the way Initialize does after a key passes, and loads no key.
	/// </summary>
	public sealed class TestManager : DM32ManagerBase
	{
		public static readonly ListLogger Log = new ListLogger();

		static TestManager()
		{
			foreach (var d in Rig.Devices) { AllDM32Devices.Add(d); AllDM32XDevices.Add(d); }
		}

		public TestManager(bool removeDisconnected = false)
		{
			Logger = Log;
			UIContext = TaskScheduler.Default;
			CreateGaugeMonitor(removeDisconnected);
		}

		protected override DM32GaugeBase CreateTCPGauge(string targetIP) => throw new System.NotSupportedException();
		protected override List<Device> GetDevices(System.Xml.Linq.XDocument devicesXml) => null;
		public override void Initialize(TaskScheduler uiContext, string[] apiKey, string xmlPath, bool removeDisconnected = false, IDebugLogger logger = null) { }
	}

	/// <summary>A gauge reached through DM32GaugeBase and the real TCP client of 009.</summary>
	public sealed class StandInGauge : DM32GaugeBase, IDMGauge
	{
		/// <summary>A DM32X: its own port.</summary>
		public StandInGauge(DM32ManagerBase manager, int port) : base(manager, "", "127.0.0.1", port)
		{
			_gaugeClient = new DM32TcpClientAsync("127.0.0.1", port);
		}

		/// <summary>A DM32 (on its port 23 in the field; here the stand-in's port).</summary>
		public StandInGauge(DM32ManagerBase manager, int port, string serial) : base(DM32ClientType.DM32TcpClient, manager, serial, "127.0.0.1")
		{
			_gaugeClient = new DM32TcpClientAsync("127.0.0.1", port);
		}
	}

	public static class Rig
	{
		/// <summary>The fan table, shared by the app side and the stand-in.</summary>
		public static readonly List<Device> Devices = new List<Device>
		{
			new Device(1, "Generic", "1000", new List<Range>
			{
				new Range("1000", 0, "Open", 0.5, 250, 0, 0, 0, 1, 5),
				new Range("1000", 1, "Ring 1", 0.5, 100, 0, 0, 0, 1, 5),
				new Range("1000", 2, "Ring 2", 0.5, 40, 0, 0, 0, 1, 5)
			}, "1.0.0"),
			new Device(3, "Generic", "Exhaust", new List<Range> { new Range("Exhaust", 0, "Open", 0.5, 20, 0, 0, 0, 1, 1) }, "1.0.0"),
			new Device(5, "Generic", "TrueFlow", new List<Range> { new Range("TrueFlow", 0, "Open", 0.5, 60, 0, 0, 0, 1, 1) }, "1.0.0"),
			new Device(5, "Generic", "TrueFlow", new List<Range> { new Range("TrueFlow", 0, "Open", 0.5, 62, 0, 0, 0, 1, 1) }, "2.0.0")
		};

		static Rig()
		{
			// The TCP client blocks a pool thread per command and wait; tests run side by side.
			System.Threading.ThreadPool.SetMinThreads(64, 64);
		}

		public static GaugeSimulator StartGauge(bool dm32X = false, string serial = "123456") =>
			new GaugeSimulator(new GaugeSettings { SerialNumber = serial, IsDM32X = dm32X, Devices = Devices, DeviceId = 1, RangeId = 0 }).Start();

		/// <summary>Starts a stand-in and connects a gauge to it through the manager.</summary>
		public static StandInGauge Connect(GaugeSimulator sim, DM32ManagerBase manager)
		{
			var gauge = sim.Settings.IsDM32X ? new StandInGauge(manager, sim.Port) : new StandInGauge(manager, sim.Port, "");
			Assert.True(manager.ConnectGauge(gauge));
			return gauge;
		}
	}
}
