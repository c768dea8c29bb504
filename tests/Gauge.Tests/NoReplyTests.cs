using System.Threading;
using System.Threading.Tasks;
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
			// No monitor polls in between: the misses are these three commands.
			manager.Monitor.Stop();
			sim.Silent = true;

			Assert.Equal("123456", gauge.GetSerialNumber());
			Assert.False(gauge.SetFanSpeed(20));
			// Third miss: the client tries to reconnect half a second later, but the gauge has gone.
			Assert.False(((IDMGauge)gauge).GetCurrentGaugeProperties().IsValid);

			sim.Dispose();
			gauge.GetFanSpeed();
			for (int i = 0; i < 100 && gauge.GetGaugeConnectionState() != GaugeConnectionState.CannotReconnect; i++) Thread.Sleep(100);

			Assert.Equal(GaugeConnectionState.CannotReconnect, gauge.GetGaugeConnectionState());
			Assert.False(gauge.IsConnected);
		}

		[Fact]
		public void After_one_unanswered_command_the_next_command_waits_for_its_own_reply()
		{
			using var sim = Rig.StartGauge();
			var manager = new TestManager();
			var gauge = Rig.Connect(sim, manager);
			// No monitor polls in between: this command follows the unanswered one directly.
			manager.Monitor.Stop();

			sim.Silent = true;
			Assert.False(gauge.SetFanSpeed(20));
			sim.Silent = false;

			// The gauge takes each command under a lock on its Received list: holding it makes
			// the gauge answer the next command one second late.
			Task<bool> setFan;
			lock (sim.Received)
			{
				setFan = Task.Run(() => gauge.SetFanSpeed(30));
				Thread.Sleep(1000);
			}

			Assert.True(setFan.Result);
			Assert.Equal(30, gauge.GetFanSpeed());
		}
	}
}
