/*
 * Implements DM32ClientBase with no device behind it. Connect waits about two seconds and then
 * reports success. The flag it sets drives IsConnected until Disconnect or Dispose clears it, and
 * every command returns an empty string. It never reports reconnecting or a failed reconnect.
 */
using System;
using System.Threading;
using DM32SDKBase;

namespace rCloud.Model
{
    public class SimulatedGaugeClient : DM32ClientBase
    {
        private const string CLASSNAME = "SimulatedGaugeClient";

        internal bool _isConnected = false;

        /// <summary>
        /// The event is never signaled, so WaitOne simply times out after 2000 ms; connecting
        /// succeeds even if the wait throws.
        /// </summary>
        protected override bool Connect()
        {
            using (AutoResetEvent autoReset = new AutoResetEvent(false))
            {
                try
                {
                    autoReset.WaitOne(2000);
                }
                catch (Exception ex)
                {
                    DM32ManagerBase.Logger.LogDebugMessage(CLASSNAME + ".Connect" + " - EXCEPTION: " + ex.Message);
                }
            }

            _isConnected = true;
            return true;
        }

        public override DM32ClientType ClientType
        {
            get
            {
                return DM32ClientType.M32;
            }
        }

        protected override void ClearBuffer()
        {
        }

        protected override void Disconnect()
        {
            _isConnected = false;
        }

        /// <summary>
        /// Every opcode gets an empty reply, so callers receive no data from this client.
        /// </summary>
        protected override string SendCommand(string opCode, string data = "")
        {
            return "";
        }

        public override void Dispose()
        {
            _isConnected = false;
        }

        public override String ConnectionName
        {
            get
            {
                return "";
            }
        }

        protected override bool IsConnected
        {
            get { return _isConnected; }
        }

        protected override bool Reconnecting
        {
            get { return false; }
        }

        protected override bool ReconnectFailed
        {
            get { return false; }
        }
    }
}
