/*
 * Groups four doubles, PrA, PrB, RMS and Err, into one copyable value.
 */
namespace AutoTestManagement
{
    public struct PressurePoint{
        public double PrA;
        public double PrB;
        public double RMS;
        public double Err;
    }

}
