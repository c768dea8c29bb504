/*
 * Value struct that carries one live reading from a gauge. It holds the serial number, the two
 * channel pressures, the fan speed and indexes, the flow in two units and the time of the reading.
 * DefaultValue marks a reading that has not been filled in, and ToString joins all nine fields
 * with commas.
 */
using System;

namespace DM32SDKBase
{
    /// <summary>
    /// A simple structure used to pass live data.
    /// </summary>
    public struct ActiveVariableData
    {
        public string SerialNumber;
        public double ChAPa;
        public double ChBPa;
        public double FanSpeed;
        public int FanIndex;
        public int RangeIndex;
        public double FlowM3H;
        public double FlowCFM;
        public DateTime Timestamp;

        /// <summary>
        /// A new value is built on each access, so changing one copy never alters the default.
        /// </summary>
        public static ActiveVariableData DefaultValue => new ActiveVariableData
        {
            ChAPa = -1.0,
            ChBPa = -1.0,
            FanIndex = -1,
            FanSpeed = -1,
            FlowM3H = -1,
            FlowCFM = -1,
            RangeIndex = -1,
            SerialNumber = "Unknown",
            Timestamp = DateTime.MinValue
        };

        public override string ToString()
        {
            return String.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}",
                SerialNumber,
                ChAPa, ChBPa, FanSpeed, FanIndex, RangeIndex,
                FlowM3H, FlowCFM, Timestamp);
        }
    }
}
