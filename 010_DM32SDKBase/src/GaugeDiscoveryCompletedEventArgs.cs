using System;

namespace DM32SDKBase
{
    /// <summary>
    /// Carries the number of gauges found when discovery finishes. The count is set privately and
    /// has a public getter.
    /// </summary>
    public class GaugeDiscoveryCompletedEventArgs : EventArgs
    {
        private int _gaugeCount;

        public GaugeDiscoveryCompletedEventArgs(int gaugeCount)
        {
            GaugeCount = gaugeCount;
        }

        public int GaugeCount
        {
            get { return _gaugeCount; }
            private set { _gaugeCount = value; }
        }
    }
}
