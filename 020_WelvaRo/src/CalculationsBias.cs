/*
 * Computes static-pressure bias statistics for a test data set, and merges bias statistics across
 * several lists of readings. CalculateTotalAverageBiasForDataSet walks the before points, and the
 * after points when the data set's standard calls for them. It averages their pressures, splits
 * them by sign and tracks signed extremes, then writes before, after and combined summaries plus
 * measured time back onto the data set, returning an error code instead of throwing.
 * ComputeStaticAverages reduces one list of readings and folds it into running results the caller
 * holds in ref parameters, so repeated calls accumulate. Private lock objects serialize the time
 * helpers and the list merge across threads.
 */
namespace WelvaRo
{
    using System;
    using System.Collections.Generic;
    using System.Linq 
;
    public static class CalculationsBias
    {
        /// <summary>
        /// Public lock object; the methods here lock only on the three private objects below.
        /// </summary>
        public static object CalculateDataSetInUseLock = new object();

        /// <summary>
        /// Each lock guards one computation path: the before-time sum, the after-time sum, and the
        /// whole of ComputeStaticAverages.
        /// </summary>
        static object _ComputeTimeBeforeInUse = new object();
        static object _ComputeTimeAfterInUse = new object();
        static object _ComputeWithListInUse = new object();

        /// <summary>
        /// Returns ERR_NO_ERROR after writing results onto incomingDataSet, or
        /// ERR_STATIC_FINAL_CALC if anything in the try block throws; results already written
        /// before the throw stay on the data set. A null data set throws before the try block is
        /// entered, so that exception reaches the caller.
        /// </summary>
        public static CalculationErrorCodes CalculateTotalAverageBiasForDataSet(TestDataSetObject incomingDataSet)
        {
            bool isSingleTargetBias;
            bool skipStaticAfter;
            bool calcSuccess;

            isSingleTargetBias = incomingDataSet.TargetInfoPointSet.HasSingleTargetOnly;
            // The standard decides, given whether the target set has a single target, whether
            // after points are used; when they are not, every after-phase value below stays
            // untouched and the combined results come from the before points alone.
            skipStaticAfter = !incomingDataSet.StandardUsedToCalculateResults.UsesStaticAfter(isSingleTargetBias);

            calcSuccess = false;
            try
            {
                double totalAveragePressureBefore;
                double totalAveragePressureAfter;
                double totalPosBias;
                double totalNegBias;
                double totalPosStaticPressure;
                double totalNegStaticPressure;
                double totalAveragePressureCombined;
                double minNeg;
                double maxNeg;
                double maxPos;
                double minPos;
                double maxNegBefore;
                double minNegBefore;
                double maxPosBefore;
                double minPosBefore;
                double maxNegAfter;
                double minNegAfter;
                double maxPosAfter;
                double minPosAfter;
                int totalCombinedPointsCount, totalPointsCount, totalNegBiasPointCount, totalPosBiasPointCount;
                double avgPosStaticPressure;
                double avgNegStaticPressure;

                totalAveragePressureBefore = 0;
                totalAveragePressureAfter = 0;
                totalPosBias = 0;
                totalNegBias = 0;
                totalPosStaticPressure = 0;
                totalNegStaticPressure = 0;
                totalAveragePressureCombined = 0;
                // The values ±99999 mark "no value seen". For negatives, maxNeg means the most
                // negative value (tracked with Math.Min) and minNeg the one nearest zero (tracked
                // with Math.Max), so their seeds are inverted relative to the positive pair.
                maxNegBefore = 99999;
                minNegBefore = -99999;
                maxPosBefore = -99999;
                minPosBefore = 99999;
                maxNegAfter = 99999;
                minNegAfter = -99999;
                maxPosAfter = -99999;
                minPosAfter = 99999;
                totalCombinedPointsCount = 0;
                totalPointsCount = 0;
                totalNegBiasPointCount = 0;
                totalPosBiasPointCount = 0;

                // The combined sum and count run across both loops and are never reset, while the
                // per-phase counts are reset before the after loop.
                foreach (var item in incomingDataSet.StaticInfoPointsBefore)
                {
                    totalAveragePressureCombined += item.AverageStaticPressure;
                    totalCombinedPointsCount++;

                    totalAveragePressureBefore += item.AverageStaticPressure;
                    totalPointsCount++;

                    // A point is filed by the sign of its average pressure, with zero counted as
                    // positive. Only that side's own average (AvgPos or AvgNeg) is added, so the
                    // divisors below count points per side, not readings.
                    if (item.AverageStaticPressure >= 0d)
                    {
                        totalPosBias += item.AvgPosStaticPressure;
                        totalPosBiasPointCount++;

                    }
                    else
                    {
                        totalNegBias += item.AvgNegStaticPressure;
                        totalNegBiasPointCount++;
                    }

                    // Zero negative extremes are skipped, so points without negative readings
                    // don't pull the tracking toward zero. The positive extremes below have no
                    // such filter, so a point whose MinPosStaticPressure is 0 sets minPosBefore to
                    // 0.
                    if (item.MaxNegStaticPressure != 0d)
                    {
                        maxNegBefore = Math.Min(maxNegBefore, item.MaxNegStaticPressure);
                    }

                    if (item.MinNegStaticPressure != 0d)
                    {
                        minNegBefore = Math.Max(minNegBefore, item.MinNegStaticPressure);
                    }

                    maxPosBefore = Math.Max(maxPosBefore, item.MaxPosStaticPressure);

                    minPosBefore = Math.Min(minPosBefore, item.MinPosStaticPressure);
                }

                // Each average falls back to 0 when its count is zero, so an empty before set
                // yields zeros rather than NaN.
                totalAveragePressureBefore = totalPointsCount == 0 ? 0 : totalAveragePressureBefore / totalPointsCount;

                totalNegBias = totalNegBiasPointCount == 0 ? 0 : totalNegBias / totalNegBiasPointCount;
                totalPosBias = totalPosBiasPointCount == 0 ? 0 : totalPosBias / totalPosBiasPointCount;

                double maxNegBiasFix;
                double minNegBiasFix;
                // Values still at their starting marker become 0. If only one negative extreme is
                // nonzero, it is copied into the other. Example: maxNeg still 99999 and minNeg
                // ending at -1.5 both become -1.5.
                maxNegBiasFix = maxNegBefore == 99999 ? 0 : maxNegBefore;
                maxNegBefore = maxNegBiasFix;
                minNegBiasFix = minNegBefore == -99999 ? 0 : minNegBefore;
                minNegBefore = minNegBiasFix;
                if (maxNegBiasFix == 0)
                {
                    maxNegBefore = minNegBiasFix;
                }
                if (minNegBiasFix == 0)
                {
                    minNegBefore = maxNegBiasFix;
                }

                // Positive extremes only lose their starting marker; no cross-copy is done for
                // them.
                maxPosBefore = maxPosBefore == -99999 ? 0 : maxPosBefore;
                minPosBefore = minPosBefore == 99999 ? 0 : minPosBefore;

                if (!skipStaticAfter)
                {
                    totalPointsCount = 0;
                    totalNegBiasPointCount = 0;
                    totalPosBiasPointCount = 0;

                    foreach (var item in incomingDataSet.StaticInfoPointsAfter)
                    {
                        totalAveragePressureCombined += item.AverageStaticPressure;
                        totalCombinedPointsCount++;
                        totalAveragePressureAfter += item.AverageStaticPressure;
                        totalPointsCount++;

                        if (item.AverageStaticPressure >= 0d)
                        {
                            totalPosStaticPressure += item.AvgPosStaticPressure;
                            totalPosBiasPointCount++;
                        }
                        else
                        {
                            totalNegStaticPressure += item.AvgNegStaticPressure;
                            totalNegBiasPointCount++;
                        }

                        if (item.MaxNegStaticPressure != 0d)
                        {
                            maxNegAfter = Math.Min(maxNegAfter, item.MaxNegStaticPressure);
                        }

                        if (item.MinNegStaticPressure != 0d)
                        {
                            minNegAfter = Math.Max(minNegAfter, item.MinNegStaticPressure);
                        }

                        maxPosAfter = Math.Max(maxPosAfter, item.MaxPosStaticPressure);

                        minPosAfter = Math.Min(minPosAfter, item.MinPosStaticPressure);
                    }


                    totalAveragePressureAfter = totalPointsCount == 0 ? 0 : totalAveragePressureAfter / totalPointsCount;

                    totalNegStaticPressure = totalNegBiasPointCount == 0 ? 0 : totalNegStaticPressure / totalNegBiasPointCount;
                    totalPosStaticPressure = totalPosBiasPointCount == 0 ? 0 : totalPosStaticPressure / totalPosBiasPointCount;

                    double maxNeg2;
                    double minNeg2;
                    maxNeg2 = maxNegAfter == 99999 ? 0 : maxNegAfter;
                    maxNegAfter = maxNeg2;
                    minNeg2 = minNegAfter == -99999 ? 0 : minNegAfter;
                    minNegAfter = minNeg2;
                    if (maxNeg2 == 0)
                    {
                        maxNegAfter = minNeg2;
                    }
                    if (minNeg2 == 0)
                    {
                        minNegAfter = maxNeg2;
                    }
                    maxPosAfter = maxPosAfter == -99999 ? 0 : maxPosAfter;
                    minPosAfter = minPosAfter == 99999 ? 0 : minPosAfter;

                }


                // Example: before averages 1 and 3 plus one after average 5 give (1 + 3 + 5) / 3 =
                // 3. This is a mean over points, not the mean of the two phase averages (2 and 5
                // would give 3.5).
                totalAveragePressureCombined = totalCombinedPointsCount > 0 ? totalAveragePressureCombined / totalCombinedPointsCount : 0;
                incomingDataSet.StaticPressureCorrection = totalAveragePressureCombined;

                incomingDataSet.AverageStaticBeforeInfo.AverageStaticPressure = totalAveragePressureBefore;
                // Variability is the span from the most negative extreme to the largest positive
                // one. Example: maxPos 3 and maxNeg -2 give 5.
                incomingDataSet.MaxVariabilityOfStaticPressurePointsBefore = maxPosBefore - maxNegBefore;
                incomingDataSet.AverageStaticBeforeInfo.SetAverageAndVariability(totalAveragePressureBefore, (maxPosBefore - maxNegBefore));
                incomingDataSet.AverageStaticBeforeInfo.SetAveragePosAndNegStaticPressures(totalPosBias, totalNegBias);
                incomingDataSet.AverageStaticBeforeInfo.SetMaxAndMinPosAndNegStaticPressures(maxNegBefore, minNegBefore, maxPosBefore, minPosBefore);

                avgPosStaticPressure = totalPosBias;
                avgNegStaticPressure = totalNegBias;
                maxPos = maxPosBefore;
                maxNeg = maxNegBefore;
                minPos = minPosBefore;
                minNeg = minNegBefore;

                if (!skipStaticAfter)
                {
                    // The after variability is the larger of the after and before spans, so it
                    // never reports less than the before span.
                    incomingDataSet.MaxVariabilityOfStaticPressurePointsAfter = Math.Max((maxPosAfter - maxNegAfter), (maxPosBefore - maxNegBefore));
                    incomingDataSet.AverageStaticAfterInfo.AverageStaticPressure = totalAveragePressureAfter;
                    incomingDataSet.AverageStaticAfterInfo.SetAverageAndVariability(totalAveragePressureAfter, (maxPosAfter - maxNegAfter));
                    incomingDataSet.AverageStaticBeforeInfo.SetAveragePosAndNegStaticPressures(totalPosBias, totalNegBias);
                    incomingDataSet.AverageStaticAfterInfo.SetAveragePosAndNegStaticPressures(totalPosStaticPressure, totalNegStaticPressure);
                    incomingDataSet.AverageStaticAfterInfo.SetMaxAndMinPosAndNegStaticPressures(maxNegAfter, minNegAfter, maxPosAfter, minPosAfter);

                    // Combined signed averages and extremes are the plain mean of the before and
                    // after values, unlike the combined overall average, which is weighted by
                    // point count.
                    avgPosStaticPressure = (avgPosStaticPressure + totalPosStaticPressure) / 2;
                    avgNegStaticPressure = (avgNegStaticPressure + totalNegStaticPressure) / 2;
                    maxPos = (maxPos + maxPosAfter) / 2;
                    maxNeg = (maxNeg + maxNegAfter) / 2;
                    minPos = (minPos + minPosAfter) / 2;
                    minNeg = (minNeg + minNegAfter) / 2;
                }

                // With no after phase, combined variability is the before span; otherwise it
                // reuses the after variability set above, which already covers both phases.
                incomingDataSet.AverageStaticCombinedInfo.SetAverageAndVariability(totalAveragePressureCombined, skipStaticAfter ? (maxPosBefore - maxNegBefore) : incomingDataSet.MaxVariabilityOfStaticPressurePointsAfter);
                incomingDataSet.AverageStaticCombinedInfo.SetAveragePosAndNegStaticPressures(avgPosStaticPressure, avgNegStaticPressure);
                incomingDataSet.AverageStaticCombinedInfo.SetMaxAndMinPosAndNegStaticPressures(maxNeg, minNeg, maxPos, minPos);

                double totalTime;

                // The helpers write their totals onto the data set, and the totals are read back
                // from those properties afterward rather than from the return values.
                lock (_ComputeTimeBeforeInUse)
                {
                    calculateTotalTimeStaticBeforeForDataSet(incomingDataSet);
                }

                totalTime = incomingDataSet.TotalTimeStaticPressureMeasuredBefore;

                if (!skipStaticAfter)
                {
                    lock (_ComputeTimeAfterInUse)
                    {
                        calculateTotalTimeStaticAfterForDataSet(incomingDataSet);
                    }
                    totalTime += incomingDataSet.TotalTimeStaticPressureMeasuredAfter;
                }

                incomingDataSet.AverageStaticCombinedInfo.SecondsPointMeasuredOver = totalTime;

                calcSuccess = true;
            }
            catch (Exception)
            {
                calcSuccess = false;
            }

            // Any exception is collapsed into this one code, so its cause is not passed on.
            if (calcSuccess == false)
            {
                return CalculationErrorCodes.ERR_STATIC_FINAL_CALC;
            }
            return CalculationErrorCodes.ERR_NO_ERROR;
        }
        /// <summary>
        /// Sums SecondsPointMeasuredOver over the before points, stores the sum on the data set and
        /// returns it; an empty set gives 0.
        /// </summary>
        static double calculateTotalTimeStaticBeforeForDataSet(TestDataSetObject incomingDataSet)
        {
            double totalTime = 0;

            foreach (var item in incomingDataSet.StaticInfoPointsBefore)
            {
                totalTime += item.SecondsPointMeasuredOver;
            }

            incomingDataSet.TotalTimeStaticPressureMeasuredBefore = totalTime;

            return totalTime;
        }
        /// <summary>
        /// Same as the before helper, applied to the after points and their property.
        /// </summary>
        static double calculateTotalTimeStaticAfterForDataSet(TestDataSetObject incomingDataSet)
        {
            double totalTime = 0;

            foreach (var item in incomingDataSet.StaticInfoPointsAfter)
            {
                totalTime += item.SecondsPointMeasuredOver;
            }

            incomingDataSet.TotalTimeStaticPressureMeasuredAfter = totalTime;

            return totalTime;
        }

        /// <summary>
        /// Reduces one list of readings and merges it into the caller's running values held in the
        /// ref parameters. The caller seeds those values. The three averages treat NaN as "nothing
        /// merged yet", and the extremes are merged with Math.Min or Math.Max against whatever seed
        /// is passed. A null list throws when enumerated.
        /// </summary>
        public static void ComputeStaticAverages(IEnumerable<double> listBiasPressureValues, ref double passedInMinBias, ref double passedInMaxBias, ref double passedInMinNegBias, ref double passedInMaxNegBias, ref double passedInMinPosBias, ref double passedInMaxPosBias, ref double passedInAvgPosBias, ref double passedInAvgNegBias, ref double passedInAverageBias, ref double passedInVariationRangeOfPressures, ref double passedInGreatestBias)
        {
            // The whole reduction runs under one static lock, so concurrent calls run one at a
            // time even when they update different variables.
            lock (_ComputeWithListInUse)
            {
                double totalPressures;
                double minBias;
                double maxBias;
                double maxNegBias;
                double minNegBias;
                double maxPosBias;
                double minPosBias;

                int totalCounted;

                totalPressures = 0;
                // Same ±99999 marker scheme as above, but here the negative extremes are tracked
                // as absolute values and negated afterward.
                minBias = 99999;
                maxBias = -99999;
                minNegBias = 99999;
                maxNegBias = -99999;
                minPosBias = 99999;
                maxPosBias = -99999;

                totalCounted = 0;

                var listNegBias = new List<double>();
                var listPosBias = new List<double>();

                foreach (var item in listBiasPressureValues)
                {
                    totalPressures += item;
                    totalCounted++;

                    // Zero goes to the positive side. The overall min and max track signed values
                    // from both sides.
                    if (item >= 0)
                    {
                        minBias = Math.Min(minBias, item);
                        maxBias = Math.Max(maxBias, item);
                        minPosBias = Math.Min(minPosBias, item);
                        maxPosBias = Math.Max(maxPosBias, item);
                        listPosBias.Add(item);

                    }
                    else if (item < 0)
                    {
                        minBias = Math.Min(minBias, item);
                        maxBias = Math.Max(maxBias, item);
                        var abs_item = Math.Abs(item);
                        minNegBias = Math.Min(minNegBias, abs_item);
                        maxNegBias = Math.Max(maxNegBias, abs_item);
                        listNegBias.Add(item);
                    }
                }

                double averagePresssure;
                double avgPosBias;
                double avgNegBias;

                // An empty list, or a list with no readings of one sign, gives NaN averages here,
                // unlike the zero fallback in the data-set method.
                averagePresssure = totalCounted == 0 ? double.NaN : totalPressures / totalCounted;

                avgPosBias = (listPosBias.Count > 0) ? listPosBias.Average() : double.NaN;
                avgNegBias = (listNegBias.Count > 0) ? listNegBias.Average() : double.NaN;

                maxPosBias = maxPosBias == -99999 ? 0 : maxPosBias;
                minPosBias = minPosBias == 99999 ? 0 : minPosBias;

                double maxNegBiasFix2;
                double minNegBiasFix2;
                // Negating the absolute extremes restores their signs: the largest magnitude
                // becomes maxNegBias (most negative) and the smallest becomes minNegBias (nearest
                // zero). Example: readings -1 and -4 give maxNegBias -4 and minNegBias -1. With no
                // negatives, both end at 0.
                maxNegBiasFix2 = maxNegBias == -99999 ? 0 : -1 * maxNegBias;
                maxNegBias = maxNegBiasFix2;
                minNegBiasFix2 = minNegBias == 99999 ? 0 : -1 * minNegBias;
                minNegBias = minNegBiasFix2;
                if (maxNegBiasFix2 == 0)
                {
                    maxNegBias = minNegBiasFix2;
                }
                if (minNegBiasFix2 == 0)
                {
                    minNegBias = maxNegBiasFix2;
                }

                // An empty list leaves minBias and maxBias at 0. Those zeros still enter the
                // merges below, pulling the running min to at most 0 and the running max to at
                // least 0.
                maxBias = maxBias == -99999 ? 0 : maxBias;
                minBias = minBias == 99999 ? 0 : minBias;

                // passed in compiled averages

                passedInMinBias = Math.Min(minBias, passedInMinBias);
                passedInMaxBias = Math.Max(maxBias, passedInMaxBias);

                // The negative-side merge keeps the value nearest zero and always returns it as
                // negative. Example: running -3 and list -1 give -1. Lists without negatives are
                // skipped. A running value of 0 wins every comparison, so it stays zero.
                if (minNegBias != 99999 && minNegBias != 0) { passedInMinNegBias = Math.Min(Math.Abs(minNegBias), Math.Abs(passedInMinNegBias)) * -1; }
                // Keeps the most negative value; lists without negatives are skipped.
                if (maxNegBias != -99999 && maxNegBias != 0) { passedInMaxNegBias = Math.Min(maxNegBias, passedInMaxNegBias); }

                // The minimum positive value is merged only when the list had positives. The
                // maximum positive value is always merged, using 0 from a list that had none.
                if (listPosBias.Count > 0) { passedInMinPosBias = Math.Min(minPosBias, passedInMinPosBias); }
                passedInMaxPosBias = Math.Max(maxPosBias, passedInMaxPosBias);

                // Each merge is a pairwise mean, so later lists carry more weight. For example,
                // lists averaging 1, 2 and 4 merge to ((1 + 2) / 2 + 4) / 2 = 3, not 7/3. A list
                // with no readings of one sign leaves that sign's merged average as it was.
                if (double.IsNaN(passedInAvgPosBias)) { passedInAvgPosBias = avgPosBias; }
                else if (!double.IsNaN(avgPosBias)) { passedInAvgPosBias = (avgPosBias + passedInAvgPosBias) / 2; }

                // Same merge rule as the positive average.
                if (double.IsNaN(passedInAvgNegBias)) { passedInAvgNegBias = avgNegBias; }
                else if (!double.IsNaN(avgNegBias)) { passedInAvgNegBias = (avgNegBias + passedInAvgNegBias) / 2; }

                // This merge does not skip a NaN from the list, so an empty list makes the running
                // overall average NaN.
                if (double.IsNaN(passedInAverageBias)) { passedInAverageBias = averagePresssure; }
                else { passedInAverageBias = (averagePresssure + passedInAverageBias) / 2; }

                // Range and greatest bias are recomputed from the merged extremes on each call
                // rather than merged themselves.
                passedInVariationRangeOfPressures = Math.Abs(passedInMaxBias - passedInMinBias);
                // Picks the extreme with the larger magnitude and keeps its sign; ties go to the
                // max. Example: min -5 and max 3 give -5.
                passedInGreatestBias = Math.Abs(passedInMinBias) > passedInMaxBias ? passedInMinBias : passedInMaxBias;
            }
        }
    }
}
