/*
 * Holds one static-pressure point: the mean pressure, the count of readings averaged into it and
 * the seconds over which they were taken; the parameterless constructor zeroes all three.
 */
using SQLite;

namespace rCloud.TestClasses
{
    public class AstmStaticPointInfo
    {
        public double AverageStaticPressure { get; set; }
        public int NumberOfReadings { get; set; }
        public int SecondsPointMeasuredOver { get; set; }

        public AstmStaticPointInfo()
        {
            AverageStaticPressure = 0;
            NumberOfReadings = SecondsPointMeasuredOver = 0;
        }

        /// <summary>
        /// Stores the three values as given, without checking them.
        /// </summary>
        public AstmStaticPointInfo(double averageStaticPressure, int numberOfReadings, int secondsPointMeasuredOver)
        {
            AverageStaticPressure = averageStaticPressure;
            NumberOfReadings = numberOfReadings;
            SecondsPointMeasuredOver = secondsPointMeasuredOver;
        }
    }
}
