using System;
using System.Collections.Generic;
using System.Linq;

///<summary>Perform regression and calculate values typically needed in automation tools.</summary>
///<remarks> 
///     For detailed description of process see ISO 2006:8530-1 Annex D
///     Also see CGSB 149.10-M86, ISO 5167-1, ISO 5167-2, ISO 5167-4, ISO 5168
/// </remarks>

namespace CommonCalcApp
{
    /// <summary>
    /// Handle curve fitting for: Safe Flow Engineering, NFPA, and ISO
    /// </summary>
    public class Regression
    {
        /// <summary>
        /// Holds the result of the most recent Generate call; each Generate method clears and
        /// refills this same instance, so a caller that keeps a reference sees it overwritten by
        /// the next fit.
        /// </summary>
        public RegressionResult Results;
        /// <summary>
        /// Stored as a double so that expressions such as (PointCount - 1) / PointCount in
        /// EFLAConfidence use floating-point division rather than integer division.
        /// </summary>
        protected double PointCount;
        protected double StdDeviationOfN;
        protected double StdDeviationOfC;
        protected double Sxx;
        protected double Syx;
        /// <summary>
        /// In the weighted CGSB fit this is the sum of the weights, and q2inp is the weighted sum
        /// of ln(P). CGSBStandardError reads both after the fit has run.
        /// </summary>
        protected double q2;
        protected double q2inp;
        protected double Xbar;

        /// <summary>
        ///     Calculate the slope of two arrays. Used in Calibration checks.
        /// </summary>
        /// <param name="xArray">X Array</param>
        /// <param name="yArray">Y Array</param>
        /// <returns>slope</returns>
        public static double GetSlope(double[] xArray, double[] yArray)
        {
            // Least-squares slope of y on x, with no log transform. If every x value is the same,
            // the denominator is zero and the result is NaN or infinity rather than an exception.
            if (xArray == null) { throw new ArgumentNullException("xArray"); }
            if (yArray == null) { throw new ArgumentNullException("yArray"); }
            if (xArray.Length != yArray.Length) { throw new ArgumentException("Array Length Mismatch"); }
            if (xArray.Length < 2) { throw new ArgumentException("Arrays too short."); }

            double length = xArray.Length;

            double xyTotal = 0;
            double xTotal = 0;
            double yTotal = 0;
            double x_sqrTotal = 0;

            for (int i = 0; i < xArray.Length; i++)
            {
                xyTotal = xyTotal + xArray[i] * yArray[i];
                xTotal = xTotal + xArray[i];
                yTotal = yTotal + yArray[i];
                x_sqrTotal = x_sqrTotal + xArray[i] * xArray[i];
            }

            // Uses the form (Σxy - ΣxΣy/n) / (Σx² - (Σx)²/n). For example, x = {1, 2, 3} and y =
            // {2, 4, 6} give (28 - 24) / (14 - 12) = 2.
            return (xyTotal - xTotal * yTotal / length) / (x_sqrTotal - xTotal * xTotal / length);
        }
        #region "Bias properties"
        public double BiasPressure { get; set; }

        #endregion
        /// <summary>
        /// Constructor for a Regression object
        /// </summary>
        public Regression()
        {
            Results = new RegressionResult();
        }
        /// <summary>
        /// Use to clear out internal members 
        /// </summary>
        public void Clear()
        {
            // Resets every field the fit methods write. CGSBStandardError and EFLAConfidence
            // return 0 after this because PointCount becomes 0.
            Results.Clear();
            RegressionCompleted = false;
            PointCount = 0;
            Sxx = 0;
            Xbar = 0;
            StdDeviationOfN = 0;
            StdDeviationOfC = 0;
            q2inp = 0;
            Syx = 0;
            q2 = 0;
            q2 = 0;
            q2inp = 0;
            BiasPressure = 0;

        }
        /// <summary>
        /// Used for SAFE FLOW and if OutputControl.CurveFittingMethodUsed = REGRESSION.Standard
        /// </summary>
        /// <param name="YValues">Measured airflow values</param>
        /// <param name="DefaultSlope">used when a single point is passed in</param>
        public RegressionResult GenerateStandardRegression(double[] XValues, double[] YValues, double DefaultSlope)
        {
            // Fits ln(Q) = ln(C) + n·ln(P) by ordinary least squares. Every X and Y must be
            // positive, because their logarithms are taken.
            if (Results == null) { throw new Exception("Regression.GenerateStandardRegression: RegressionResult variable should never be null"); }
            Results.Clear();
            RegressionCompleted = false;
            PointCount = 0;
            Sxx = 0;
            Xbar = 0;
            double Syy = 0;
            double Sxy = 0;
            double Ybar = 0;
            double Xsqr = 0;
            StdDeviationOfN = 0;
            StdDeviationOfC = 0;
            q2inp = 0;
            Syx = 0;
            q2 = 0;
            double lnX;
            double lnY;
            double sumX = 0;
            double sumXsqr = 0;
            double sumY = 0;
            double sumYsqr = 0;
            double sumXY = 0;

            // Only the lengths are compared. A null array throws NullReferenceException here
            // instead of this message.
            if (XValues.Length != YValues.Length) { throw new Exception("XValues.Length != YValues.Length - pass pairs of values only to Regression"); }

            //If there was only one point passed into regression use it and the default slope parameter to calculate C
            if ((XValues.Length == 1 & YValues.Length == 1))
            {
                // With one point there is no slope to fit, so the supplied exponent is used and C
                // = Q / Pⁿ. For example, P = 50, Q = 0.1 and n = 0.65 give C ≈ 0.1 / 12.7 ≈
                // 0.0079.
                Results.CalculatedSlope = DefaultSlope;
                Results.PointsUsed = 1;
                Results.XBar = Ln(XValues[0]);
                Results.YBar = Ln(YValues[0]);
                Results.SumOfLnPsquared = Math.Pow(Results.XBar, 2);
                Results.SumOfLnPdiffsquared = Math.Pow((Ln(XValues[0]) - Results.XBar), 2);
                Results.Intercept = Math.Exp(Results.YBar - Results.XBar * DefaultSlope);
                Results.InterceptCL = Conversion.UnitConvert(Results.Intercept, Units.CubicMetersPerSecond, Units.CubicMetersPerHour);
                Results.CorrelationR2 = 1;
                Results.CorrelationR = 1;
                // With one point there is no spread, so both uncertainties and both confidence
                // values are reported as zero.
                Results.CalculatedStdDeviationOfC = 0; //no variance info is available
                Results.CalculatedStdDeviationOfN = 0;
                Results.ConfidenceN = 0;
                Results.ConfidenceC = 0;
                Results.SetResultAsValid();
                RegressionCompleted = true;
                return Results;
            }

            //calculate
            PointCount = XValues.Length;
            double[] xVals = new double[XValues.Length];
            double[] yVals = new double[YValues.Length];
            double X;
            double Y;
            for (int i = 0; i < PointCount; i++)
            {
                X = XValues[i];
                lnX = Ln(X);
                xVals[i] = lnX;
                Y = YValues[i];
                lnY = Ln(Y);
                yVals[i] = lnY;
            }
            for (int i = 0; i < PointCount; i++)
            {
                X = xVals[i];
                Y = yVals[i];

                sumX += X; //add x to the running number
                sumXsqr += Math.Pow(X, 2);
                sumY += Y;
                sumYsqr += Math.Pow(Y, 2);
                sumXY += X * Y;
            }

            double x_bar = sumX / PointCount;
            double y_bar = sumY / PointCount;
            this.Xbar = x_bar;
            Ybar = y_bar;

            //work out individual values
            for (int i = 0; i < PointCount; i++)
            {
                X = xVals[i];
                Y = yVals[i];
                Sxx += Math.Pow((X - Xbar), 2);
                Syy += Math.Pow((Y - Ybar), 2);
                Sxy += (X - Xbar) * (Y - Ybar);
                Xsqr += Math.Pow(X, 2);
            }
            // All three sums are divided by the same n - 1. The slope Sxy/Sxx and the correlation
            // are therefore unchanged, but SumOfLnPdiffsquared stores the sample variance of ln(P)
            // rather than a plain sum.
            Sxx = Sxx / (PointCount - 1);
            Syy = Syy / (PointCount - 1);
            Sxy = Sxy / (PointCount - 1);

            //Slope and intercept of log-log curve
            Results.CalculatedSlope = Sxy / Sxx;
            // The line passes through the point of means, so ln(C) = Ybar - n·Xbar. C is in the
            // same flow units as the Y values.
            Results.Intercept = Math.Exp(Ybar - Results.CalculatedSlope * Xbar);
            Results.CorrelationR = Sxy / Math.Sqrt(Sxx * Syy);
            Results.CorrelationR2 = Math.Pow(Results.CorrelationR, 2);

            Results.PointsUsed = PointCount;
            Results.XBar = x_bar;
            Results.YBar = y_bar;
            Results.SumOfLnPsquared = sumXsqr;
            Results.SumOfLnPdiffsquared = Sxx;
            // Needs PointsUsed and SumOfLnPdiffsquared to be set first. With fewer than three
            // points it writes zeros.
            this.CalculateVariances(this.Results, Syy, Sxy);

            Results.SetResultAsValid();
            RegressionCompleted = true;
            return Results;
        }
        /// <summary>
        /// Used for SAFE FLOW and if OutputControl.CurveFittingMethodUsed = REGRESSION.CGSBStandard
        /// </summary>
        /// <param name="YValues">Measured airflow values</param>
        /// <param name="DefaultSlope">used when a single point is passed in</param>
        public RegressionResult GenerateCGSBRegression(double[] XValues, double[] YValues, double DefaultSlope)
        {
            // Uses the same log-log model as the standard fit, but flows are converted from m³/s
            // to L/s before logs are taken, and with more than two points each point is weighted
            // by Q².
            if (Results == null) { throw new Exception("Regression.GenerateCGSBRegression: RegressionResult variable should never be null"); }
            Results.Clear();
            RegressionCompleted = false;
            PointCount = 0;
            Sxx = 0;
            Xbar = 0;
            double Syy = 0;
            double Sxy = 0;
            double Ybar = 0;
            double Xsqr = 0;
            StdDeviationOfN = 0;
            StdDeviationOfC = 0;
            double sumWweight = 0;
            double sumWweightXi = 0;
            double sumWweightYi = 0;
            double sumWweightXiYi = 0;
            double weight = 0;
            double Xi = 0;
            double Yi = 0;
            this.q2inp = 0;
            this.Syx = 0;
            this.q2 = 0;

            if (XValues.Length != YValues.Length) { throw new Exception("XValues.Length != YValues.Length - pass pairs of values only to Regression"); }
            //If there was only one point passed into regression use it and the default slope parameter to calculate C
            if ((XValues.Length == 1 & YValues.Length == 1))
            {
                Results.CalculatedSlope = DefaultSlope;
                // The intercept is worked out in L/s and then converted back to m³/s. Because Q /
                // Pⁿ is linear in Q, the result in m³/s is the same as dividing the m³/s value
                // directly.
                double YinLitersPerSecond = Conversion.UnitConvert(YValues[0], Units.CubicMetersPerSecond, Units.LitersPerSecond);

                double xPaValue = XValues[0];
                double yintercept = YinLitersPerSecond / Math.Pow(xPaValue, DefaultSlope);
                Results.Intercept = Conversion.UnitConvert(yintercept, Units.LitersPerSecond, Units.CubicMetersPerSecond);
                Results.PointsUsed = 1;
                Results.XBar = Ln(XValues[0]);
                Results.YBar = Ln(YValues[0]);
                Results.SumOfLnPsquared = Math.Pow(Results.XBar, 2);
                Results.SumOfLnPdiffsquared = Math.Pow((Ln(XValues[0]) - Results.XBar), 2);
                // In this method InterceptCL always equals Intercept, with no m³/h conversion,
                // unlike the standard, NFPA and ISO single-point branches.
                Results.InterceptCL = Results.Intercept;
                Results.CorrelationR2 = 1;
                Results.CorrelationR = 1;
                Results.CalculatedStdDeviationOfC = 0; //no variance info is available
                Results.CalculatedStdDeviationOfN = 0;
                // The single-point and two-point branches report confidence values of 1 here,
                // where the standard, NFPA and ISO single-point branches report 0.
                Results.ConfidenceN = 1;
                Results.ConfidenceC = 1;
                Results.SetResultAsValid();
                RegressionCompleted = true;
                return Results;
            }

            //calculate
            PointCount = XValues.Length;
            //if only two points passed then do a two point formula    
            if (PointCount == 2)
            {
                Results.PointsUsed = PointCount;
                // Xbar and Ybar here are the logs of the arithmetic means, not the means of the
                // logs, which the other branches use.
                Xbar = Results.XBar = Ln((XValues[0] + XValues[1]) / 2);
                Results.YBar = Ln((YValues[0] + YValues[1]) / 2);
                Ybar = Ln(Conversion.UnitConvert((YValues[0] + YValues[1]) / 2, Units.CubicMetersPerSecond, Units.LitersPerSecond));
                Results.SumOfLnPsquared = ((Ln((Math.Pow(XValues[0], 2)))) + (Ln((Math.Pow(XValues[1], 2)))));
                Results.SumOfLnPdiffsquared = 0;

                double YinLitersPerSecond1 = Conversion.UnitConvert(YValues[0], Units.CubicMetersPerSecond, Units.LitersPerSecond);
                double YinLitersPerSecond2 = Conversion.UnitConvert(YValues[1], Units.CubicMetersPerSecond, Units.LitersPerSecond);

                //calculate slope and intercept
                double calculatedSlope = Ln(YinLitersPerSecond1 / YinLitersPerSecond2) / Ln(XValues[0] / XValues[1]);
                double higherXValue = XValues[0] > XValues[1] ? XValues[0] : XValues[1];
                double higherXFlow = XValues[0] > XValues[1] ? YinLitersPerSecond1 : YinLitersPerSecond2;
                double yintercept = higherXFlow / Math.Pow(higherXValue, calculatedSlope);
                Results.Intercept = Conversion.UnitConvert(yintercept, Units.LitersPerSecond, Units.CubicMetersPerSecond);
                Results.CalculatedSlope = calculatedSlope;

                Results.InterceptCL = Results.Intercept;
                Results.CorrelationR2 = 1;
                Results.CorrelationR = 1;
                Results.CalculatedStdDeviationOfC = 0;
                Results.CalculatedStdDeviationOfN = 0;
                Results.ConfidenceN = 1;
                Results.ConfidenceC = 1;

                //calculate sxx, syy, xsqr, and sxy
                double X = 0;
                double Y = 0;
                for (int i = 0; i < PointCount; i++)
                {
                    X = Ln(XValues[i]);
                    Y = Ln(Conversion.UnitConvert(YValues[i], Units.CubicMetersPerSecond, Units.LitersPerSecond));
                    Sxx += Math.Pow((X - Xbar), 2);
                    Syy += Math.Pow((Y - Ybar), 2);
                    Sxy += (X - Xbar) * (Y - Ybar);
                    Xsqr += Math.Pow(X, 2);
                }
                Sxx = Sxx / (PointCount - 1);
                Syy = Syy / (PointCount - 1);
                Sxy = Sxy / (PointCount - 1);
                // This two-point branch also divides the sum of ln(P)² by n - 1, which equals 1
                // here. The weighted branch below keeps the plain sum.
                Xsqr = Xsqr / (PointCount - 1);
                Results.SumOfLnPsquared = Xsqr;
                Results.SumOfLnPdiffsquared = Sxx;

                // With two points the fitted line goes through both of them, so Syy - n·Sxy is
                // zero apart from rounding. Abs keeps rounding noise from producing the square
                // root of a negative number.
                StdDeviationOfN = Math.Sqrt((Math.Abs(Syy - Results.CalculatedSlope * Sxy)) / (PointCount - 1) / Results.SumOfLnPdiffsquared);
                StdDeviationOfC = StdDeviationOfN * Math.Sqrt(Results.SumOfLnPsquared / PointCount);

                Results.CalculatedStdDeviationOfN = this.StdDeviationOfN;
                Results.CalculatedStdDeviationOfC = StdDeviationOfC;

                // With two points PseudoTInv receives 1 degree of freedom, whereas
                // CalculateVariances uses n - 2.
                Results.ConfidenceN = (StdDeviationOfN * (PseudoTInv(PointCount - 1)));
                Results.ConfidenceC = (StdDeviationOfC * (PseudoTInv(PointCount - 1)));
            }
            else
            {
                for (int i = 0; i < PointCount; i++)
                {
                    double YinLitersPerSecond = Conversion.UnitConvert(YValues[i], Units.CubicMetersPerSecond, Units.LitersPerSecond);
                    // The weight is the square of the flow in L/s. For example, 20 L/s gives a
                    // weight of 400, so larger flows dominate the fit.
                    weight = Math.Pow(YinLitersPerSecond, 2);
                    Xi = Ln(XValues[i]);
                    Yi = Ln(YinLitersPerSecond);
                    this.q2inp += weight * Xi;
                    sumWweightXi += weight * Math.Pow(Xi, 2);
                    sumWweightYi += weight * Yi;
                    sumWweight += weight * Math.Pow(Yi, 2);
                    sumWweightXiYi += weight * Xi * Yi;
                    Xsqr += Math.Pow(Xi, 2);
                    this.q2 += weight;
                }
                // These are the weighted sums each multiplied by W = Σw: Sxx = W·Σw·x² - (Σw·x)²,
                // and likewise for Syy and Sxy. The common factor W cancels in the slope and in
                // R².
                Sxx = q2 * (sumWweightXi) - Math.Pow(q2inp, 2);
                Syy = (q2 * (sumWweight)) - Math.Pow(sumWweightYi, 2);
                Sxy = (q2 * (sumWweightXiYi)) - (q2inp * sumWweightYi);
                Results.CalculatedSlope = (Sxy) / (Sxx);
                if (PointCount > 2)
                {
                    // Requires at least three points because it divides by n - 2. Syy - n·Sxy is
                    // not wrapped in Abs here, so rounding on a near-perfect fit can give NaN.
                    this.Syx = Math.Sqrt((Syy - Results.CalculatedSlope * Sxy) / (this.q2 * (PointCount - 2)));
                    Results.CGSBSyx = this.Syx;
                }
                else
                {
                    this.Syx = 0;
                }
                // ln(C) is the weighted mean of ln(Q) minus n times the weighted mean of ln(P), in
                // L/s before the conversion on the next line.
                Results.Intercept = Math.Exp((sumWweightYi / this.q2) - Results.CalculatedSlope * (q2inp / this.q2)); // Weighted Average were as per report are it is sum of wi*yi/Wwi - B(sum of Wi*xi/W)
                Results.Intercept = Conversion.UnitConvert(Results.Intercept, Units.LitersPerSecond, Units.CubicMetersPerSecond);
                Results.CorrelationR2 = (Math.Pow(Sxy, 2)) / (Sxx * Syy);
                Results.CorrelationR = Math.Sqrt(Results.CorrelationR2);
                Results.PointsUsed = PointCount;
                // Xbar and Ybar are not computed in the weighted branch, so they are
                // reported as zero.
                Results.XBar = Xbar;
                Results.YBar = Ybar;
                Results.SumOfLnPsquared = Xsqr;
                Results.SumOfLnPdiffsquared = Sxx;
                Results.CGSBq2 = this.q2;
                Results.CGSBq2inp = this.q2inp;
                Results.CGSBSyx = this.Syx;
                Results.CGSBSxx = Sxx;
                // CalculateVariances receives the W-scaled Syy, Sxy and Sxx, so its standard
                // deviations are on a different scale from the unweighted fits.
                this.CalculateVariances(this.Results, Syy, Sxy);
            }

            Results.SetResultAsValid();
            RegressionCompleted = true;
            return Results;
        }
        /// <summary>
        /// Calculate the variance of a set of values
        /// </summary>
        /// <param name="theValues">any set of doubles - often it is a array of measurement values for a given point</param>
        public double CalculateStandardVariance(double[] theValues, out double standardDeviation)
        {
            //Ref COmpBase.doc - page 7 sect 2.4.2
            List<double> expectedValues = theValues.ToList();
            // Enumerable.Average throws InvalidOperationException on an empty sequence, so an
            // empty array never reaches the Count check below.
            double average = expectedValues.Average();
            double variance = 0;
            if (expectedValues.Count > 0)
            {
                double total = 0;

                foreach (double value in expectedValues)
                {
                    //step 2 - subtract average and square the result; add all of these up
                    total += Math.Pow((value - average), 2.0);
                }
                //Step 3 - Divide the Sum above by the number of samples.
                variance = total / expectedValues.Count();
            }
            // variance is defined as the standard deviaiton squared
            standardDeviation = Math.Sqrt(variance);
            return variance;

        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="XValuesPaPerRange">list of array of paValues grouped by range </param>
        /// <param name="YValues_m3sPerRange">list of array of air Volumes grouped by range</param>
        /// <param name="biasValuesPa">average bias per range used to squared it --i.e. divded the pressure difference by the average of the bias or reference pressures - stabilty on calibration check </param>
        /// <param name="measurementUncertaintyAtReferencePressure">expand the confidence uncertainty by n = 1.1....specified in c3 of ccsb - not NISTB</param>
        /// <param name="standardDeviationOfFlow">used for logging variience information</param>
        /// <param name="standardDeviationOfPressure">used for logging variience information</param>
        /// <param name="standardDeviationOfBias">used for logging variience information</param>
        /// <param name="standardDeviationOfBiasFlow">used for logging variience information</param>
        /// <returns>expand the confidence uncertainty by 1.1 as it is specified in C2 of the ccsb - not NISTB</returns>
        public double CalculateMeasurementUncertaintyOfFlow_SingleStation(List<double[]> XValuesPaPerRange, List<double[]> YValues_m3sPerRange, double[] biasValuesPa, out double measurementUncertaintyAtReferencePressure, out double standardDeviationOfFlow, out double standardDeviationOfPressure, out double standardDeviationOfBias, out double standardDeviationOfBiasFlow, double slope_n = 0.68, double PRef = 50, double[] biasValues_m3s = null)
        {
            //For a single Station, the whole set is a A1-Ai + A2 bias points and division is by 2i + 1Here, the measurement uncertainty is expanded by the 1.1 factor prior to dividing it by 2i + 1.
            //In the Excel flow and pressure calculation module a similar set is used for test points prior to A2, and after A2.
            double[] YValues_m3s;
            double[] XValuesPa;
            double value;
            double flowVariance;
            double pressureVariance;
            double flowStandardDeviation;
            double pressureStandardDeviation;
            double expandedUncertainty = 0;
            List<double> value1list, value2list;
            value1list = new List<double>();
            value2list = new List<double>();
            standardDeviationOfFlow = 0;
            standardDeviationOfPressure = 0;
            standardDeviationOfBias = 0;
            standardDeviationOfBiasFlow = 0;
            double measurementUncertaintyOfBias;
            double measurementUncertaintyOfBias_m3s = 0;
            double roompressureavg = 0;
            int numberOfRanges = XValuesPaPerRange.Count();
            int numberOfBiasValues = biasValuesPa.Count();
            int numberOfValuesInFlow, numberOfValuesInPressure;
            // 9999999 marks the case where no range was accepted. The check after the loop relies
            // on this exact value.
            int minNumberOfValuesInRange = 9999999;
            double ISORoomAirFlowRef = 0;
            // A range is used only if its flow and pressure arrays are both non-empty and the same
            // length. Ranges that fail this are skipped without any message.
            for (int i = 0; i < numberOfRanges; i++)
            {
                YValues_m3s = YValues_m3sPerRange.ElementAt(i);
                numberOfValuesInFlow = YValues_m3s.Count();
                XValuesPa = XValuesPaPerRange.ElementAt(i);
                numberOfValuesInPressure = XValuesPa.Count();
                if ((numberOfValuesInFlow > 0) && (numberOfValuesInPressure > 0) && (numberOfValuesInFlow == numberOfValuesInPressure))
                {
                    minNumberOfValuesInRange = Math.Min(minNumberOfValuesInRange, numberOfValuesInFlow);
                    flowVariance = CalculateStandardVariance(YValues_m3s, out flowStandardDeviation);
                    pressureVariance = CalculateStandardVariance(XValuesPa, out pressureStandardDeviation);
                    value = Math.Abs(YValues_m3s.Average());
                    // Each range adds its relative variance, var(Q) / mean(Q)². If the mean is
                    // zero, the raw variance is added instead, to avoid dividing by zero.
                    value1list.Add((value > 0) ? flowVariance / Math.Pow(YValues_m3s.Average(), 2) : flowVariance); //Eq. C.5bottom example VFlow,1/Flow,1^2
                    value = Math.Abs(XValuesPa.Average());
                    value2list.Add((value > 0) ? pressureVariance / Math.Pow(value, 2) : pressureVariance); //Eq. C.8 bottom example PRoom,1/PRoom,1^2
                    // This is a running pairwise average, not a true mean: later ranges count for
                    // more. For example, 10, 20 and 30 Pa give 15 and then 22.5. The i == 0 test
                    // uses the loop index, so a skipped first range changes the result.
                    roompressureavg = i == 0 ? value : (roompressureavg + value) / 2;
                    // This is a sum of the range mean flows, not an average. It is used as the
                    // reference flow when the bias flow variance is normalised.
                    ISORoomAirFlowRef += Math.Abs(YValues_m3s.Average());
                    // Standard deviations are combined in quadrature. For example, 3 and 4 give 5.
                    standardDeviationOfFlow = Math.Sqrt(Math.Pow(standardDeviationOfFlow, 2) + Math.Pow(flowStandardDeviation, 2)); //Eq. C.7
                    standardDeviationOfPressure = Math.Sqrt(Math.Pow(standardDeviationOfPressure, 2) + Math.Pow(pressureStandardDeviation, 2)); //Eq. C.11
                }
            }
            measurementUncertaintyAtReferencePressure = 0;
            // If no pressure average was collected, the bias pressures set the reference. If that
            // is also zero, the division below gives infinity or NaN.
            double ISORoomPressureAvg = roompressureavg == 0 ? biasValuesPa.Average() : roompressureavg;
            // At least two readings are needed in the smallest range, so the t factor has at least
            // one degree of freedom.
            if (minNumberOfValuesInRange != 9999999 && minNumberOfValuesInRange > 1)
            {
                measurementUncertaintyOfBias = CalculateStandardVariance(biasValuesPa, out standardDeviationOfBias) / Math.Pow(ISORoomPressureAvg, 2); //Eq C. bottom 9 Sb/PRoomRef^2
                if (biasValues_m3s != null)
                {
                    measurementUncertaintyOfBias_m3s = CalculateStandardVariance(biasValues_m3s, out standardDeviationOfBiasFlow) / Math.Pow(ISORoomAirFlowRef, 2); //same description as above but for flow;
                }
                // Pressure relative variance is scaled by n², because a relative error in P gives
                // n times that relative error in Q = C·Pⁿ.
                double measurementUncertaintySquared = value1list.Sum() + value2list.Sum() * Math.Pow(slope_n, 2);//Summation of precision errors Eq. C.5 and Eq. C.8
                double MeasurementUnc = Math.Sqrt(measurementUncertaintySquared); //Square root of precison error
                Results.PrecisionIndexQ1 = MeasurementUnc;
                double measurementUncertaintyOfBiasSquared = measurementUncertaintyOfBias_m3s + Math.Pow(slope_n, 2) * measurementUncertaintyOfBias; //following C.9
                double measurementUncertaintyOfBiasSqrt = Math.Sqrt(measurementUncertaintyOfBiasSquared);
                Results.PrecisionIndexBias1 = measurementUncertaintyOfBiasSqrt;
                // Degrees of freedom come from the smallest accepted range, so one short range
                // lowers the count for the whole set.
                double Student_t_95Factor1 = PseudoTInv(minNumberOfValuesInRange - 1); //page 16 see Pressure_and_Flow_Curve_Spreadsheet_V2_0_20160406.xlsb reg-method ranking
                Results.Student_t_95Factor = Student_t_95Factor1;
                // The bias term is added unexpanded, and the precision term is expanded by the t
                // factor: sqrt(B² + t²·S²). For example, B = 0.01, t = 2 and S = 0.02 give ≈
                // 0.041.
                expandedUncertainty = Math.Sqrt(measurementUncertaintyOfBiasSquared + Math.Pow(Student_t_95Factor1, 2) * measurementUncertaintySquared);
                // PRef is used only when a positive room pressure average was found. Otherwise the
                // uncertainty at the test pressures is reported as is.
                if (roompressureavg > 0)
                {
                    measurementUncertaintyAtReferencePressure = CalculateSingleStationUncertaintyAtRef(PRef, ISORoomPressureAvg, MeasurementUnc, measurementUncertaintyOfBiasSqrt, Student_t_95Factor1);
                }
                else
                {
                    // A zero or negative room pressure would make log(PRef / P) undefined, so the
                    // expanded uncertainty is used instead.
                    measurementUncertaintyAtReferencePressure = expandedUncertainty;
                }
            }
            else
            {
                Results.PrecisionIndexQ1 = 0;
                Results.PrecisionIndexBias1 = 0;
                Results.Student_t_95Factor = 0;
            }
            Results.RoomPressureAvg1 = ISORoomPressureAvg;
            // ConfidenceC is overwritten with an uncertainty value rather than a confidence on C.
            Results.ConfidenceC = measurementUncertaintyAtReferencePressure;
            return expandedUncertainty;
        }

        ///<summary>Main Two-Station uncertainty calculation - Suffix-1 is for testPoint1 of calibrationCheck, suffix-2 for testPoint2 of calibrationCheck</summary> 
        ///<remarks>
        ///     -refference "Pressure_and_Flow_Curve_Spreadsheet_V2_0_20160406.xlsb" for calculattions 
        ///     -refference "CCSB2-Standard_V3-20160203.pdf" pg 23-24
        ///</remarks>
        /// <param name="XValues1PaPerRange">list of array of paValues grouped by range</param>
        /// <param name="YValues1_m3sPerRange">list of array of air Volumes grouped by range</param>
        /// <param name="XValues2PaPerRange">TwoStation - list of array of paValues grouped by range</param>
        /// <param name="YValues2_m3sPerRange">TwoStation - list of array of air Volumes grouped by range</param>
        /// <param name="biasValuesPa">average bias per range used to squared it --i.e. divded the pressure difference by the average of the bias or reference pressures - stabilty on calibration check </param>
        /// <param name="biasValues2Pa">TwoStation - second set of bias values</param>
        /// <param name="measurementUncertaintyAtReferencePressure">expand the confidence uncertainty by n = 1.1....specified in c3 of ccsb - not NISTB</param>
        /// <param name="measurementUncertaintyOfSlope">uncertainty of the test points slope (n)</param>
        /// <param name="measurementUncertaintyOfInterceptC">uncertainty of the test points Intercept (C)</param>
        /// <param name="standardDeviationOfBias1">Used for additional debug logging information</param>
        /// <param name="standardDeviationOfBias2">Used for additional debug logging information</param>
        /// <param name="standardDeviationOfBiasFlow1">Used for additional debug logging information</param>
        /// <param name="standardDeviationOfBiasFlow2">Used for additional debug logging information</param>
        /// <param name="slope_n">test points slope (n)</param>
        /// <param name="PRef">pressure ref used to calculate uncertainty on</param>
        /// <returns>uncertainty on test point at refPa pressure</returns>
        public double CalculateMeasurementUncertaintyOfFlow_TwoStation(List<double[]> XValues1PaPerRange, List<double[]> YValues1_m3sPerRange, List<double[]> XValues2PaPerRange, List<double[]> YValues2_m3sPerRange, double[] biasValuesPa, double[] biasValues2Pa,
            out double measurementUncertaintyAtReferencePressure, out double measurementUncertaintyOfSlope, out double measurementUncertaintyOfInterceptC,
            out double standardDeviationOfBias1, out double standardDeviationOfBias2, out double standardDeviationOfBiasFlow1, out double standardDeviationOfBiasFlow2,
            double slope_n = 0.68, double PRef = 50,
            double[] biasValues_m3s = null, double[] biasValues2_m3s = null)
        {
            double[] YValues_m3s;
            double[] XValuesPa;
            List<double> XVarianceList1, XVarianceList2, testPtFlowList1, testPtFlowList2;
            XVarianceList1 = new List<double>();
            XVarianceList2 = new List<double>();
            testPtFlowList1 = new List<double>();
            testPtFlowList2 = new List<double>();
            double measurementUncertaintyOfBias1,
                    measurementUncertaintyOfBias2,
                    measurementUncertaintyOfBias_m3s1 = 0,
                    measurementUncertaintyOfBias_m3s2 = 0;
            standardDeviationOfBias1 = 0;
            standardDeviationOfBiasFlow1 = 0;
            standardDeviationOfBias2 = 0;
            standardDeviationOfBiasFlow2 = 0;

            double temp = 0; //temp value to calc the overall avg of a given array
            double testVarianceAvg = 0;
            double tempStandardDeviationOfFlow1 = 0;
            double tempStandardDeviationOfPressure1 = 0;
            double tempStandardDeviationOfFlow2 = 0;
            double tempStandardDeviationOfPressure2 = 0;
            int numberOfRanges = XValues1PaPerRange.Count();
            int numberOfBiasValues = (biasValuesPa.Count());
            int minNumberOfValuesInRange = 9999999;
            double ISORoomAirFlowAvg1 = 0; //<-- average flow at TestPoint 1
            double ISORoomAirFlowAvg2 = 0; //<-- average flow at test point 2

            //first collect the variance for each range suffix-1 = testpoint1, suffix-2 = testpoint2
            //below data is taken measured in the the test points 1 & 2 of calibration check
            for (int i = 0; i < numberOfRanges; i++)
            {
                YValues_m3s = YValues1_m3sPerRange.ElementAt(i);
                XValuesPa = XValues1PaPerRange.ElementAt(i);
                // Unlike the single-station loop, no range is skipped here. An empty range makes
                // Average throw, and mismatched lengths are not checked.
                minNumberOfValuesInRange = Math.Min(minNumberOfValuesInRange, YValues_m3s.Count());

                //each value is extracted(of the list of values)
                double XVariance1 = 0;
                double XVariance2 = 0;
                double variance;
                double pressureVariance;

                variance = CalculateStandardVariance(YValues_m3s, out XVariance1);
                pressureVariance = CalculateStandardVariance(XValuesPa, out XVariance2);
                XVarianceList1.Add(variance / Math.Pow(YValues_m3s.Average(), 2)); //same as single station eq. C.5 second last equations: Var(Pi)/Pi^2, i is iterator
                temp = XValuesPa.Average();
                XVarianceList2.Add(pressureVariance / Math.Pow(temp, 2)); //same as in sinlge station eq. C.8 (second last eq C.8)
                // This is the same pairwise running average as in the single-station method. The
                // ranges here always start at index 0.
                testVarianceAvg = i == 0 ? temp : (testVarianceAvg + temp) / 2;
                ISORoomAirFlowAvg1 += YValues_m3s.Average(); //<-- to get the average flow at testpoint 1 data of calibration check in to format Vtestpoint1...n
                tempStandardDeviationOfFlow1 = Math.Sqrt(Math.Pow(tempStandardDeviationOfFlow1, 2) + Math.Pow(XVariance1, 2));
                tempStandardDeviationOfPressure1 = Math.Sqrt(Math.Pow(tempStandardDeviationOfPressure1, 2) + Math.Pow(XVariance2, 2));
            }

            double XVariance1AboveAndBelow = CalculateStandardVariance(biasValuesPa, out standardDeviationOfBias1);
            //From CCAS2--Cal Chk Analysis App, functions "CalculateUncertaintyForRange_AccountingForXType" and "CalculateStandardDeviationForArray".
            double roomPressureAvg1 = testVarianceAvg == 0 ? biasValuesPa.Average() : testVarianceAvg;
            Results.RoomPressureAvg1 = roomPressureAvg1;
            // Bias variance is made relative by dividing by the square of the station's room
            // pressure average.
            measurementUncertaintyOfBias1 = (XVariance1AboveAndBelow) / (Math.Pow(roomPressureAvg1, 2));

            // The bias flow term stays zero unless bias flows are supplied, so the bias component
            // then comes from pressure alone.
            if (biasValues_m3s != null) //if its single station, the method doesnt use two stations to find out slope (or) intercepts
            {
                measurementUncertaintyOfBias_m3s1 = CalculateStandardVariance(biasValues_m3s, out standardDeviationOfBiasFlow1) / Math.Pow(ISORoomAirFlowAvg1, 2);
            }

            double measurementUncertaintyOfSlope1 = XVarianceList1.Sum() + XVarianceList2.Sum() * Math.Pow(slope_n, 2);
            double measurementUncertaintyOfSlope1b = Math.Sqrt(measurementUncertaintyOfSlope1);
            Results.PrecisionIndexQ1 = measurementUncertaintyOfSlope1b;
            double measurementUncertaintyOfSlopeAndC1 = measurementUncertaintyOfBias_m3s1 + Math.Pow(slope_n, 2) * measurementUncertaintyOfBias1;
            double measurementUncertaintyOfSlopeAndC1b = Math.Sqrt(measurementUncertaintyOfSlopeAndC1);
            Results.PrecisionIndexBias1 = measurementUncertaintyOfSlopeAndC1b;

            //below data is taken measured in the the test points 1 & 2 of calibration check
            numberOfRanges = XValues2PaPerRange.Count();
            numberOfBiasValues = (biasValues2Pa.Count());
            double minNumberOfValuesInRange2 = 9999999;
            double tempRoomPressure2 = 0;

            //first collect the variance for each range
            for (int i = 0; i < numberOfRanges; i++)
            {
                YValues_m3s = YValues2_m3sPerRange.ElementAt(i);
                XValuesPa = XValues2PaPerRange.ElementAt(i);
                minNumberOfValuesInRange2 = Math.Min(minNumberOfValuesInRange2, YValues_m3s.Count());

                //each value is extracted(of the list of values)
                double XVariance12 = 0;
                double XVariance22 = 0;
                double variance;
                double pressureVariance;

                variance = CalculateStandardVariance(YValues_m3s, out XVariance12);
                pressureVariance = CalculateStandardVariance(XValuesPa, out XVariance22);
                testPtFlowList1.Add(variance / Math.Pow(YValues_m3s.Average(), 2));
                temp = XValuesPa.Average();
                testPtFlowList2.Add(pressureVariance / Math.Pow(temp, 2));
                tempRoomPressure2 = i == 0 ? temp : (tempRoomPressure2 + temp) / 2;
                ISORoomAirFlowAvg2 += YValues_m3s.Average();
                tempStandardDeviationOfFlow2 = Math.Sqrt(Math.Pow(tempStandardDeviationOfFlow2, 2) + Math.Pow(XVariance12, 2));
                tempStandardDeviationOfPressure2 = Math.Sqrt(Math.Pow(tempStandardDeviationOfPressure2, 2) + Math.Pow(XVariance22, 2));
            }
            double XVariance2AboveAndBelow = CalculateStandardVariance(biasValues2Pa, out standardDeviationOfBias2);
            double roomPressureAvg2 = tempRoomPressure2 == 0 ? biasValues2Pa.Average() : tempRoomPressure2;
            Results.RoomPressureAvg2 = roomPressureAvg2;
            //uncertainty on bias = (1/j-1)sum(i=1-j)(b(i) - Bbar)^2 Document defines the calculation "uncertainty in the bias"
            measurementUncertaintyOfBias2 = (XVariance2AboveAndBelow) / (Math.Pow(roomPressureAvg2, 2));

            if (biasValues2_m3s != null) //if its single station, the method doesnt use two stations to find out slope (or) intercepts
            {
                measurementUncertaintyOfBias_m3s2 = CalculateStandardVariance(biasValues2_m3s, out standardDeviationOfBiasFlow2) / Math.Pow(ISORoomAirFlowAvg2, 2);
            }
            double measurementUncertaintyOfSlope2 = testPtFlowList1.Sum() + testPtFlowList2.Sum() * Math.Pow(slope_n, 2);
            double measurementUncertaintyOfSlope2b = Math.Sqrt(measurementUncertaintyOfSlope2);
            Results.PrecisionIndexQ2 = measurementUncertaintyOfSlope2b;
            double measurementUncertaintyOfInterceptC2 = measurementUncertaintyOfBias_m3s2 + Math.Pow(slope_n, 2) * measurementUncertaintyOfBias2;
            double measurementUncertaintyOfInterceptC2b = Math.Sqrt(measurementUncertaintyOfInterceptC2);
            Results.PrecisionIndexBias2 = measurementUncertaintyOfInterceptC2b;
            // A PRef of zero means 50 Pa, and a negative reference is used by its magnitude,
            // because the logarithms below need a positive ratio.
            double refPaValue = PRef == 0 ? 50 : PRef;
            if (refPaValue < 0)
            {
                refPaValue = Math.Abs(refPaValue);
            }
            double minNumberOfValuesInBothSets = Math.Min(minNumberOfValuesInRange, minNumberOfValuesInRange2);
            // Floored at 2, so PseudoTInv gets at least one degree of freedom and never falls back
            // to 0.
            if (minNumberOfValuesInBothSets < 2)
            {
                minNumberOfValuesInBothSets = 2;
            }
            double Student_t_95Factor = PseudoTInv(minNumberOfValuesInBothSets - 1);
            Results.Student_t_95Factor = Student_t_95Factor;
            measurementUncertaintyAtReferencePressure = CalculateTwoStationUncertaintyAtRef(refPaValue,
                roomPressureAvg1, roomPressureAvg2, measurementUncertaintyOfSlope1b, measurementUncertaintyOfSlope2b,
                measurementUncertaintyOfSlopeAndC1b, measurementUncertaintyOfInterceptC2b, Student_t_95Factor);
            Results.ConfidenceC = measurementUncertaintyAtReferencePressure;

            // 1 / ln(P1 / P2) scales every two-station term. Equal room pressures give division by
            // zero, so the two stations must differ.
            double measurementUncertaintySlopeArm1 = (1 / (Math.Log(roomPressureAvg1 / roomPressureAvg2)));
            // This takes the square roots of the summed squared precision indices of the two
            // stations, not of their t-expanded values.
            double slopeFlowComponent = measurementUncertaintySlopeArm1 * Math.Sqrt(measurementUncertaintyOfSlope2 + measurementUncertaintyOfSlope1);
            double slopeBiasComponent = measurementUncertaintySlopeArm1 * Math.Sqrt(measurementUncertaintyOfInterceptC2 + measurementUncertaintyOfSlopeAndC1);
            measurementUncertaintyOfSlope = Math.Sqrt(Math.Pow(slopeFlowComponent, 2) + Math.Pow(slopeBiasComponent, 2));
            Results.CalculatedStdDeviationOfN = measurementUncertaintyOfSlope; //equation is adopted from standard coefficients.

            // Each station's log pressure weights the other station's variance, as in the variance
            // of the intercept of a line through two points.
            double innerComponentPrimarySquared = Math.Pow(Math.Log(roomPressureAvg1), 2);
            double innerComponentSecondarySquared = Math.Pow(Math.Log(roomPressureAvg2), 2);
            double xInterceptArm2AboveArm1Primary = measurementUncertaintySlopeArm1 * Math.Sqrt(
                innerComponentPrimarySquared * measurementUncertaintyOfSlope2 +
                innerComponentSecondarySquared * measurementUncertaintyOfSlope1
                );
            double xInterceptArm2AboveArm1Secondary = measurementUncertaintySlopeArm1 * Math.Sqrt(
                innerComponentPrimarySquared * measurementUncertaintyOfInterceptC2 +
                innerComponentSecondarySquared * measurementUncertaintyOfSlopeAndC1
                );
            measurementUncertaintyOfInterceptC = Math.Sqrt(Math.Pow(xInterceptArm2AboveArm1Secondary, 2) + Math.Pow(xInterceptArm2AboveArm1Primary, 2));
            Results.CalculatedStdDeviationOfC = measurementUncertaintyOfInterceptC;
            // The return value is evaluated at station 1's room pressure, whereas the out
            // parameter above uses PRef. The two usually differ.
            refPaValue = Math.Abs(roomPressureAvg1);
            return CalculateTwoStationUncertaintyAtRef(refPaValue,
                roomPressureAvg1, roomPressureAvg2, measurementUncertaintyOfSlope1b, measurementUncertaintyOfSlope2b,
                measurementUncertaintyOfSlopeAndC1b, measurementUncertaintyOfInterceptC2b, Student_t_95Factor);
        }

        ///<summary>Calculate TwoState Method expanded uncertainty at reference pressure</summary>
        ///<remarks>
        ///  -refference "CCSB2-Standard_V3-20160203.pdf" pg 23-24
        ///</remarks>
        /// <param name="refPa">reference pressure </param>
        /// <param name="roomPressureAvg">average room pressure for pressure station test point 1</param>
        /// <param name="roomPressureAvg2">average room pressure for pressure station test point 2</param>
        /// <param name="precisionIndexQ1">precision index for airflow volume </param>
        /// <param name="precisionIndexQ2">precision index for airflow volume </param>
        /// <param name="precisionIndexQ1Bias">precision index for pressure</param>
        /// <param name="precisionIndexQ2Bias">precision index for pressure</param>
        /// <param name="student_t_95Factor">T95 value. A statistical factor for student t 95 confidence factor</param>
        /// <returns>uncertainty on test point at refPa pressure</returns>
        public static double CalculateTwoStationUncertaintyAtRef(double refPa, double roomPressureAvg, double roomPressureAvg2,
            double precisionIndexQ1, double precisionIndexQ2, double precisionIndexQ1Bias, double precisionIndexQ2Bias, double student_t_95Factor)
        {
            // Uses the same 1/ln(P1 / P2) factor as the caller, so equal pressures divide by zero.
            double roompressureComparisionParam = 1 / (Math.Log(roomPressureAvg / roomPressureAvg2));
            // At refPa = P1 this term is zero, so only station 2's variance, weighted by ln(P1 /
            // P2)², remains. Dividing by ln(P1 / P2) then gives station 2's index alone.
            double innerComponentPrimarySquared = Math.Pow(Math.Log(refPa / roomPressureAvg), 2);
            double innerComponentSecondarySquared = Math.Pow(Math.Log(refPa / roomPressureAvg2), 2);
            double calculatedEIRefv1 = roompressureComparisionParam * Math.Sqrt(innerComponentPrimarySquared * Math.Pow(precisionIndexQ2, 2) + innerComponentSecondarySquared * Math.Pow(precisionIndexQ1, 2));
            double calculatedEIRefp1 = roompressureComparisionParam * Math.Sqrt(innerComponentPrimarySquared * Math.Pow(precisionIndexQ2Bias, 2) + innerComponentSecondarySquared * Math.Pow(precisionIndexQ1Bias, 2));

            double squaredInnerComponentPrimary = Math.Pow(calculatedEIRefp1, 2);
            // Only the precision part is expanded by t. The bias part enters unexpanded.
            double squaredInnerComponentSecondary = Math.Pow(student_t_95Factor, 2) * Math.Pow(calculatedEIRefv1, 2);

            return Math.Sqrt(squaredInnerComponentPrimary + squaredInnerComponentSecondary);
        }

        ///<summary>Calculate Single State expanded uncertainty at reference pressure</summary>
        ///<remarks>
        ///  -refference "CCSB2-Standard_V3-20160203.pdf" pg 23-24
        ///  -adoping from TwoStation equation with ExpandIndex1 = 0
        ///</remarks>
        /// <param name="refPa">reference pressure for calc</param>
        /// <param name="roomPressureAvg">average room pressure for pressure station test point1</param>
        /// <param name="precisionIndexQ1">precision index for airflow volume </param>
        /// <param name="precisionIndexQ1Bias">precision index for pressure</param>
        /// <param name="student_t_95Factor">T95 value. A statistical factor for student t 95 confidence factor</param>
        /// <returns>uncertainty on test point at refPa pressure </returns>.
        public static double CalculateSingleStationUncertaintyAtRef(double refPa, double roomPressureAvg,
            double precisionIndexQ1, double precisionIndexQ1Bias, double student_t_95Factor)
        {
            // ASpec 8825149
            double innerSqrtComp = Math.Pow(Math.Log(refPa / roomPressureAvg), 2);
            // The bias index holds at the room pressure and grows with ln(refPa / P) when carried
            // to refPa, as the two-station indices are weighted by their log ratios.
            double comp1 = (1 + innerSqrtComp) * Math.Pow(precisionIndexQ1Bias, 2);
            double comp2 = Math.Pow(student_t_95Factor, 2) * Math.Pow(precisionIndexQ1, 2);
            // At refPa equal to the room pressure, the log term vanishes and this matches sqrt(B²
            // + t²·S²) from the caller.
            return Math.Sqrt(comp1 + comp2);
        }

        /// <summary>
        /// Used for SAFE FLOW and if OutputControl.CurveFittingMethodUsed = REGRESSION.NFPA
        /// </summary>
        /// <param name="YValues">Measured airflow values</param>
        /// <param name="DefaultSlope">used when a single point is passed in</param>
        public RegressionResult GenerateNFPARegression(double[] XValues, double[] YValues, double DefaultSlope)
        {
            if (Results == null) { throw new Exception("Regression.GenerateNFPARegression: RegressionResult variable should never be null"); }
            Results.Clear();
            RegressionCompleted = false;
            PointCount = 0;
            Sxx = 0;
            Xbar = 0;
            double Syy = 0;
            double Sxy = 0;
            double Ybar = 0;
            double Xsqr = 0;
            StdDeviationOfN = 0;
            StdDeviationOfC = 0;
            q2inp = 0;
            Syx = 0;
            q2 = 0;
            if (XValues.Length != YValues.Length) { throw new Exception("XValues.Length != YValues.Length - pass pairs of values only to Regression"); }
            //If there was only one point passed into regression use it and the default slope parameter to calculate C
            if ((XValues.Length == 1 & YValues.Length == 1))
            {
                Results.CalculatedSlope = DefaultSlope;
                // Computed directly as Q / Pⁿ in the input units, with no log round-trip.
                Results.Intercept = YValues[0] / Math.Pow(XValues[0], DefaultSlope);
                Results.PointsUsed = 1;
                Results.XBar = Ln(XValues[0]);
                Results.YBar = Ln(YValues[0]);
                Results.SumOfLnPsquared = Math.Pow(Results.XBar, 2);
                Results.SumOfLnPdiffsquared = Math.Pow((Ln(XValues[0]) - Results.XBar), 2);
                Results.InterceptCL = Conversion.UnitConvert(Results.Intercept, Units.CubicMetersPerSecond, Units.CubicMetersPerHour);
                Results.CorrelationR2 = 1;
                Results.CorrelationR = 1;
                Results.CalculatedStdDeviationOfC = 0; //no variance info is available
                Results.CalculatedStdDeviationOfN = 0;
                Results.ConfidenceN = 0;
                Results.ConfidenceC = 0;
                Results.SetResultAsValid();
                RegressionCompleted = true;
                return Results;
            }

            //two point calculation
            if (XValues.Length > 1 && YValues.Length > 1)
            {
                double airFlow1, airFlow2, ct1, ct2;
                airFlow1 = XValues[0]; airFlow2 = XValues[1]; ct1 = YValues[0]; ct2 = YValues[1];
                if (airFlow1 != 0 && airFlow2 != 0 && ct1 != 0 && ct2 != 0)
                {
                    // The arrays are read in the order X, then Y, and the first is named airFlow,
                    // so the slope is ln(Y1/Y2) / ln(X1/X2), the same orientation as the other
                    // methods.
                    Results.CalculatedSlope = Math.Log(ct1 / ct2) / Math.Log(airFlow1 / airFlow2);
                    Results.Intercept = ct1 / Math.Pow(airFlow1, Results.CalculatedSlope);
                    Results.InterceptCL = Results.Intercept * (Math.Pow(0.601, Results.CalculatedSlope));
                    Results.InterceptCL = Conversion.UnitConvert(Results.InterceptCL, Units.CubicMetersPerSecond, Units.CubicMetersPerHour);
                }
            }

            //calculate

            PointCount = XValues.Length;

            //If only two points passed in use a two point calculation
            if (PointCount == 2)
            {
                Results.CorrelationR2 = 1;
                Results.CorrelationR = 1;
                Results.CalculatedStdDeviationOfC = 0;
                Results.CalculatedStdDeviationOfN = 0;
                Results.ConfidenceN = 1;
                Results.ConfidenceC = 1;
                //calculate x and x bar
                Xbar = (Math.Log(XValues[0]) + Math.Log(XValues[1])) / PointCount;
                Ybar = (Math.Log(YValues[0]) + Math.Log(YValues[1])) / PointCount;
                double X = 0;
                double Y = 0;

                //work out values needed for other calculation

                for (int i = 0; i < PointCount; i++)
                {
                    X = Ln(XValues[i]);
                    Y = Ln(YValues[i]);
                    Sxx += Math.Pow((X - Xbar), 2);
                    Syy += Math.Pow((Y - Ybar), 2);
                    Sxy += (X - Xbar) * (Y - Ybar);
                    Xsqr += Math.Pow(X, 2);
                }
                Sxx = Sxx / (PointCount - 1);
                Syy = Syy / (PointCount - 1);
                Sxy = Sxy / (PointCount - 1);
                Xsqr = Xsqr / (PointCount - 1);
            }
            else if (PointCount > 2)
            {
                for (int i = 0; i < PointCount; i++)
                {
                    Xbar += Ln(XValues[i]) / PointCount;
                    Ybar += Ln(YValues[i]) / PointCount;
                }
                double X = 0;
                double Y = 0;
                for (int i = 0; i < PointCount; i++)
                {
                    X = Ln(XValues[i]);
                    Y = Ln(YValues[i]);
                    Sxx += Math.Pow((X - Xbar), 2);
                    Syy += Math.Pow((Y - Ybar), 2);
                    Sxy += (X - Xbar) * (Y - Ybar);
                    Xsqr += Math.Pow(X, 2);
                }
                Sxx = Sxx / (PointCount - 1);
                Syy = Syy / (PointCount - 1);
                Sxy = Sxy / (PointCount - 1);
                Results.CalculatedSlope = Sxy / Sxx;
                Results.Intercept = Math.Exp(Ybar - Results.CalculatedSlope * Xbar);
                Results.InterceptCL = Results.Intercept * (Math.Pow(0.601, Results.CalculatedSlope));
                Results.InterceptCL = Conversion.UnitConvert(Results.InterceptCL, Units.CubicMetersPerSecond, Units.CubicMetersPerHour);
                Results.CorrelationR = Sxy / Math.Sqrt(Sxx * Syy);
                Results.CorrelationR2 = Math.Pow(Results.CorrelationR, 2);
            }

            // For more than two points, the fit above uses every point and fills Xbar, Ybar,
            // Sxx and Xsqr for CalculateVariances.
            Results.PointsUsed = PointCount;
            Results.XBar = Xbar;
            Results.YBar = Ybar;
            Results.SumOfLnPsquared = Xsqr;
            Results.SumOfLnPdiffsquared = Sxx;

            this.CalculateVariances(this.Results, Syy, Sxy);

            Results.SetResultAsValid();
            RegressionCompleted = true;
            return Results;
        }
        /// <summary>
        /// Used for SAFE FLOW and if OutputControl.CurveFittingMethodUsed = REGRESSION.ISO
        /// </summary>
        /// <param name="YValues">Measured airflow values</param>
        /// <param name="DefaultSlope">used when a single point is passed in</param>
        public RegressionResult GenerateISORegression(double[] XValues, double[] YValues, double DefaultSlope)
        {
            if (Results == null) { throw new Exception("Regression.GenerateISORegression: RegressionResult variable should never be null"); }
            Results.Clear();
            RegressionCompleted = false;
            PointCount = 0;
            Sxx = 0;
            Xbar = 0;
            double Syy = 0;
            double Sxy = 0;
            StdDeviationOfN = 0;
            StdDeviationOfC = 0;
            q2inp = 0;
            Syx = 0;
            q2 = 0;
            if (XValues.Length != YValues.Length) { throw new Exception("XValues.Length != YValues.Length - pass pairs of values only to Regression"); }
            //If there was only one point passed into regression use it and the default slope parameter to calculate C
            if ((XValues.Length == 1 & YValues.Length == 1))
            {
                Results.CalculatedSlope = DefaultSlope;
                Results.Intercept = YValues[0] / Math.Pow(XValues[0], DefaultSlope);
                Results.PointsUsed = 1;
                Results.XBar = Ln(XValues[0]);
                Results.YBar = Ln(YValues[0]);
                Results.SumOfLnPsquared = Math.Pow(Results.XBar, 2);
                Results.SumOfLnPdiffsquared = Math.Pow((Ln(XValues[0]) - Results.XBar), 2);
                Results.InterceptCL = Conversion.UnitConvert(Results.Intercept, Units.CubicMetersPerSecond, Units.CubicMetersPerHour);
                Results.CorrelationR2 = 1;
                Results.CorrelationR = 1;
                Results.CalculatedStdDeviationOfC = 0; //no variance info is available
                Results.CalculatedStdDeviationOfN = 0;
                Results.ConfidenceN = 0;
                Results.ConfidenceC = 0;
                Results.SetResultAsValid();
                RegressionCompleted = true;
                return Results;
            }

            //calculate
            PointCount = XValues.Length;

            List<double> XlnVAr = new List<double>();
            List<double> YlnVar = new List<double>();
            double lnXbar = 0;
            double Ybar = 0;
            List<double> XlnVarDiffFromMean = new List<double>();
            List<double> YlnVarDiffFromMean = new List<double>();
            List<double> XlnVarDiffFromMeanSquared = new List<double>();
            List<double> YlnVarDiffFromMeanSquard = new List<double>();
            List<double> XlnVarDiffYlnVarFromMean = new List<double>();

            // find the ln values
            for (int i = 0; i < PointCount; i++)
            {
                // Abs lets negative readings be fitted on their magnitudes, and a sign change
                // between points is not detected. A zero still gives a log of negative infinity.
                XlnVAr.Add(Math.Log(Math.Abs(XValues[i])));
                YlnVar.Add(Math.Log(Math.Abs(YValues[i])));
            }

            lnXbar = XlnVAr.Average();
            Ybar = YlnVar.Average();

            //find the differnces
            for (int i = 0; i < PointCount; i++)
            {
                XlnVarDiffFromMean.Add(XlnVAr[i] - lnXbar);
                XlnVarDiffFromMeanSquared.Add(Math.Pow(XlnVarDiffFromMean[i], 2));

                YlnVarDiffFromMean.Add(YlnVar[i] - Ybar);
                YlnVarDiffFromMeanSquard.Add(Math.Pow(YlnVarDiffFromMean[i], 2));

                XlnVarDiffYlnVarFromMean.Add(XlnVarDiffFromMean[i] * YlnVarDiffFromMean[i]);
            }
            //calculate  
            Results.CalculatedSlope = XlnVarDiffYlnVarFromMean.Sum() / XlnVarDiffFromMeanSquared.Sum();
            Results.Intercept = Math.Exp(Ybar - Results.CalculatedSlope * lnXbar);
            Results.CorrelationR2 = (Math.Pow(XlnVarDiffYlnVarFromMean.Sum(), 2)) / (XlnVarDiffFromMeanSquared.Sum() * YlnVarDiffFromMeanSquard.Sum());
            Results.CorrelationR = Math.Sqrt(Results.CorrelationR2);

            Sxy = XlnVarDiffYlnVarFromMean.Sum(); //actual name is Sum XY from the x bar column
            Sxx = XlnVarDiffFromMeanSquared.Sum();
            Syy = YlnVarDiffFromMeanSquard.Sum();

            // SumOfLnPsquared is set to Σln(P)², as CalculateVariances expects for the C
            // uncertainty.
            Results.SumOfLnPsquared = XlnVAr.Sum(x => x * x);
            Results.PointsUsed = PointCount;
            Results.XBar = lnXbar;
            Results.YBar = Ybar;
            Results.SumOfLnPdiffsquared = Sxx;

            this.CalculateVariances(this.Results, Syy, Sxy);

            Results.SetResultAsValid();
            RegressionCompleted = true;
            return Results;
        }
        /// <summary>
        /// Calculate the following values - C1.6 - C1.14 in ISO 5167-1
        /// </summary>
        /// <param name="passedInSyy">Sum of squared differences between the reading and the mean</param>
        /// <param name="passedInSxy">Sum of squared differences x diffences x and y reading</param>
        public void CalculateVariances(RegressionResult passedInResults, double passedInSyy, double passedInSxy)
        {
            //Calculate Uncertainty in the exponent n and coefficent C from the slope, SumofLnPsquared and standard error of the exponent
            //Values are collected for precision report also
            if (passedInResults.PointsUsed < 3)
            {
                // The residual variance needs n - 2 degrees of freedom, so below three points no
                // uncertainty can be estimated and zeros are reported.
                passedInResults.CalculatedStdDeviationOfN = 0;
                passedInResults.CalculatedStdDeviationOfC = 0;
                passedInResults.ConfidenceN = 0;
                passedInResults.ConfidenceC = 0;
                return;
            }

            //                              |{Syy - N(Sxy)}                 |
            //  STDNeqn = euler(sqrt of abs)|--------------(PointsUsed - 2)| / (SumOfLnPdiffSquared)
            //                              | ln                            |

            StdDeviationOfN = Math.Sqrt((Math.Abs(passedInSyy - passedInResults.CalculatedSlope * passedInSxy)) / (passedInResults.PointsUsed - 2) / passedInResults.SumOfLnPdiffsquared);
            // σC = σn·sqrt(ΣlnP² / N). The meaning of ΣlnP² depends on what each fit stored in
            // SumOfLnPsquared.
            StdDeviationOfC = StdDeviationOfN * Math.Sqrt(passedInResults.SumOfLnPsquared / passedInResults.PointsUsed);

            passedInResults.CalculatedStdDeviationOfN = this.StdDeviationOfN;
            passedInResults.CalculatedStdDeviationOfC = this.StdDeviationOfC;

            if (passedInResults.PointsUsed > 2)
            {
                // The t factor uses n - 2 degrees of freedom, matching the residual variance.
                double TStatisticVal = PseudoTInv(passedInResults.PointsUsed - 2);

                passedInResults.ConfidenceN = (this.StdDeviationOfN * TStatisticVal);
                passedInResults.ConfidenceC = (this.StdDeviationOfC * TStatisticVal);
            }
            else
            {
                passedInResults.ConfidenceN = 0;
                passedInResults.ConfidenceC = 0;
            }
        }
        //numerical routines
        /// <summary>
        ///  Calculate Natural log -- ln(x))
        /// </summary>
        public static double Ln(double value)
        {
            return GeneralMath.Ln(value);
        }

        /// <summary>
        /// T statistic = student t
        /// </summary>
        /// <param name="degressOfFreedom">Degree of freedom</param>
        /// <returns>aka t statisitc</returns>
        public static double PseudoTInv(double degressOfFreedom)
        {
            // Below one degree of freedom, 0 is returned, which makes every confidence product
            // zero rather than throwing.
            if(degressOfFreedom >=1)
            {
                return GeneralMath.PseudoTInv(degressOfFreedom);
            }
            else
            {
                return 0;
            }
        }
        #region "properties"
        /// <summary>
        /// True if the regression was able to succcessfully complete
        /// </summary>
        public bool RegressionCompleted { get; private set; }
        #endregion
        /// <summary>
        /// Calculate standard error size64fraction of a friction factor - used for EFLA slope and intercept
        /// </summary>
        /// <param name="ReferencePa">Reference Pressure</param>
        /// <returns>Value or zero if not set</returns>
        public double EFLAConfidence(double ReferencePa)
        {
            if (PointCount > 2)
            {
                double TStatisticVal = PseudoTInv(PointCount - 2);
                // Uses the fields from the last fit. The factor (n - 1)/n turns the n - 1
                // normalised Sxx of the standard fit back into a plain sum. For example, with 5
                // points and Sxx = 0.1, the first term is 0.08.
                return (StdDeviationOfN * Math.Sqrt((PointCount - 1) / PointCount * Sxx + Math.Pow((Ln(ReferencePa) - Xbar), 2)) * TStatisticVal);
            }
            return 0;
        }
        /// <summary>
        /// Calculate standard error size64fraction of a friction factor - used for AirFlow values(measured eflas, calc airflows and intercepts)
        /// </summary>
        /// <param name="theReferencePa">Reference Pressure</param>
        /// <param name="theResults">Results from a regression</param>
        /// <returns>Value or zero if not set</returns>
        public static double AirFlowConfidence(double theReferencePa, RegressionResult theResults)
        {
            if (theResults != null && theResults.PointsUsed > 2)
            {
                double TStatisticVal = PseudoTInv(theResults.PointsUsed - 2);
                // Uses only the stored result, so it can be called for any fit. The confidence
                // widens as ln(reference pressure) moves away from XBar.
                return (theResults.CalculatedStdDeviationOfN * Math.Sqrt((1 - (1 / theResults.PointsUsed)) * theResults.SumOfLnPdiffsquared + Math.Pow((Ln(theReferencePa) - theResults.XBar), 2)) * TStatisticVal);
            }
            return 0;
        }
        /// <summary>
        /// Calculate CGSB standard error
        /// </summary>
        /// <param name="ReferencePa">Reference Pressure</param>
        /// <returns>Value or zero if not set</returns>
        public double CGSBStandardError(double ReferencePa)
        {
            if (PointCount > 2)
            {
                // Only meaningful after GenerateCGSBRegression with more than two points, because
                // only that fit sets Syx, q2 and q2inp. The W-scaled Sxx matches the q2·ln(P) -
                // q2inp scaling in the numerator.
                return (this.Syx / Math.Sqrt(this.q2)) * Math.Sqrt(1 + (Math.Pow(this.q2 * Ln(ReferencePa) - this.q2inp, 2) / this.Sxx));
            }
            return 0;
        }
    }
}
