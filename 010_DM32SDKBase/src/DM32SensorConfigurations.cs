/*
 * Maps the sensor index reported by a gauge to one of seven shared DM32Sensor descriptions held in
 * static fields. A lookup returns those same instances, not copies. The fields are assignable and
 * the properties settable, so a change made through any result is seen by every later lookup.
 */
namespace DM32SDKBase
{
    public static class DM32SensorConfigurations
    {
        public static DM32Sensor GetDM32Sensor(int sensorIndex)
        {
            // Indexes 1 to 4, 6 and 7 have their own sensor. Index 0, 5, negative indexes and
            // anything above 7 fall back to DM32OLD, so GetDM32Sensor(5) returns the "Original"
            // entry with MaxPressurePa 1245.
            switch (sensorIndex)
            {
                case 1:
                    return DM325A;
                case 2:
                    return DM324A;
                case 3:
                    return DM3220A;
                case 4:
                    return DM325H;
                case 6:
                    return DM3210A;
                case 7:
                    return DM32X30A;
                default:
                    return DM32OLD;
            }
        }

        public static DM32Sensor DM32OLD = new DM32Sensor
        {
            Multiplier = 4.99,
            Sensor = SensorType.DM32OLD,
            SensorString = "Original",
            MaxPressurePa = 1245,
            Index = 0
        };

        public static DM32Sensor DM325H = new DM32Sensor
        {
            Multiplier = 3.99,
            Sensor = SensorType.DM325H,
            SensorString = "5H",
            MaxPressurePa = 1240,
            Index = 4
        };

        public static DM32Sensor DM325A = new DM32Sensor
        {
            Multiplier = 4.95,
            Sensor = SensorType.DM325A,
            SensorString = "5A",
            MaxPressurePa = 1245,
            Index = 1
        };

        public static DM32Sensor DM324A = new DM32Sensor
        {
            Multiplier = 3.95,
            Sensor = SensorType.DM324A,
            SensorString = "4A",
            MaxPressurePa = 1230,
            Index = 2
        };

        public static DM32Sensor DM3210A = new DM32Sensor
        {
            Multiplier = 10,
            Sensor = SensorType.DM3210A,
            SensorString = "10A",
            MaxPressurePa = 2500,
            Index = 6
        };

        public static DM32Sensor DM3220A = new DM32Sensor
        {
            Multiplier = 20,
            Sensor = SensorType.DM3220A,
            SensorString = "20A",
            MaxPressurePa = 4985,
            Index = 3
        };

        /// <summary>
        /// Case 7 of the switch returns this entry.
        /// </summary>
        public static DM32Sensor DM32X30A = new DM32Sensor
        {
            Multiplier = 30,
            Sensor = SensorType.DM32X30A,
            SensorString = "30A",
            MaxPressurePa = 7465.2,
            Index = 3
        };
    }
}
