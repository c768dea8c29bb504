/*
 * Translates the gauge library's connection-state enum into the DM32 SDK's connection-state enum,
 * one case per listed member, so callers can report gauge status in DM32 terms.
 */
using DM32SDKBase;

namespace rCloud.Common
{
    public static class EnumHelper
    {
        public static DM32ClientConnectionState ToDM32ClientConnectionState(this IDMGaugeLib.GaugeConnectionState gaugeConnectionState)
        {
            switch (gaugeConnectionState)
            {
                case IDMGaugeLib.GaugeConnectionState.NotConnected:
                    return DM32ClientConnectionState.NotConnected;
                case IDMGaugeLib.GaugeConnectionState.Detaching:
                    return DM32ClientConnectionState.Detaching;
                case IDMGaugeLib.GaugeConnectionState.Attaching:
                    return DM32ClientConnectionState.Attaching;
                case IDMGaugeLib.GaugeConnectionState.Ready:
                    return DM32ClientConnectionState.Ready;
                case IDMGaugeLib.GaugeConnectionState.Connected:
                    return DM32ClientConnectionState.Connected;
                case IDMGaugeLib.GaugeConnectionState.Disconnected:
                    return DM32ClientConnectionState.Disconnected;
                case IDMGaugeLib.GaugeConnectionState.Reconnecting:
                    return DM32ClientConnectionState.Reconnecting;
                case IDMGaugeLib.GaugeConnectionState.CannotReconnect:
                    return DM32ClientConnectionState.CannotReconnect;
                // Any gauge state not listed above maps to the target enum's zero value rather
                // than throwing, so adding a member to the gauge enum without a case here is
                // silently folded into that value.
                default:
                    return default(DM32ClientConnectionState);
            }
        }
    }
}
