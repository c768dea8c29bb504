/*
 * Android gauge type that refuses to be constructed unless the manager holds a valid API key, and
 * then attaches an asynchronous TCP client to the gauge.
 */
using DM32SDKBase;
using IDMGaugeLib;
using System;

namespace DM32SDK.Droid
{
    public class DM32Gauge : DM32GaugeBase, IDMGauge
    {
        #region Constructors (Static Constructor first)
        public DM32Gauge(DM32ClientType clientConnection, DM32Manager manager, string serial, string connectionName = null)
            : base(clientConnection, manager, serial, connectionName)
        {
            if (!manager.IsAuthorized())
            {
                throw new Exception("Invalid API key detected. API use not authorized.");
            }

            // The client is created only for the TCP client type with a non-empty connection name;
            // in every other case this constructor leaves _gaugeClient untouched.
            if (clientConnection == DM32ClientType.DM32TcpClient && !string.IsNullOrEmpty(connectionName))
            {
                _gaugeClient = new DM32TcpClientAsync(connectionName);
            }
        }

        public DM32Gauge(DM32Manager manager, string serial, string ipAddress, int port)
            : base(manager, serial, ipAddress, port)
        {
            if (!manager.IsAuthorized())
            {
                throw new Exception("Invalid API key detected. API use not authorized.");
            }

            // The argument checks run after the authorization check, so an unauthorized call
            // throws the generic exception even when the arguments are also bad.
            if (string.IsNullOrEmpty(ipAddress))
            {
                throw new ArgumentException("Valid ip address required", nameof(ipAddress));
            }

            if (port <= 0)
            {
                throw new ArgumentException("Valid port required", nameof(port));
            }

            _gaugeClient = new DM32TcpClientAsync(ipAddress, port);
        }
        #endregion
    }
}
