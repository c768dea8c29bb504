/*
 * Describes one pressure sensor variant by its label, its MaxPressurePa limit and its index. The
 * internal constructor leaves creation to this assembly, as in DM32SensorConfigurations.
 */
namespace DM32SDKBase
{
    public sealed class DM32Sensor
    {
        internal DM32Sensor()
        {

        }

        private SensorType _sensorType;
        public SensorType Sensor
        {
            set { _sensorType = value; }
        }

        public string SensorString { get; set; }

        private double _multiplier;
        public double Multiplier
        {
            set { _multiplier = value; }
        }

        public double MaxPressurePa { get; set; }

        public int Index { get; set; }
    }
}
