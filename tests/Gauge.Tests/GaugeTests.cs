using System;
using System.Linq;
using System.Threading.Tasks;
using AutoTestManagement.Common;
using DM32SDK.Droid;
using DM32SDKBase;
using IDMGaugeLib;

namespace Gauge.Tests
{
	public class GaugeTests
	{
		[Theory]
		[InlineData(false, null, "2.4 Build 71", 204071)]
		[InlineData(true, null, "2.5.51B1", 205051)]
		[InlineData(true, "DM32X version 2.5.51b1 | rev G", "2.5.51b1", 205051)]
		public void Connect_reads_serial_firmware_and_calibration_date(bool dm32X, string firmwareReply, string firmware, int numeric)
		{
			using var sim = Rig.StartGauge(dm32X, "654321");
			sim.Settings.FirmwareReply = firmwareReply;
			var gauge = Rig.Connect(sim, new TestManager());

			Assert.Equal("654321", gauge.SerialNumber);
			Assert.Equal(firmware, gauge.FirmwareVersion);
			Assert.Equal(numeric, gauge.DM32FirmwareVersionNumeric);
			Assert.Equal(dm32X, gauge.IsDM32X);
			Assert.Equal(DM32GaugeBase.DefaultCalibrationDate, gauge.CalibrationDate);
			Assert.Equal(new DateTime(2024, 5, 14), gauge.GetCalibrationDate());
			Assert.Equal(GaugeConnectionState.Connected, gauge.GetGaugeConnectionState());
		}

		[Fact]
		public void Live_pressures_fan_speed_and_flow_follow_the_fan()
		{
			using var sim = Rig.StartGauge();
			IDMGauge gauge = Rig.Connect(sim, new TestManager());

			Assert.True(gauge.SetFanSpeed(40));
			var live = gauge.GetCurrentGaugeProperties();

			Assert.True(live.IsValid);
			Assert.Equal(40, live.FanSpeed);
			Assert.Equal(2000, live.FlowCFM, 1);
			Assert.Equal(-Math.Pow(2000 / 150.0, 1 / 0.65), live.ChAPa, 1);
			Assert.Equal(live.ChAPa, gauge.GetCurrentPressureA(), 2);
			Assert.Equal(live.ChBPa, gauge.GetCurrentPressureB(), 2);
			// The app's own range formula turns the gauge's channels into the same flow.
			var device = DM32ManagerBase.GetDeviceForFirmware(live.FanIndex, gauge.FirmwareVersion, gauge.IsDM32X);
			Assert.Equal(2000, Calculations.CalculateDM32CFM(gauge.DM32FirmwareVersionNumeric, live.ChAPa, live.ChBPa, device, device.FindRange(live.RangeIndex)), 0);
		}

		[Fact]
		public async Task Set_pressure_makes_the_fan_seek_and_hold_the_target()
		{
			using var sim = Rig.StartGauge();
			IDMGauge gauge = Rig.Connect(sim, new TestManager());

			Assert.True(gauge.SetPressure(50));
			var first = gauge.GetFanSpeed();
			await Task.Delay(1500);

			Assert.True(gauge.IsSetPressureActive);
			Assert.True(gauge.GetFanSpeed() > first);
			Assert.Equal(-50, gauge.GetCurrentPressureA(), 0);
			Assert.True(gauge.StopFan());
			Assert.False(gauge.IsSetPressureActive);
			Assert.Equal(0, gauge.GetFanSpeed());
		}

		[Fact]
		public void Set_device_and_range()
		{
			using var sim = Rig.StartGauge();
			var gauge = Rig.Connect(sim, new TestManager());

			Assert.True(gauge.SetRangeIndex(2));
			Assert.Equal(2, gauge.GetRangeIndex());
			Assert.Equal("Ring 2", gauge.GetRange().Name);

			// Another device brings the gauge back to that device's first range.
			Assert.True(gauge.SetDeviceIndex(3));
			Assert.Equal(3, gauge.GetDeviceIndex());
			Assert.Equal("Exhaust", gauge.Device.Name);
			Assert.Equal(0, gauge.GetRangeIndex());
			Assert.False(gauge.SetDeviceIndex(99));
		}

		[Theory]
		[InlineData(false, true)]
		[InlineData(true, false)]
		public void A_DM32X_is_not_sent_what_it_does_not_take(bool dm32X, bool sent)
		{
			using var sim = Rig.StartGauge(dm32X);
			IDMGauge gauge = Rig.Connect(sim, new TestManager());

			Assert.Equal(sent, gauge.SetScreen((int)DM32Screen.GaugeManual));
			Assert.Equal(sent, sim.Received.Any(c => c.StartsWith(DM32Opcodes.SetScreen + "10")));
			Assert.True(gauge.SetChannelAUnits(1));
			Assert.Equal(1, gauge.GetPressureAUnits());
		}

		[Fact]
		public void A_lost_connection_keeps_the_last_values_until_the_manager_connects_again()
		{
			using var sim = Rig.StartGauge();
			var manager = new TestManager();
			var gauge = Rig.Connect(sim, manager);
			gauge.SetFanSpeed(30);

			sim.DropConnections();
			for (int i = 0; i < 3 && gauge.IsConnected; i++) gauge.GetSerialNumber();

			Assert.Equal(GaugeConnectionState.Disconnected, gauge.GetGaugeConnectionState());
			Assert.Equal("123456", gauge.GetSerialNumber());
			Assert.Equal(30, gauge.GetFanSpeed());
			Assert.False(gauge.SetFanSpeed(60));

			Assert.True(manager.ConnectGauge(gauge));
			Assert.True(gauge.SetFanSpeed(60));
			Assert.Equal(60, gauge.GetFanSpeed());
		}

		[Fact]
		public void The_latest_device_is_the_one_for_the_newest_firmware()
		{
			new TestManager();
			Assert.Equal("2.0.0", DM32ManagerBase.GetLatestDevice("TrueFlow", false).MinFWVersion);
		}

		[Fact]
		public void Without_a_licence_the_SDK_refuses()
		{
			var log = new ListLogger();
			var error = Assert.Throws<Exception>(() => DM32Manager.Instance.Initialize(TaskScheduler.Default, new[] { "Company", "not-a-key" }, "", log));
			Assert.Contains("not authorized", error.Message);

			Assert.False(DM32Manager.Instance.IsAuthorized());
			Assert.Throws<Exception>(() => new DM32Gauge(DM32ClientType.DM32TcpClient, DM32Manager.Instance, "123456", "127.0.0.1"));
			Assert.Throws<Exception>(() => new DM32XGauge(DM32Manager.Instance, "654321", "127.0.0.1", 5000));
			Assert.Throws<Exception>(() => DM32Manager.Instance.DiscoverGaugesAsync().GetAwaiter().GetResult());
		}
	}
}
