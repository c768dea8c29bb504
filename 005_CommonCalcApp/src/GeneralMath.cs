/*
 * Static numeric helpers for the regression code: a table-based t critical value, a natural log of
 * the absolute value, a sum of squares, a mean and a sample standard deviation.
 */
using System.Collections.Generic;

namespace CommonCalcApp
{
    public class GeneralMath
    {
        // Return t inverse for t Test where probability is .05.
        public static double PseudoTInv(double DegressOfFreedom)
        {
            // Degrees of freedom from 1 to 30 index the table directly, and 31 to 39 clamp to 30.
            // Higher bands map to entries 31 to 37, for example 45 to 31 and 150 or more to 37.
            // The checks run in rising order so the last match wins.
            double tempDegreesOff = (DegressOfFreedom > 30) ? 30 : DegressOfFreedom;
            if (DegressOfFreedom >= 40) { tempDegreesOff = 31; }
            if (DegressOfFreedom >= 50) { tempDegreesOff = 32; }
            if (DegressOfFreedom >= 60) { tempDegreesOff = 33; }
            if (DegressOfFreedom >= 80) { tempDegreesOff = 34; }
            if (DegressOfFreedom >= 100) { tempDegreesOff = 35; }
            if (DegressOfFreedom >= 120) { tempDegreesOff = 36; }
            if (DegressOfFreedom >= 150) { tempDegreesOff = 37; }

            var tCriticalTable = new double[] {
                0, 12.70620473, 4.30265273, 3.182446305, 2.776445105, 2.570581835, 2.446911846,
                2.364624251, 2.306004133, 2.262157158, 2.228138842, 2.200985159, 2.178812827,
                2.160368652, 2.144786681, 2.131449536, 2.119905285, 2.109815559, 2.100922037,
                2.09302405, 2.085963441, 2.079613837, 2.073873058, 2.068657599, 2.063898547,
                2.059538536, 2.056, 2.052, 2.048, 2.045, 2.042, 2.021, 2.009, 2.000, 1.990,
                1.984, 1.980, 1.960 };

            // Values below 1 throw, so entry 0 is never read.
            if (DegressOfFreedom < 1.0) throw new System.Exception("PseudoTInv called with unknown value: " + DegressOfFreedom.ToString());

            // Convert.ToInt32 rounds to the nearest integer with halves to even, so 2.5 reads
            // entry 2 and 3.5 reads entry 4.
            var GoodVal = System.Convert.ToInt32(tempDegreesOff); // need to convert to int for method

            double TheAnswer = tCriticalTable[GoodVal];

            return TheAnswer;
        }

        /// <summary>
        /// Ln(-5) equals Ln(5); zero gives negative infinity.
        /// </summary>
        public static double Ln(double value) { return System.Math.Log(System.Math.Abs(value)); } // allows results from negative numbers.

        public static double SumOfTheSquares(params double[] Arguments)
        {
            double returnResult = 0.0;
            foreach (double value in Arguments) returnResult += System.Math.Pow(value, 2);
            return returnResult;
        }

        /// <summary>
        /// An empty list returns 0 rather than throwing.
        /// </summary>
        public static double Mean(List<double> Arguments)
        {
            double theMean = 0;
            int itemCount = Arguments.Count;
            if (itemCount > 0)
            {
                foreach (var item in Arguments) { theMean += item; }
                theMean = theMean / itemCount;
            }
            return theMean;
        }

        public static double SampleStandardDeviation(List<double> Arguments)
        {
            // returns sample standard deviation
            // for population standard deviation, divide by n instead of n-1
            double theAnswer = 0.0;
            int itemCount = Arguments.Count;
            if (itemCount > 0)
            {
                double theMean = Mean(Arguments);
                double theSumOfDiffFromMeanSqrd = 0.0;

                foreach (var item in Arguments)
                {
                    double theDiff = System.Math.Pow(item - theMean, 2);
                    theSumOfDiffFromMeanSqrd += theDiff;
                }

                // A single item leaves the variance at 0, so the result is 0.
                if (itemCount - 1 > 0) { theAnswer = theSumOfDiffFromMeanSqrd / (itemCount - 1); }

                theAnswer = System.Math.Sqrt(theAnswer);
            }

            return theAnswer;
        }



    }
}
