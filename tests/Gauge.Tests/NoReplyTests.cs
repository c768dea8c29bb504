using System.Threading;
using DM32SDKBase;
using IDMGaugeLib;

namespace Gauge.Tests
{
	/// <summary>Slow (the client's own timeouts), so in a class of its own to run beside the rest.</summary>
	public class NoReplyTests
	{
		[Fact]
		public void A_gauge_that_stops_answering_is_repaired_and_given_up_when_it_is_gone()
		{
			var sim = Rig.StartGauge();
			var manager = new TestManager();
			var gauge = Rig.Connect(sim, manager);
			sim.Silent = true;

			Assert.Equal("123456", gauge.GetSerialNumber());
			Assert.False(gauge.SetFanSpeed(20));
			Assert.False(((IDMGauge)gauge).GetCurrentGaugeProperties().IsValid);

			// Third miss: the client tries to reconnect, but the gauge has gone.
			sim.Dispose();
			gauge.GetFanSpeed();
			for (int i = 0; i < 100 && gauge.GetGaugeConnectionState() != GaugeConnectionState.CannotReconnect; i++) Thread.Sleep(100);

			Assert.Equal(GaugeConnectionState.CannotReconnect, gauge.GetGaugeConnectionState());
			Assert.False(gauge.IsConnected);
		}
	}
}
