// Stands in for the gauges' answer to the UDP discovery probe (00 00 00 F6, port 30303): each
// simulated gauge replies from its own address with its discovery text. The port and the address
// listened on are settings; run it only where no packet can leave the machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GaugeStub
{
	public sealed class GaugeDiscoveryResponder : IDisposable
	{
		private static readonly byte[] Probe = { 0x00, 0x00, 0x00, 0xF6 };
		private readonly List<GaugeSimulator> _gauges;
		private readonly UdpClient _udp;

		public GaugeDiscoveryResponder(IEnumerable<GaugeSimulator> gauges, string address = "0.0.0.0", int port = 30303)
		{
			_gauges = gauges.ToList();
			_udp = new UdpClient(new IPEndPoint(IPAddress.Parse(address), port)) { EnableBroadcast = true };
		}

		public int Port => ((IPEndPoint)_udp.Client.LocalEndPoint).Port;

		public GaugeDiscoveryResponder Start()
		{
			new Thread(Listen) { IsBackground = true }.Start();
			return this;
		}

		private void Listen()
		{
			try
			{
				while (true)
				{
					var sender = new IPEndPoint(IPAddress.Any, 0);
					var datagram = _udp.Receive(ref sender);
					if (!datagram.SequenceEqual(Probe)) continue;
					foreach (var gauge in _gauges)
					{
						using (var reply = new UdpClient(new IPEndPoint(IPAddress.Parse(gauge.Settings.Address), 0)))
						{
							var bytes = Encoding.UTF8.GetBytes(gauge.DiscoveryReply);
							reply.Send(bytes, bytes.Length, sender);
						}
					}
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		public void Dispose()
		{
			_udp.Dispose();
		}
	}
}
