/*
 * Message that carries a connection name and whether that connection is now connected.
 */
using GalaSoft.MvvmLight.Messaging;

namespace rCloudMobile.Droid.Messages
{
    public class GaugeConnectMessage : MessageBase
    {
        public bool IsConnected { get; set; }
        public string ConnectionName { get; set; }

        public GaugeConnectMessage(string connectionName, bool connected)
        {
            ConnectionName = connectionName;
            IsConnected = connected;
        }
    }
}
