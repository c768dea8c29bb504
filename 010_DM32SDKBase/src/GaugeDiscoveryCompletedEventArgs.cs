using System;

namespace DM32SDKBase
{
    /// <summary>
    /// Carries the number of gauges found when discovery finishes. The count can be set but has no
    /// public getter.
    /// </summary>
    public class GaugeDiscoveryCompletedEventArgs : EventArgs
    {
        private int _gaugeCount;

        public GaugeDiscoveryCompletedEventArgs(int gaugeCount)
        {
            GaugeCount = gaugeCount;
        }

        private int GaugeCount
        {
            set { _gaugeCount = value; }
        }
    }
}
