using System;
using System.Linq;
using CommonCalcApp;

namespace CommonCalcApp.Tests
{
    public class ConversionAndRegressionTests
    {
        [Theory]
        [InlineData(100.0, Units.CFM, Units.CubicMetersPerHour, 169.9)]
        [InlineData(100.0, Units.Celsius, Units.Farenheit, 212.0)]
        [InlineData(50.0, Units.Pascals, Units.Pascals, 50.0)]
        [InlineData(null, Units.CFM, Units.LitersPerSecond, 0.0)]
        public void UnitConvert_GivesTheValueInTheTargetUnit(double? value, Units from, Units to, double expected)
        {
            Assert.Equal(expected, Conversion.UnitConvert(value, from, to), 1);
        }

        static (double[] pressures, double[] flows) Readings(double c, double n)
        {
            double[] pressures = { 10, 20, 30, 40, 50, 60 };
            return (pressures, pressures.Select(p => c * Math.Pow(p, n)).ToArray());
        }

        [Fact]
        public void StandardRegression_GivesNAndCOfTheReadings()
        {
            var (pressures, flows) = Readings(0.012, 0.65);
            RegressionResult result = new Regression().GenerateStandardRegression(pressures, flows, 0.65);

            Assert.Equal(0.65, result.CalculatedSlope, 6);
            Assert.Equal(0.012, result.Intercept, 6);
            Assert.Equal(1.0, result.CorrelationR2, 6);
            Assert.Equal(6, result.PointsUsed);
        }

        [Fact]
        public void SinglePoint_UsesTheDefaultSlopeAndHasNoSpread()
        {
            RegressionResult result = new Regression().GenerateStandardRegression(new[] { 50.0 }, new[] { 0.1 }, 0.65);

            Assert.Equal(0.65, result.CalculatedSlope);
            Assert.Equal(0.1 / Math.Pow(50, 0.65), result.Intercept, 9);
            Assert.Equal(0, result.SumOfLnPdiffsquared);
            Assert.Equal(0, result.AirFlowConfidence(50));
        }

        [Fact]
        public void SingleStationUncertainty_CarriedToTheReferencePressure_GrowsTheBiasByTheLogRatio()
        {
            // Room pressure 25 Pa, reference 50 Pa: ln 2 = 0.6931. Bias 0.02, precision 0.01, t = 2:
            // √((1 + 0.4805) × 0.0004 + 4 × 0.0001) = √0.00099218 = 0.031499.
            Assert.Equal(0.031499, Regression.CalculateSingleStationUncertaintyAtRef(50, 25, 0.01, 0.02, 2), 6);
        }

        [Fact]
        public void Regression_RefusesUnpairedValues()
        {
            Assert.Throws<Exception>(() => new Regression().GenerateStandardRegression(new[] { 10.0, 20.0 }, new[] { 1.0 }, 0.65));
        }

        [Fact]
        public void AttmaEquivalentLeakageArea_IsTheFlowOverCdAndTheVelocityAtTheReferencePressure()
        {
            // C = 0.05 m³/s/Paⁿ, n = 0.65: Q50 = 0.05 × 50^0.65 = 0.6358 m³/s; the air speed at 50 Pa
            // and 1.2 kg/m³ is √(2 × 50 / 1.2) = 9.129 m/s; with Cd = 0.61 the area is 0.1142 m².
            double eqla = 0;
            Assert.True(DataSetResultsCalculator.CalculateEQLA_m2_ATTMA(0.05, 50, 0.65, ref eqla, 1.2));

            Assert.Equal(0.05 * Math.Pow(50, 0.65) / (0.61 * Math.Sqrt(2 * 50 / 1.2)), eqla, 9);
        }

        [Fact]
        public void Confidence_IsZeroBelowThreePointsAndGrowsWithScatter()
        {
            var (pressures, flows) = Readings(0.012, 0.65);
            flows[1] *= 1.05;
            flows[4] *= 0.96;
            RegressionResult scattered = new Regression().GenerateStandardRegression(pressures, flows, 0.65);
            RegressionResult twoPoints = new Regression().GenerateStandardRegression(pressures.Take(2).ToArray(), flows.Take(2).ToArray(), 0.65);

            Assert.True(scattered.AirFlowConfidence(50) > 0);
            Assert.Equal(0, twoPoints.AirFlowConfidence(50));
        }
    }
}
