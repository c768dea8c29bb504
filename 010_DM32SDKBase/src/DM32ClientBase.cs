using System;

namespace DM32SDKBase
{
    /// <summary>
    /// All clients that communicate with a DM32 must inherit from this class.
    /// </summary>
    public abstract class DM32ClientBase : IDisposable
    {
        /// <summary>
        /// Returns the state of the client connection to the DM32, derived from the reconnect failed, reconnecting and is connected properties.
        /// </summary>
        public virtual DM32ClientConnectionState ConnectionState
        {
            // Checks run in priority order: a failed reconnect wins over an ongoing reconnect,
            // which wins over the plain connected flag. Given that order, Unknown is not reachable
            // from the shown checks.
            get
            {
                if (ReconnectFailed)
                    return DM32ClientConnectionState.CannotReconnect;
                if (Reconnecting)
                    return DM32ClientConnectionState.Reconnecting;
                if (IsConnected && !Reconnecting)
                    return DM32ClientConnectionState.Connected;
                if (!IsConnected && !Reconnecting)
                    return DM32ClientConnectionState.Disconnected;
                return DM32ClientConnectionState.Unknown;
            }
        }

        /// <summary>
        /// Gets the reconnecting.
        /// </summary>
        /// <value>
        /// The reconnecting.
        /// </value>
        protected internal abstract bool Reconnecting { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        protected internal abstract bool IsConnected { get; }

        public abstract string ConnectionName { get; }

        public abstract DM32ClientType ClientType { get; }

        protected internal abstract bool ReconnectFailed { get; }

        /// <summary>
        /// Returns whether the connection was opened; callers decide what a false result means.
        /// </summary>
        protected internal abstract bool Connect();

        protected internal abstract void Disconnect();

        /// <summary>
        /// Sends an opcode with optional payload and returns the raw reply text. The default empty
        /// data sends the opcode alone.
        /// </summary>
        protected internal abstract string SendCommand(string opCode, string data = "");

        /// <summary>
        /// Discards any pending bytes so the next reply is not mixed with stale data.
        /// </summary>
        protected internal abstract void ClearBuffer();

        public abstract void Dispose();

        /// <inheritdoc />
        /// <summary>
        /// Prevents a default instance of the <see cref="T:DM32SDKBase.DM32ClientBase" /> class from being created.
        /// </summary>
        protected DM32ClientBase()
        {

        }
    }
}
