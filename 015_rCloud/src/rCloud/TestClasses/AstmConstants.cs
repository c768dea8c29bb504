/*
 * Holds fixed limits and reference values for enclosure test checks. These include height
 * temperature difference limits, an accepted slope range from 0.5 to 1 and a minimum average
 * correlation. There are also minimum baseline and flow durations, a minimum count of test points
 * and a maximum average wind speed. Standard air density, temperature, pressure and humidity
 * follow, along with separate air densities for three named standards.
 */
namespace rCloud.TestClasses
{
    public static class AstmConstants
    {
        // Additional enclosure temperature difference checks from R-Cloud AP
        public const double MaxHeightTempDiffFtF = 1180;
        public const double MaxHeightTempDiffMC = 200;

        public const double MinSlope = 0.5;
        public const double MaxSlope = 1;

        public const double MinAvgCorrelation = 0.98;
        public const int MinBaselineSeconds = 10;
        public const double MaxAverageWindSpeed = 4;

        public const double MinFlowLengthSeconds = 10;

        public const int MinTestPointsTaken = 5;

        public const double StandardDensityOfAir = 1.202;
        public const double StandardTemperature = 20;
        public const double StandardPressure = 101325;
        public const double StandardHumidity = 0;


        /// <summary>
        /// EN13829 and USACE share the same density value, while ATTMA uses a different one.
        /// </summary>
        public const double StandardDensityOfAirEN13829 = 1.2041;
        public const double StandardDensityOfAirUSACE = 1.2041;
        public const double StandardDensityOfAirATTMA = 1.19884;

    }

}
