/*
 * Turns an inside and an outside temperature into a correlation factor in one of two ways.
 * CalculateCorrelationFactor computes it by formula: it builds two values that differ only in
 * which temperature they use, then returns their ratio, inverted between depressurization and
 * pressurization. EstimateCorrelationFactor snaps both temperatures to the 5-degree grid and
 * clamps them into the tables' ranges. It then returns the Factor of the matching row in
 * PressurizationFactors or DepressurizationFactors. The two methods never call each other, and the
 * table lookup takes no elevation; the only shared state is the two public static lists, which the
 * lookup reads.
 */
namespace rCloud.TestClasses
{
    using System.Linq;

    /// <summary>
    /// Has no instance state; the two static lists below are built from their initializers before
    /// they are first read, and every lookup scans them afresh.
    /// </summary>
    public static class ASTMTemperatureCorrelationFactors
    {
        /// <summary>
        /// The constant 0.07517, the Pow elevation term and 528 appear identically in both values,
        /// so they cancel in the ratio. The result equals (outsideTemp + 460) / (insideTemp + 460)
        /// when depressurizing and its reciprocal when pressurizing. Elevation therefore does not
        /// change a finite result; it only matters when it drives the Pow base to zero or below,
        /// which turns both values into NaN.
        /// </summary>
        static public double CalculateCorrelationFactor(int insideTemp, int outsideTemp, int elevation, bool isDepressurize)
        {
            // Both branches below assign ret, so this 0.0 is never what the method returns.
            double ret = 0.0;

            // The constant times Pow(1 - 0.0035666 * elevation / 293, 5.2553) times 528 /
            // (insideTemp + 460). The 460.0 literal makes the sum a double, so no int overflow can
            // occur. An insideTemp of exactly -460 divides by zero and gives positive infinity
            // rather than throwing. A very negative elevation only makes the Pow base larger; even
            // int.MinValue keeps the result finite.
            double pInside = 0.07517 * System.Math.Pow(1.0 - 0.0035666 * elevation / 293.0, 5.2553) * (528.0 / (insideTemp + 460.0));

            // Same expression as pInside with outsideTemp in place of insideTemp. The shared
            // prefix is what cancels in the ratio, so any change to the constants on one line must
            // be made on the other as well, or elevation will start to affect the result.
            double pOutside = 0.07517 * System.Math.Pow(1.0 - 0.0035666 * elevation / 293.0, 5.2553) * (528.0 / (outsideTemp + 460.0));

            // The flag only chooses which value is the numerator; both values are already
            // computed.
            if (isDepressurize)
            {
                // pInside / pOutside reduces to (outsideTemp + 460) / (insideTemp + 460). For
                // example, inside 70 and outside 30 give 490 / 530, about 0.925. Equal
                // temperatures divide a finite value by itself and give exactly 1.
                ret = pInside / pOutside;
            }
            else
            {
                // The reciprocal, (insideTemp + 460) / (outsideTemp + 460). The same inputs,
                // inside 70 and outside 30, give 530 / 490, about 1.082, so a warmer inside yields
                // a factor above 1 in this branch and below 1 in the other.
                ret = pOutside / pInside;
            }

            // For elevation 82152 and up, 0.0035666 * elevation / 293 exceeds 1, so the Pow base
            // is negative. Math.Pow then returns NaN for a non-integer exponent, both values are
            // NaN and so is the ratio. At 82151 the base is still slightly positive.
            return ret;
        }


        /// <summary>
        /// Table counterpart with no elevation input: snap both temperatures to multiples of 5,
        /// clamp them into the tables' grid, then return the stored Factor for that exact pair.
        /// Inputs beyond the grid get the edge value rather than an extrapolated one; for example,
        /// inside 100 is read as 90. No interpolation is done between neighbouring grid points.
        /// </summary>
        static public double EstimateCorrelationFactor(int insideTemp, int outsideTemp, bool isDepressurize)
        {
            // Assigned in both branches; if no row matches, reading Factor throws instead of
            // letting this 0.0 through.
            double correlationFactor = 0.0;

            // Rounds to the nearest multiple of 5 by dividing by 5.0, rounding and multiplying
            // back. For example, 72 goes to 14.4, then 14, then 70; 73 goes to 14.6, then 15, then
            // 75; -22 goes to -4.4, then -4, then -20. An int divided by 5 never lands exactly on
            // .5, so Math.Round's to-even midpoint rule never applies. Only int.MinValue rounds to
            // -2147483650, which is below int range, and Convert.ToInt32 then throws
            // OverflowException.
            int roundedInsideTemp = System.Convert.ToInt32(System.Math.Round(insideTemp / 5.0) * 5.0);
            // Same snapping for the outside temperature, with the same OverflowException for
            // int.MinValue; for example, 28 goes to 5.6, then 6, then 30.
            int roundedOutsideTemp = System.Convert.ToInt32(System.Math.Round(outsideTemp / 5.0) * 5.0);

            // Inside values are held to 50..90, the only inside values present in the tables, so
            // the lookup below cannot ask for a missing column. For example, 47 snaps to 45 and is
            // raised to 50.
            if (roundedInsideTemp < 50)
                roundedInsideTemp = 50;
            // Upper inside bound. For example, 93 snaps to 95 here and is lowered to 90.
            if (roundedInsideTemp > 90)
                roundedInsideTemp = 90;

            // Outside values are held to -20..110, the range of the first constructor argument in
            // both tables. For example, -23 goes to -4.6, then -5, then -25, and is raised to -20.
            if (roundedOutsideTemp < -20)
                roundedOutsideTemp = -20;
            // Upper outside bound. For example, 113 snaps to 115 and is lowered to 110. After both
            // clamps, the pair lies on the 27 by 9 grid that each table covers.
            if (roundedOutsideTemp > 110)
                roundedOutsideTemp = 110;

            // The two tables hold different values for the same pair. For example, outside 30 with
            // inside 70 is 0.934 for depressurization but 1.041 for pressurization, so the flag
            // must match the test being run.
            if (isDepressurize)
            {
                // Scans the rows in list order for the first exact match on both temperatures.
                // With the rows as initialized, every clamped pair matches exactly one row. If a
                // caller removes a pair from this public list, FirstOrDefault returns null and
                // reading Factor throws NullReferenceException. If a caller adds a duplicate pair,
                // the earlier row in the list wins.
                correlationFactor = DepressurizationFactors.FirstOrDefault(f => f.InsideTempF == roundedInsideTemp && f.OutsideTempF == roundedOutsideTemp).Factor;
            }
            else
            {
                // Same lookup against PressurizationFactors. Inside 72 and outside 28 snap to
                // inside 70 and outside 30, which reads row (30, 70) and returns 1.041.
                correlationFactor = PressurizationFactors.FirstOrDefault(f => f.InsideTempF == roundedInsideTemp && f.OutsideTempF == roundedOutsideTemp).Factor;
            }

            // Returns the stored factor unchanged. Because the grid is 5 degrees wide, inside
            // temperatures 68 to 72 all read the 70 column.
            return correlationFactor;
        }




        /// <summary>
        /// Pressurization grid of 243 rows: 27 outside values from -20 to 110 in steps of 5, each
        /// paired with 9 inside values from 50 to 90 in steps of 5. Each row is written in
        /// constructor order as (outside, inside, factor). As an example of its shape, outside -20
        /// runs from 1.062 at inside 50 up to 1.136 at inside 90. The field is public, static and
        /// not readonly, so callers can replace or edit the rows the lookup reads.
        /// </summary>
        static public System.Collections.Generic.List<TemperatureCorrelationDataRow> PressurizationFactors = new System.Collections.Generic.List<TemperatureCorrelationDataRow>()
        {
            new TemperatureCorrelationDataRow( -20 , 50 , 1.062 ),
            new TemperatureCorrelationDataRow( -20 , 55 , 1.072 ),
            new TemperatureCorrelationDataRow( -20 , 60 , 1.081 ),
            new TemperatureCorrelationDataRow( -20 , 65 , 1.09 ),
            new TemperatureCorrelationDataRow( -20 , 70 , 1.099 ),
            new TemperatureCorrelationDataRow( -20 , 75 , 1.108 ),
            new TemperatureCorrelationDataRow( -20 , 80 , 1.117 ),
            new TemperatureCorrelationDataRow( -20 , 85 , 1.127 ),
            new TemperatureCorrelationDataRow( -20 , 90 , 1.136 ),
            new TemperatureCorrelationDataRow( -15 , 50 , 1.056 ),
            new TemperatureCorrelationDataRow( -15 , 55 , 1.066 ),
            new TemperatureCorrelationDataRow( -15 , 60 , 1.075 ),
            new TemperatureCorrelationDataRow( -15 , 65 , 1.084 ),
            new TemperatureCorrelationDataRow( -15 , 70 , 1.093 ),
            new TemperatureCorrelationDataRow( -15 , 75 , 1.102 ),
            new TemperatureCorrelationDataRow( -15 , 80 , 1.111 ),
            new TemperatureCorrelationDataRow( -15 , 85 , 1.12 ),
            new TemperatureCorrelationDataRow( -15 , 90 , 1.129 ),
            new TemperatureCorrelationDataRow( -10 , 50 , 1.051 ),
            new TemperatureCorrelationDataRow( -10 , 55 , 1.06 ),
            new TemperatureCorrelationDataRow( -10 , 60 , 1.069 ),
            new TemperatureCorrelationDataRow( -10 , 65 , 1.078 ),
            new TemperatureCorrelationDataRow( -10 , 70 , 1.087 ),
            new TemperatureCorrelationDataRow( -10 , 75 , 1.096 ),
            new TemperatureCorrelationDataRow( -10 , 80 , 1.105 ),
            new TemperatureCorrelationDataRow( -10 , 85 , 1.114 ),
            new TemperatureCorrelationDataRow( -10 , 90 , 1.123 ),
            new TemperatureCorrelationDataRow( -5 , 50 , 1.045 ),
            new TemperatureCorrelationDataRow( -5 , 55 , 1.054 ),
            new TemperatureCorrelationDataRow( -5 , 60 , 1.063 ),
            new TemperatureCorrelationDataRow( -5 , 65 , 1.072 ),
            new TemperatureCorrelationDataRow( -5 , 70 , 1.081 ),
            new TemperatureCorrelationDataRow( -5 , 75 , 1.09 ),
            new TemperatureCorrelationDataRow( -5 , 80 , 1.099 ),
            new TemperatureCorrelationDataRow( -5 , 85 , 1.108 ),
            new TemperatureCorrelationDataRow( -5 , 90 , 1.117 ),
            new TemperatureCorrelationDataRow( 0 , 50 , 1.039 ),
            new TemperatureCorrelationDataRow( 0 , 55 , 1.048 ),
            new TemperatureCorrelationDataRow( 0 , 60 , 1.057 ),
            new TemperatureCorrelationDataRow( 0 , 65 , 1.066 ),
            new TemperatureCorrelationDataRow( 0 , 70 , 1.075 ),
            new TemperatureCorrelationDataRow( 0 , 75 , 1.084 ),
            new TemperatureCorrelationDataRow( 0 , 80 , 1.093 ),
            new TemperatureCorrelationDataRow( 0 , 85 , 1.102 ),
            new TemperatureCorrelationDataRow( 0 , 90 , 1.111 ),
            new TemperatureCorrelationDataRow( 5 , 50 , 1.033 ),
            new TemperatureCorrelationDataRow( 5 , 55 , 1.042 ),
            new TemperatureCorrelationDataRow( 5 , 60 , 1.051 ),
            new TemperatureCorrelationDataRow( 5 , 65 , 1.06 ),
            new TemperatureCorrelationDataRow( 5 , 70 , 1.069 ),
            new TemperatureCorrelationDataRow( 5 , 75 , 1.078 ),
            new TemperatureCorrelationDataRow( 5 , 80 , 1.087 ),
            new TemperatureCorrelationDataRow( 5 , 85 , 1.096 ),
            new TemperatureCorrelationDataRow( 5 , 90 , 1.105 ),
            new TemperatureCorrelationDataRow( 10 , 50 , 1.028 ),
            new TemperatureCorrelationDataRow( 10 , 55 , 1.037 ),
            new TemperatureCorrelationDataRow( 10 , 60 , 1.046 ),
            new TemperatureCorrelationDataRow( 10 , 65 , 1.055 ),
            new TemperatureCorrelationDataRow( 10 , 70 , 1.064 ),
            new TemperatureCorrelationDataRow( 10 , 75 , 1.072 ),
            new TemperatureCorrelationDataRow( 10 , 80 , 1.081 ),
            new TemperatureCorrelationDataRow( 10 , 85 , 1.09 ),
            new TemperatureCorrelationDataRow( 10 , 90 , 1.099 ),
            new TemperatureCorrelationDataRow( 15 , 50 , 1.023 ),
            new TemperatureCorrelationDataRow( 15 , 55 , 1.031 ),
            new TemperatureCorrelationDataRow( 15 , 60 , 1.04 ),
            new TemperatureCorrelationDataRow( 15 , 65 , 1.049 ),
            new TemperatureCorrelationDataRow( 15 , 70 , 1.058 ),
            new TemperatureCorrelationDataRow( 15 , 75 , 1.067 ),
            new TemperatureCorrelationDataRow( 15 , 80 , 1.076 ),
            new TemperatureCorrelationDataRow( 15 , 85 , 1.084 ),
            new TemperatureCorrelationDataRow( 15 , 90 , 1.093 ),
            new TemperatureCorrelationDataRow( 20 , 50 , 1.017 ),
            new TemperatureCorrelationDataRow( 20 , 55 , 1.026 ),
            new TemperatureCorrelationDataRow( 20 , 60 , 1.035 ),
            new TemperatureCorrelationDataRow( 20 , 65 , 1.044 ),
            new TemperatureCorrelationDataRow( 20 , 70 , 1.052 ),
            new TemperatureCorrelationDataRow( 20 , 75 , 1.061 ),
            new TemperatureCorrelationDataRow( 20 , 80 , 1.07 ),
            new TemperatureCorrelationDataRow( 20 , 85 , 1.079 ),
            new TemperatureCorrelationDataRow( 20 , 90 , 1.087 ),
            new TemperatureCorrelationDataRow( 25 , 50 , 1.012 ),
            new TemperatureCorrelationDataRow( 25 , 55 , 1.021 ),
            new TemperatureCorrelationDataRow( 25 , 60 , 1.029 ),
            new TemperatureCorrelationDataRow( 25 , 65 , 1.038 ),
            new TemperatureCorrelationDataRow( 25 , 70 , 1.047 ),
            new TemperatureCorrelationDataRow( 25 , 75 , 1.056 ),
            new TemperatureCorrelationDataRow( 25 , 80 , 1.064 ),
            new TemperatureCorrelationDataRow( 25 , 85 , 1.073 ),
            new TemperatureCorrelationDataRow( 25 , 90 , 1.082 ),
            new TemperatureCorrelationDataRow( 30 , 50 , 1.007 ),
            new TemperatureCorrelationDataRow( 30 , 55 , 1.015 ),
            new TemperatureCorrelationDataRow( 30 , 60 , 1.024 ),
            new TemperatureCorrelationDataRow( 30 , 65 , 1.033 ),
            new TemperatureCorrelationDataRow( 30 , 70 , 1.041 ),
            new TemperatureCorrelationDataRow( 30 , 75 , 1.05 ),
            new TemperatureCorrelationDataRow( 30 , 80 , 1.059 ),
            new TemperatureCorrelationDataRow( 30 , 85 , 1.067 ),
            new TemperatureCorrelationDataRow( 30 , 90 , 1.076 ),
            new TemperatureCorrelationDataRow( 35 , 50 , 1.002 ),
            new TemperatureCorrelationDataRow( 35 , 55 , 1.01 ),
            new TemperatureCorrelationDataRow( 35 , 60 , 1.019 ),
            new TemperatureCorrelationDataRow( 35 , 65 , 1.028 ),
            new TemperatureCorrelationDataRow( 35 , 70 , 1.036 ),
            new TemperatureCorrelationDataRow( 35 , 75 , 1.045 ),
            new TemperatureCorrelationDataRow( 35 , 80 , 1.054 ),
            new TemperatureCorrelationDataRow( 35 , 85 , 1.062 ),
            new TemperatureCorrelationDataRow( 35 , 90 , 1.071 ),
            new TemperatureCorrelationDataRow( 40 , 50 , 0.997 ),
            new TemperatureCorrelationDataRow( 40 , 55 , 1.005 ),
            new TemperatureCorrelationDataRow( 40 , 60 , 1.014 ),
            new TemperatureCorrelationDataRow( 40 , 65 , 1.023 ),
            new TemperatureCorrelationDataRow( 40 , 70 , 1.031 ),
            new TemperatureCorrelationDataRow( 40 , 75 , 1.04 ),
            new TemperatureCorrelationDataRow( 40 , 80 , 1.048 ),
            new TemperatureCorrelationDataRow( 40 , 85 , 1.057 ),
            new TemperatureCorrelationDataRow( 40 , 90 , 1.065 ),
            new TemperatureCorrelationDataRow( 45 , 50 , 0.992 ),
            new TemperatureCorrelationDataRow( 45 , 55 , 1.0 ),
            new TemperatureCorrelationDataRow( 45 , 60 , 1.009 ),
            new TemperatureCorrelationDataRow( 45 , 65 , 1.017 ),
            new TemperatureCorrelationDataRow( 45 , 70 , 1.026 ),
            new TemperatureCorrelationDataRow( 45 , 75 , 1.035 ),
            new TemperatureCorrelationDataRow( 45 , 80 , 1.043 ),
            new TemperatureCorrelationDataRow( 45 , 85 , 1.051 ),
            new TemperatureCorrelationDataRow( 45 , 90 , 1.06 ),
            new TemperatureCorrelationDataRow( 50 , 50 , 0.987 ),
            new TemperatureCorrelationDataRow( 50 , 55 , 0.995 ),
            new TemperatureCorrelationDataRow( 50 , 60 , 1.004 ),
            new TemperatureCorrelationDataRow( 50 , 65 , 1.012 ),
            new TemperatureCorrelationDataRow( 50 , 70 , 1.021 ),
            new TemperatureCorrelationDataRow( 50 , 75 , 1.029 ),
            new TemperatureCorrelationDataRow( 50 , 80 , 1.038 ),
            new TemperatureCorrelationDataRow( 50 , 85 , 1.046 ),
            new TemperatureCorrelationDataRow( 50 , 90 , 1.055 ),
            new TemperatureCorrelationDataRow( 55 , 50 , 0.982 ),
            new TemperatureCorrelationDataRow( 55 , 55 , 0.99 ),
            new TemperatureCorrelationDataRow( 55 , 60 , 0.999 ),
            new TemperatureCorrelationDataRow( 55 , 65 , 1.008 ),
            new TemperatureCorrelationDataRow( 55 , 70 , 1.016 ),
            new TemperatureCorrelationDataRow( 55 , 75 , 1.024 ),
            new TemperatureCorrelationDataRow( 55 , 80 , 1.033 ),
            new TemperatureCorrelationDataRow( 55 , 85 , 1.041 ),
            new TemperatureCorrelationDataRow( 55 , 90 , 1.05 ),
            new TemperatureCorrelationDataRow( 60 , 50 , 0.977 ),
            new TemperatureCorrelationDataRow( 60 , 55 , 0.986 ),
            new TemperatureCorrelationDataRow( 60 , 60 , 0.994 ),
            new TemperatureCorrelationDataRow( 60 , 65 , 1.003 ),
            new TemperatureCorrelationDataRow( 60 , 70 , 1.011 ),
            new TemperatureCorrelationDataRow( 60 , 75 , 1.019 ),
            new TemperatureCorrelationDataRow( 60 , 80 , 1.028 ),
            new TemperatureCorrelationDataRow( 60 , 85 , 1.036 ),
            new TemperatureCorrelationDataRow( 60 , 90 , 1.045 ),
            new TemperatureCorrelationDataRow( 65 , 50 , 0.973 ),
            new TemperatureCorrelationDataRow( 65 , 55 , 0.981 ),
            new TemperatureCorrelationDataRow( 65 , 60 , 0.989 ),
            new TemperatureCorrelationDataRow( 65 , 65 , 0.998 ),
            new TemperatureCorrelationDataRow( 65 , 70 , 1.006 ),
            new TemperatureCorrelationDataRow( 65 , 75 , 1.015 ),
            new TemperatureCorrelationDataRow( 65 , 80 , 1.023 ),
            new TemperatureCorrelationDataRow( 65 , 85 , 1.031 ),
            new TemperatureCorrelationDataRow( 65 , 90 , 1.04 ),
            new TemperatureCorrelationDataRow( 70 , 50 , 0.968 ),
            new TemperatureCorrelationDataRow( 70 , 55 , 0.976 ),
            new TemperatureCorrelationDataRow( 70 , 60 , 0.985 ),
            new TemperatureCorrelationDataRow( 70 , 65 , 0.993 ),
            new TemperatureCorrelationDataRow( 70 , 70 , 1.001 ),
            new TemperatureCorrelationDataRow( 70 , 75 , 1.01 ),
            new TemperatureCorrelationDataRow( 70 , 80 , 1.018 ),
            new TemperatureCorrelationDataRow( 70 , 85 , 1.026 ),
            new TemperatureCorrelationDataRow( 70 , 90 , 1.035 ),
            new TemperatureCorrelationDataRow( 75 , 50 , 0.963 ),
            new TemperatureCorrelationDataRow( 75 , 55 , 0.972 ),
            new TemperatureCorrelationDataRow( 75 , 60 , 0.98 ),
            new TemperatureCorrelationDataRow( 75 , 65 , 0.988 ),
            new TemperatureCorrelationDataRow( 75 , 70 , 0.997 ),
            new TemperatureCorrelationDataRow( 75 , 75 , 1.005 ),
            new TemperatureCorrelationDataRow( 75 , 80 , 1.013 ),
            new TemperatureCorrelationDataRow( 75 , 85 , 1.022 ),
            new TemperatureCorrelationDataRow( 75 , 90 , 1.03 ),
            new TemperatureCorrelationDataRow( 80 , 50 , 0.959 ),
            new TemperatureCorrelationDataRow( 80 , 55 , 0.967 ),
            new TemperatureCorrelationDataRow( 80 , 60 , 0.976 ),
            new TemperatureCorrelationDataRow( 80 , 65 , 0.984 ),
            new TemperatureCorrelationDataRow( 80 , 70 , 0.992 ),
            new TemperatureCorrelationDataRow( 80 , 75 , 1.0 ),
            new TemperatureCorrelationDataRow( 80 , 80 , 1.009 ),
            new TemperatureCorrelationDataRow( 80 , 85 , 1.017 ),
            new TemperatureCorrelationDataRow( 80 , 90 , 1.025 ),
            new TemperatureCorrelationDataRow( 85 , 50 , 0.955 ),
            new TemperatureCorrelationDataRow( 85 , 55 , 0.963 ),
            new TemperatureCorrelationDataRow( 85 , 60 , 0.971 ),
            new TemperatureCorrelationDataRow( 85 , 65 , 0.979 ),
            new TemperatureCorrelationDataRow( 85 , 70 , 0.988 ),
            new TemperatureCorrelationDataRow( 85 , 75 , 0.996 ),
            new TemperatureCorrelationDataRow( 85 , 80 , 1.004 ),
            new TemperatureCorrelationDataRow( 85 , 85 , 1.012 ),
            new TemperatureCorrelationDataRow( 85 , 90 , 1.02 ),
            new TemperatureCorrelationDataRow( 90 , 50 , 0.95 ),
            new TemperatureCorrelationDataRow( 90 , 55 , 0.958 ),
            new TemperatureCorrelationDataRow( 90 , 60 , 0.967 ),
            new TemperatureCorrelationDataRow( 90 , 65 , 0.975 ),
            new TemperatureCorrelationDataRow( 90 , 70 , 0.983 ),
            new TemperatureCorrelationDataRow( 90 , 75 , 0.991 ),
            new TemperatureCorrelationDataRow( 90 , 80 , 0.999 ),
            new TemperatureCorrelationDataRow( 90 , 85 , 1.008 ),
            new TemperatureCorrelationDataRow( 90 , 90 , 1.016 ),
            new TemperatureCorrelationDataRow( 95 , 50 , 0.946 ),
            new TemperatureCorrelationDataRow( 95 , 55 , 0.954 ),
            new TemperatureCorrelationDataRow( 95 , 60 , 0.962 ),
            new TemperatureCorrelationDataRow( 95 , 65 , 0.97 ),
            new TemperatureCorrelationDataRow( 95 , 70 , 0.979 ),
            new TemperatureCorrelationDataRow( 95 , 75 , 0.987 ),
            new TemperatureCorrelationDataRow( 95 , 80 , 0.995 ),
            new TemperatureCorrelationDataRow( 95 , 85 , 1.003 ),
            new TemperatureCorrelationDataRow( 95 , 90 , 1.011 ),
            new TemperatureCorrelationDataRow( 100 , 50 , 0.942 ),
            new TemperatureCorrelationDataRow( 100 , 55 , 0.95 ),
            new TemperatureCorrelationDataRow( 100 , 60 , 0.958 ),
            new TemperatureCorrelationDataRow( 100 , 65 , 0.966 ),
            new TemperatureCorrelationDataRow( 100 , 70 , 0.97 ),
            new TemperatureCorrelationDataRow( 100 , 75 , 0.982 ),
            new TemperatureCorrelationDataRow( 100 , 80 , 0.99 ),
            new TemperatureCorrelationDataRow( 100 , 85 , 0.998 ),
            new TemperatureCorrelationDataRow( 100 , 90 , 1.007 ),
            new TemperatureCorrelationDataRow( 105 , 50 , 0.938 ),
            new TemperatureCorrelationDataRow( 105 , 55 , 0.946 ),
            new TemperatureCorrelationDataRow( 105 , 60 , 0.954 ),
            new TemperatureCorrelationDataRow( 105 , 65 , 0.962 ),
            new TemperatureCorrelationDataRow( 105 , 70 , 0.97 ),
            new TemperatureCorrelationDataRow( 105 , 75 , 0.978 ),
            new TemperatureCorrelationDataRow( 105 , 80 , 0.986 ),
            new TemperatureCorrelationDataRow( 105 , 85 , 0.994 ),
            new TemperatureCorrelationDataRow( 105 , 90 , 1.002 ),
            new TemperatureCorrelationDataRow( 110 , 50 , 0.933 ),
            new TemperatureCorrelationDataRow( 110 , 55 , 0.942 ),
            new TemperatureCorrelationDataRow( 110 , 60 , 0.95 ),
            new TemperatureCorrelationDataRow( 110 , 65 , 0.952 ),
            new TemperatureCorrelationDataRow( 110 , 70 , 0.966 ),
            new TemperatureCorrelationDataRow( 110 , 75 , 0.974 ),
            new TemperatureCorrelationDataRow( 110 , 80 , 0.982 ),
            new TemperatureCorrelationDataRow( 110 , 85 , 0.99 ),
            new TemperatureCorrelationDataRow( 110 , 90 , 0.998 )
        };

        /// <summary>
        /// Depressurization grid with the same 243 pairs and the same (outside, inside, factor)
        /// argument order. The trend here runs the other way: outside -20 falls from 0.865 at
        /// inside 50 to 0.833 at inside 90. For fixed inside 70, the factor climbs from 0.849 at
        /// outside -20 to 1.068 at outside 110. Like the pressurization list, it is public and
        /// mutable.
        /// </summary>
        static public System.Collections.Generic.List<TemperatureCorrelationDataRow> DepressurizationFactors = new System.Collections.Generic.List<TemperatureCorrelationDataRow>()
        {
            new TemperatureCorrelationDataRow(-20, 50, 0.865),
            new TemperatureCorrelationDataRow(-20, 55, 0.861),
            new TemperatureCorrelationDataRow(-20, 60, 0.857),
            new TemperatureCorrelationDataRow(-20, 65, 0.853),
            new TemperatureCorrelationDataRow(-20, 70, 0.849),
            new TemperatureCorrelationDataRow(-20, 75, 0.845),
            new TemperatureCorrelationDataRow(-20, 80, 0.841),
            new TemperatureCorrelationDataRow(-20, 85, 0.837),
            new TemperatureCorrelationDataRow(-20, 90, 0.833),
            new TemperatureCorrelationDataRow(-15, 50, 0.874),
            new TemperatureCorrelationDataRow(-15, 55, 0.870),
            new TemperatureCorrelationDataRow(-15, 60, 0.866),
            new TemperatureCorrelationDataRow(-15, 65, 0.862),
            new TemperatureCorrelationDataRow(-15, 70, 0.858),
            new TemperatureCorrelationDataRow(-15, 75, 0.854),
            new TemperatureCorrelationDataRow(-15, 80, 0.850),
            new TemperatureCorrelationDataRow(-15, 85, 0.846),
            new TemperatureCorrelationDataRow(-15, 90, 0.842),
            new TemperatureCorrelationDataRow(-10, 50, 0.883),
            new TemperatureCorrelationDataRow(-10, 55, 0.879),
            new TemperatureCorrelationDataRow(-10, 60, 0.874),
            new TemperatureCorrelationDataRow(-10, 65, 0.870),
            new TemperatureCorrelationDataRow(-10, 70, 0.866),
            new TemperatureCorrelationDataRow(-10, 75, 0.862),
            new TemperatureCorrelationDataRow(-10, 80, 0.858),
            new TemperatureCorrelationDataRow(-10, 85, 0.854),
            new TemperatureCorrelationDataRow(-10, 90, 0.850),
            new TemperatureCorrelationDataRow(-5, 50, 0.892),
            new TemperatureCorrelationDataRow(-5, 55, 0.887),
            new TemperatureCorrelationDataRow(-5, 60, 0.883),
            new TemperatureCorrelationDataRow(-5, 65, 0.879),
            new TemperatureCorrelationDataRow(-5, 70, 0.875),
            new TemperatureCorrelationDataRow(-5, 75, 0.871),
            new TemperatureCorrelationDataRow(-5, 80, 0.867),
            new TemperatureCorrelationDataRow(-5, 85, 0.863),
            new TemperatureCorrelationDataRow(-5, 90, 0.859),
            new TemperatureCorrelationDataRow(0, 50, 0.900),
            new TemperatureCorrelationDataRow(0, 55, 0.896),
            new TemperatureCorrelationDataRow(0, 60, 0.892),
            new TemperatureCorrelationDataRow(0, 65, 0.887),
            new TemperatureCorrelationDataRow(0, 70, 0.883),
            new TemperatureCorrelationDataRow(0, 75, 0.879),
            new TemperatureCorrelationDataRow(0, 80, 0.875),
            new TemperatureCorrelationDataRow(0, 85, 0.871),
            new TemperatureCorrelationDataRow(0, 90, 0.867),
            new TemperatureCorrelationDataRow(5, 50, 0.909),
            new TemperatureCorrelationDataRow(5, 55, 0.905),
            new TemperatureCorrelationDataRow(5, 60, 0.900),
            new TemperatureCorrelationDataRow(5, 65, 0.896),
            new TemperatureCorrelationDataRow(5, 70, 0.892),
            new TemperatureCorrelationDataRow(5, 75, 0.888),
            new TemperatureCorrelationDataRow(5, 80, 0.883),
            new TemperatureCorrelationDataRow(5, 85, 0.879),
            new TemperatureCorrelationDataRow(5, 90, 0.875),
            new TemperatureCorrelationDataRow(10, 50, 0.918),
            new TemperatureCorrelationDataRow(10, 55, 0.913),
            new TemperatureCorrelationDataRow(10, 60, 0.909),
            new TemperatureCorrelationDataRow(10, 65, 0.905),
            new TemperatureCorrelationDataRow(10, 70, 0.900),
            new TemperatureCorrelationDataRow(10, 75, 0.896),
            new TemperatureCorrelationDataRow(10, 80, 0.892),
            new TemperatureCorrelationDataRow(10, 85, 0.888),
            new TemperatureCorrelationDataRow(10, 90, 0.884),
            new TemperatureCorrelationDataRow(15, 50, 0.927),
            new TemperatureCorrelationDataRow(15, 55, 0.922),
            new TemperatureCorrelationDataRow(15, 60, 0.918),
            new TemperatureCorrelationDataRow(15, 65, 0.913),
            new TemperatureCorrelationDataRow(15, 70, 0.909),
            new TemperatureCorrelationDataRow(15, 75, 0.905),
            new TemperatureCorrelationDataRow(15, 80, 0.900),
            new TemperatureCorrelationDataRow(15, 85, 0.896),
            new TemperatureCorrelationDataRow(15, 90, 0.892),
            new TemperatureCorrelationDataRow(20, 50, 0.935),
            new TemperatureCorrelationDataRow(20, 55, 0.931),
            new TemperatureCorrelationDataRow(20, 60, 0.926),
            new TemperatureCorrelationDataRow(20, 65, 0.922),
            new TemperatureCorrelationDataRow(20, 70, 0.917),
            new TemperatureCorrelationDataRow(20, 75, 0.913),
            new TemperatureCorrelationDataRow(20, 80, 0.909),
            new TemperatureCorrelationDataRow(20, 85, 0.905),
            new TemperatureCorrelationDataRow(20, 90, 0.900),
            new TemperatureCorrelationDataRow(25, 50, 0.944),
            new TemperatureCorrelationDataRow(25, 55, 0.939),
            new TemperatureCorrelationDataRow(25, 60, 0.935),
            new TemperatureCorrelationDataRow(25, 65, 0.930),
            new TemperatureCorrelationDataRow(25, 70, 0.926),
            new TemperatureCorrelationDataRow(25, 75, 0.922),
            new TemperatureCorrelationDataRow(25, 80, 0.917),
            new TemperatureCorrelationDataRow(25, 85, 0.913),
            new TemperatureCorrelationDataRow(25, 90, 0.909),
            new TemperatureCorrelationDataRow(30, 50, 0.952),
            new TemperatureCorrelationDataRow(30, 55, 0.948),
            new TemperatureCorrelationDataRow(30, 60, 0.943),
            new TemperatureCorrelationDataRow(30, 65, 0.939),
            new TemperatureCorrelationDataRow(30, 70, 0.934),
            new TemperatureCorrelationDataRow(30, 75, 0.930),
            new TemperatureCorrelationDataRow(30, 80, 0.926),
            new TemperatureCorrelationDataRow(30, 85, 0.921),
            new TemperatureCorrelationDataRow(30, 90, 0.917),
            new TemperatureCorrelationDataRow(35, 50, 0.961),
            new TemperatureCorrelationDataRow(35, 55, 0.956),
            new TemperatureCorrelationDataRow(35, 60, 0.952),
            new TemperatureCorrelationDataRow(35, 65, 0.947),
            new TemperatureCorrelationDataRow(35, 70, 0.943),
            new TemperatureCorrelationDataRow(35, 75, 0.938),
            new TemperatureCorrelationDataRow(35, 80, 0.934),
            new TemperatureCorrelationDataRow(35, 85, 0.930),
            new TemperatureCorrelationDataRow(35, 90, 0.926),
            new TemperatureCorrelationDataRow(40, 50, 0.970),
            new TemperatureCorrelationDataRow(40, 55, 0.965),
            new TemperatureCorrelationDataRow(40, 60, 0.960),
            new TemperatureCorrelationDataRow(40, 65, 0.956),
            new TemperatureCorrelationDataRow(40, 70, 0.951),
            new TemperatureCorrelationDataRow(40, 75, 0.947),
            new TemperatureCorrelationDataRow(40, 80, 0.942),
            new TemperatureCorrelationDataRow(40, 85, 0.938),
            new TemperatureCorrelationDataRow(40, 90, 0.934),
            new TemperatureCorrelationDataRow(45, 50, 0.978),
            new TemperatureCorrelationDataRow(45, 55, 0.974),
            new TemperatureCorrelationDataRow(45, 60, 0.967),
            new TemperatureCorrelationDataRow(45, 65, 0.964),
            new TemperatureCorrelationDataRow(45, 70, 0.960),
            new TemperatureCorrelationDataRow(45, 75, 0.955),
            new TemperatureCorrelationDataRow(45, 80, 0.951),
            new TemperatureCorrelationDataRow(45, 85, 0.946),
            new TemperatureCorrelationDataRow(45, 90, 0.942),
            new TemperatureCorrelationDataRow(50, 50, 0.987),
            new TemperatureCorrelationDataRow(50, 55, 0.982),
            new TemperatureCorrelationDataRow(50, 60, 0.977),
            new TemperatureCorrelationDataRow(50, 65, 0.973),
            new TemperatureCorrelationDataRow(50, 70, 0.968),
            new TemperatureCorrelationDataRow(50, 75, 0.963),
            new TemperatureCorrelationDataRow(50, 80, 0.959),
            new TemperatureCorrelationDataRow(50, 85, 0.955),
            new TemperatureCorrelationDataRow(50, 90, 0.950),
            new TemperatureCorrelationDataRow(55, 50, 0.995),
            new TemperatureCorrelationDataRow(55, 55, 0.990),
            new TemperatureCorrelationDataRow(55, 60, 0.986),
            new TemperatureCorrelationDataRow(55, 65, 0.981),
            new TemperatureCorrelationDataRow(55, 70, 0.976),
            new TemperatureCorrelationDataRow(55, 75, 0.972),
            new TemperatureCorrelationDataRow(55, 80, 0.967),
            new TemperatureCorrelationDataRow(55, 85, 0.963),
            new TemperatureCorrelationDataRow(55, 90, 0.958),
            new TemperatureCorrelationDataRow(60, 50, 1.004),
            new TemperatureCorrelationDataRow(60, 55, 0.999),
            new TemperatureCorrelationDataRow(60, 60, 0.994),
            new TemperatureCorrelationDataRow(60, 65, 0.989),
            new TemperatureCorrelationDataRow(60, 70, 0.985),
            new TemperatureCorrelationDataRow(60, 75, 0.980),
            new TemperatureCorrelationDataRow(60, 80, 0.976),
            new TemperatureCorrelationDataRow(60, 85, 0.971),
            new TemperatureCorrelationDataRow(60, 90, 0.967),
            new TemperatureCorrelationDataRow(65, 50, 1.012),
            new TemperatureCorrelationDataRow(65, 55, 1.008),
            new TemperatureCorrelationDataRow(65, 60, 1.003),
            new TemperatureCorrelationDataRow(65, 65, 0.998),
            new TemperatureCorrelationDataRow(65, 70, 0.993),
            new TemperatureCorrelationDataRow(65, 75, 0.988),
            new TemperatureCorrelationDataRow(65, 80, 0.984),
            new TemperatureCorrelationDataRow(65, 85, 0.979),
            new TemperatureCorrelationDataRow(65, 90, 0.975),
            new TemperatureCorrelationDataRow(70, 50, 1.021),
            new TemperatureCorrelationDataRow(70, 55, 1.016),
            new TemperatureCorrelationDataRow(70, 60, 1.011),
            new TemperatureCorrelationDataRow(70, 65, 1.006),
            new TemperatureCorrelationDataRow(70, 70, 1.001),
            new TemperatureCorrelationDataRow(70, 75, 0.997),
            new TemperatureCorrelationDataRow(70, 80, 0.992),
            new TemperatureCorrelationDataRow(70, 85, 0.988),
            new TemperatureCorrelationDataRow(70, 90, 0.983),
            new TemperatureCorrelationDataRow(75, 50, 1.029),
            new TemperatureCorrelationDataRow(75, 55, 1.024),
            new TemperatureCorrelationDataRow(75, 60, 1.019),
            new TemperatureCorrelationDataRow(75, 65, 1.015),
            new TemperatureCorrelationDataRow(75, 70, 1.010),
            new TemperatureCorrelationDataRow(75, 75, 1.005),
            new TemperatureCorrelationDataRow(75, 80, 1.000),
            new TemperatureCorrelationDataRow(75, 85, 0.996),
            new TemperatureCorrelationDataRow(75, 90, 0.991),
            new TemperatureCorrelationDataRow(80, 50, 1.038),
            new TemperatureCorrelationDataRow(80, 55, 1.033),
            new TemperatureCorrelationDataRow(80, 60, 1.028),
            new TemperatureCorrelationDataRow(80, 65, 1.023),
            new TemperatureCorrelationDataRow(80, 70, 1.018),
            new TemperatureCorrelationDataRow(80, 75, 1.013),
            new TemperatureCorrelationDataRow(80, 80, 1.009),
            new TemperatureCorrelationDataRow(80, 85, 1.004),
            new TemperatureCorrelationDataRow(80, 90, 0.999),
            new TemperatureCorrelationDataRow(85, 50, 1.046),
            new TemperatureCorrelationDataRow(85, 55, 1.041),
            new TemperatureCorrelationDataRow(85, 60, 1.036),
            new TemperatureCorrelationDataRow(85, 65, 1.031),
            new TemperatureCorrelationDataRow(85, 70, 1.026),
            new TemperatureCorrelationDataRow(85, 75, 1.022),
            new TemperatureCorrelationDataRow(85, 80, 1.017),
            new TemperatureCorrelationDataRow(85, 85, 1.012),
            new TemperatureCorrelationDataRow(85, 90, 1.008),
            new TemperatureCorrelationDataRow(90, 50, 1.055),
            new TemperatureCorrelationDataRow(90, 55, 1.050),
            new TemperatureCorrelationDataRow(90, 60, 1.045),
            new TemperatureCorrelationDataRow(90, 65, 1.040),
            new TemperatureCorrelationDataRow(90, 70, 1.035),
            new TemperatureCorrelationDataRow(90, 75, 1.030),
            new TemperatureCorrelationDataRow(90, 80, 1.025),
            new TemperatureCorrelationDataRow(90, 85, 1.020),
            new TemperatureCorrelationDataRow(90, 90, 1.016),
            new TemperatureCorrelationDataRow(95, 50, 1.063),
            new TemperatureCorrelationDataRow(95, 55, 1.058),
            new TemperatureCorrelationDataRow(95, 60, 1.053),
            new TemperatureCorrelationDataRow(95, 65, 1.048),
            new TemperatureCorrelationDataRow(95, 70, 1.043),
            new TemperatureCorrelationDataRow(95, 75, 1.038),
            new TemperatureCorrelationDataRow(95, 80, 1.033),
            new TemperatureCorrelationDataRow(95, 85, 1.028),
            new TemperatureCorrelationDataRow(95, 90, 1.024),
            new TemperatureCorrelationDataRow(100, 50, 1.072),
            new TemperatureCorrelationDataRow(100, 55, 1.066),
            new TemperatureCorrelationDataRow(100, 60, 1.061),
            new TemperatureCorrelationDataRow(100, 65, 1.056),
            new TemperatureCorrelationDataRow(100, 70, 1.051),
            new TemperatureCorrelationDataRow(100, 75, 1.046),
            new TemperatureCorrelationDataRow(100, 80, 1.041),
            new TemperatureCorrelationDataRow(100, 85, 1.037),
            new TemperatureCorrelationDataRow(100, 90, 1.032),
            new TemperatureCorrelationDataRow(105, 50, 1.080),
            new TemperatureCorrelationDataRow(105, 55, 1.075),
            new TemperatureCorrelationDataRow(105, 60, 1.070),
            new TemperatureCorrelationDataRow(105, 65, 1.064),
            new TemperatureCorrelationDataRow(105, 70, 1.059),
            new TemperatureCorrelationDataRow(105, 75, 1.054),
            new TemperatureCorrelationDataRow(105, 80, 1.050),
            new TemperatureCorrelationDataRow(105, 85, 1.045),
            new TemperatureCorrelationDataRow(105, 90, 1.040),
            new TemperatureCorrelationDataRow(110, 50, 1.088),
            new TemperatureCorrelationDataRow(110, 55, 1.083),
            new TemperatureCorrelationDataRow(110, 60, 1.078),
            new TemperatureCorrelationDataRow(110, 65, 1.073),
            new TemperatureCorrelationDataRow(110, 70, 1.068),
            new TemperatureCorrelationDataRow(110, 75, 1.063),
            new TemperatureCorrelationDataRow(110, 80, 1.058),
            new TemperatureCorrelationDataRow(110, 85, 1.053),
            new TemperatureCorrelationDataRow(110, 90, 1.048)
        };

        /// <summary>
        /// One grid point of a lookup table: a pair of whole-degree temperatures and the factor
        /// stored for that pair. The properties have public setters, so a row already in one of the
        /// lists can be changed in place and the next lookup will see the change.
        /// </summary>
        public class TemperatureCorrelationDataRow
        {
            /// <summary>
            /// Compared for exact equality with the snapped and clamped inside temperature; in both
            /// tables it holds a multiple of 5 from 50 to 90.
            /// </summary>
            public int InsideTempF { get; set; }
            /// <summary>
            /// Compared for exact equality with the snapped and clamped outside temperature; in
            /// both tables it runs from -20 to 110 in steps of 5.
            /// </summary>
            public int OutsideTempF { get; set; }
            /// <summary>
            /// Returned as-is by EstimateCorrelationFactor; no scaling or rounding is applied to it
            /// afterwards.
            /// </summary>
            public double Factor { get; set; }

            /// <summary>
            /// Takes outside first and inside second, the reverse of the property order above.
            /// Every table row is written for this order. Swapping the parameters would store
            /// -20..110 as inside values, so lookups with inside clamped to 50..90 would hit the
            /// wrong rows or none at all.
            /// </summary>
            public TemperatureCorrelationDataRow(int outside, int inside, double factor)
            {
                // Values are stored as given, with no snapping or range check. A row whose inside
                // value is outside 50..90, or is not a multiple of 5, can never be matched by the
                // lookup.
                OutsideTempF = outside;
                InsideTempF = inside;
                Factor = factor;
            }
        }
    }
}
