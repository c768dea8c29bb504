// Stands in for the pressure gauge (DM32 / DM32X) on this machine: serves the TCP command protocol
// that DM32GaugeBase speaks (opcode + data + CRLF; one reply echoing the opcode, then the value and
// the prompt), with the opcode choice of DM32Opcodes, and simulates a fan and two pressure channels.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using DM32SDKBase;
using Range = DM32SDKBase.Range;

namespace GaugeStub
{
	/// <summary>
	/// Settings of one simulated gauge: where it listens and what it is.
	/// </summary>
	public sealed class GaugeSettings
	{
		public string Address { get; set; } = "127.0.0.1";
		/// <summary>TCP port; 0 takes a free one (see <see cref="GaugeSimulator.Port"/>).</summary>
		public int Port { get; set; }
		public string SerialNumber { get; set; } = "123456";
		public bool IsDM32X { get; set; }
		public string FirmwareReply { get; set; }
		public DateTime CalibrationDate { get; set; } = new DateTime(2024, 5, 14);
		public DateTime MfgDate { get; set; } = new DateTime(2020, 1, 6);
		public int SensorIndex { get; set; } = 6;
		/// <summary>The fan devices the gauge knows (the same table the app loads from Devices.xml).</summary>
		public List<Device> Devices { get; set; } = new List<Device>();
		public int DeviceId { get; set; }
		public int RangeId { get; set; }
		/// <summary>Building leakage: flow (CFM) = C * |pressure (Pa)|^n.</summary>
		public double LeakageC { get; set; } = 150;
		public double LeakageN { get; set; } = 0.65;
		/// <summary>Fan flow (CFM) at 100 % speed.</summary>
		public double FanMaxCfm { get; set; } = 5000;
		/// <summary>Time constant of the fan while it seeks a set pressure.</summary>
		public double SeekSeconds { get; set; } = 0.3;
		/// <summary>-1: the fan blows out of the building (depressurizes it), +1: into it.</summary>
		public int FanDirection { get; set; } = -1;
		/// <summary>Channel A reading with the fan off (wind, stack).</summary>
		public double BaselinePa { get; set; }
	}

	/// <summary>
	/// One simulated gauge. Start() listens; every command advances the simulation to now.
	/// </summary>
	public sealed class GaugeSimulator : IDisposable
	{
		private const string Prompt = "ENTER OPCODE:<=";
		private static readonly string[] Opcodes = typeof(DM32Opcodes).GetFields(BindingFlags.Public | BindingFlags.Static)
			.Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(null)).Distinct()
			.OrderByDescending(o => o.Length).ToArray();

		private readonly object _sync = new object();
		private readonly List<TcpClient> _clients = new List<TcpClient>();
		private readonly Stopwatch _clock = Stopwatch.StartNew();
		private TcpListener _listener;
		private double _lastTick;

		private double _fanSpeed, _target;
		private bool _seeking;
		private double _baselineAdjust;
		private bool _baselineOn;
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		public GaugeSimulator(GaugeSettings settings)
		{
			Settings = settings;
			_values[DM32Opcodes.GetTimeAveraging] = "1";
			_values[DM32Opcodes.GetPressureAMode] = "0";
			_values[DM32Opcodes.GetModeDisplay] = "3";
			_values[DM32Opcodes.GetDisplayLock] = "0";
		}

		public GaugeSettings Settings { get; }
		public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;
		/// <summary>When true the gauge reads commands but answers none.</summary>
		public bool Silent { get; set; }
		/// <summary>Commands received, in order (opcode + data).</summary>
		public List<string> Received { get; } = new List<string>();

		public string FirmwareReply => Settings.FirmwareReply ?? (Settings.IsDM32X ? "DM32X version 2.5.51B1 | rev G" : "DM32 Version 2.4 Build 71 ");

		/// <summary>The text this gauge sends back to a discovery probe.</summary>
		public string DiscoveryReply => Settings.IsDM32X
			? "DM32X-" + Settings.SerialNumber + "-" + Port
			: "DM32 " + Settings.SerialNumber + " " + Settings.Address + "\r\n";

		public GaugeSimulator Start()
		{
			_listener = new TcpListener(IPAddress.Parse(Settings.Address), Settings.Port);
			_listener.Start();
			new Thread(AcceptLoop) { IsBackground = true }.Start();
			return this;
		}

		/// <summary>Stops listening; connected clients stay until <see cref="DropConnections"/>.</summary>
		public void Stop()
		{
			_listener?.Stop();
		}

		public void DropConnections()
		{
			lock (_clients)
			{
				foreach (var c in _clients) c.Close();
				_clients.Clear();
			}
		}

		public void Dispose()
		{
			Stop();
			DropConnections();
		}

		private void AcceptLoop()
		{
			try
			{
				while (true)
				{
					var client = _listener.AcceptTcpClient();
					client.NoDelay = true;
					lock (_clients) _clients.Add(client);
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		private void Serve(TcpClient client)
		{
			try
			{
				var stream = client.GetStream();
				var banner = Encoding.ASCII.GetBytes((Settings.IsDM32X ? "DM32X" : "DM32") + " " + Settings.SerialNumber + "\r\n" + Prompt);
				stream.Write(banner, 0, banner.Length);
				var line = new StringBuilder();
				var buffer = new byte[256];
				int read;
				while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					line.Append(Encoding.ASCII.GetString(buffer, 0, read));
					int end;
					while ((end = line.ToString().IndexOf("\r\n", StringComparison.Ordinal)) >= 0)
					{
						var command = line.ToString(0, end);
						line.Remove(0, end + 2);
						var reply = Handle(command);
						if (reply != null && !Silent)
						{
							var bytes = Encoding.ASCII.GetBytes(reply);
							stream.Write(bytes, 0, bytes.Length);
						}
					}
				}
			}
			catch (Exception e) when (e is System.IO.IOException || e is SocketException || e is ObjectDisposedException) { }
		}

		/// <summary>
		/// Runs one command and returns the whole reply, or null for an unknown opcode.
		/// </summary>
		public string Handle(string command)
		{
			lock (Received) Received.Add(command);
			var opcode = Opcodes.FirstOrDefault(o => command.StartsWith(o, StringComparison.Ordinal));
			if (opcode == null || (Settings.IsDM32X && DM32Opcodes.InvalidOpcodesForDM32X.Contains(opcode)))
			{
				return null;
			}
			string value;
			lock (_sync)
			{
				Advance();
				value = Run(opcode, command.Substring(opcode.Length));
			}
			return opcode + "\r\n" + value + "\r\n" + Prompt;
		}

		private string Run(string opcode, string data)
		{
			var number = double.TryParse(data.Split(',').Last(), NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : 0;
			switch (opcode)
			{
				case DM32Opcodes.GetFirmwareVersion: return FirmwareReply;
				case DM32Opcodes.GetSerialNumber: return Settings.SerialNumber;
				case DM32Opcodes.GetCalibrationDate: return Settings.CalibrationDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				case DM32Opcodes.GetMfgDate: return Settings.MfgDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				case DM32Opcodes.GetSensorIndex: return Format(Settings.SensorIndex);
				case DM32Opcodes.GetDevice: return Format(Settings.DeviceId);
				case DM32Opcodes.GetRange: return Format(Settings.RangeId);
				case DM32Opcodes.GetPressureA: return Format(PressureA);
				case DM32Opcodes.GetPressureB: return Format(PressureB);
				case DM32Opcodes.GetFanSpeed: return Format(_fanSpeed);
				case DM32Opcodes.GetTargetPressure: return Format(_target);
				case DM32Opcodes.GetBaselinePressure: return Format(_baselineAdjust);
				case DM32Opcodes.GetDisplayA: return DisplayA();
				case DM32Opcodes.GetActiveVariables:
					return string.Join(",", Settings.SerialNumber, Format(PressureA), Format(PressureB), Format(_fanSpeed),
						Format(Settings.DeviceId), Format(Settings.RangeId), Format(FlowCfm * 1.69901), Format(FlowCfm));
				case DM32Opcodes.SetDevice:
					if (Settings.DeviceId != (int)number)
					{
						Settings.DeviceId = (int)number;
						Settings.RangeId = CurrentDevice?.Ranges.FirstOrDefault()?.ID ?? 0;
					}
					return "OK";
				case DM32Opcodes.SetRange: Settings.RangeId = (int)number; return "OK";
				case DM32Opcodes.SetPressure:
					_target = number;
					_seeking = true;
					return "OK";
				case DM32Opcodes.SetFanSpeed: _fanSpeed = Math.Max(0, Math.Min(100, number)); _seeking = false; return "OK";
				case DM32Opcodes.StopFan: _fanSpeed = 0; _target = 0; _seeking = false; return "OK";
				case DM32Opcodes.SetBaseline:
					_baselineOn = data.StartsWith("1", StringComparison.Ordinal);
					_baselineAdjust = _baselineOn ? number : 0;
					return "OK";
				case DM32Opcodes.DoAutoZero: return "OK";
			}
			if (opcode == DM32Opcodes.GetDisplayBValue) return DisplayB();

			// Any other setting: a write stores its data where the paired read (next character) finds it.
			if (DM32Opcodes.WriteCommands.Contains(opcode))
			{
				_values[opcode.Substring(0, opcode.Length - 1) + (char)(opcode[opcode.Length - 1] + 1)] = data;
				return "OK";
			}
			return _values.TryGetValue(opcode, out var stored) ? stored : "0";
		}

		private static string Format(double v) => v.ToString("0.###", CultureInfo.InvariantCulture);

		private Device CurrentDevice => Settings.Devices.FirstOrDefault(d => d.ID == Settings.DeviceId);
		private Range CurrentRange => CurrentDevice?.Ranges.FirstOrDefault(r => r.ID == Settings.RangeId);

		/// <summary>
		/// Moves the fan on to now: while a set pressure is active the fan speed rises (or falls)
		/// towards the speed that holds the target's size in the fan's direction.
		/// </summary>
		private void Advance()
		{
			var now = _clock.Elapsed.TotalSeconds;
			var dt = now - _lastTick;
			_lastTick = now;
			if (_seeking)
			{
				var needed = Math.Min(100, Settings.LeakageC * Math.Pow(Math.Abs(_target), Settings.LeakageN) / Settings.FanMaxCfm * 100);
				_fanSpeed = needed + (_fanSpeed - needed) * Math.Exp(-dt / Settings.SeekSeconds);
			}
		}

		private double FlowCfm => Settings.FanMaxCfm * _fanSpeed / 100;

		/// <summary>Building pressure: the fan's flow through the leakage, signed by the direction.</summary>
		private double PressureA => Settings.BaselinePa - _baselineAdjust + Settings.FanDirection * Math.Pow(FlowCfm / Settings.LeakageC, 1 / Settings.LeakageN);

		/// <summary>
		/// Fan pressure: the range formula of the chosen device and range inverted for the fan's
		/// flow (the same formula the app uses to turn channel B into flow).
		/// </summary>
		private double PressureB
		{
			get
			{
				var device = CurrentDevice;
				var range = CurrentRange;
				if (device == null || range == null || FlowCfm <= 0) return 0;
				var prA = PressureA;
				double low = 0, high = 20000;
				for (int i = 0; i < 60; i++)
				{
					var mid = (low + high) / 2;
					if (RangeFlow(range, Math.Abs(prA), mid) < FlowCfm) low = mid; else high = mid;
				}
				var cfp = Math.Max(low, range.MF);
				string[] fanPressureOnly = { "200", "240", "3000SR", "300", "340", "350", "360", "450" };
				var subtract = fanPressureOnly.Contains(device.Name) ? false
					: device.Name == "4000" ? prA < 0
					: device.Name == "5000" || device.Name == "6000" ? prA > 0
					: prA >= 0;
				return cfp + (subtract ? Math.Abs(prA) : 0);
			}
		}

		private static double RangeFlow(Range range, double prA, double cfp)
		{
			if (range.IsPolynomial)
				return Math.Pow(cfp, 3) * range.A + Math.Pow(cfp, 2) * range.B + cfp * range.C + range.D + (range.G - prA) * range.F;
			var b = cfp - prA * range.K1;
			return b <= 0 ? 0 : Math.Pow(b, range.N) * (range.K + range.K3 * cfp) * range.K4;
		}

		private string DisplayA()
		{
			var mode = _values[DM32Opcodes.GetPressureAMode];
			var pa = PressureA;
			return (mode == "1" ? pa / 249.0889 : mode == "2" ? pa / 47.88026 : pa).ToString("0.0", CultureInfo.InvariantCulture);
		}

		private string DisplayB()
		{
			int mode;
			int.TryParse(_values[DM32Opcodes.GetModeDisplay], out mode);
			double[] perCfm = { 0, 0, 0, 1, 0.4719474, 0.0004719474, 1.699011 };
			var shown = mode >= 3 && mode <= 6 ? FlowCfm * perCfm[mode] : mode < 3 ? PressureB : FlowCfm;
			return shown.ToString("0.0", CultureInfo.InvariantCulture);
		}
	}
}
