/*
 * Derives specific leakage area figures for each test direction from the base EFLA-per-floor-area
 * summaries. It then scales them into normalized leakage area figures by the storey count raised
 * to the power 0.4, and merges the pressurize and depressurize values into overall ones.
 * CalculatePressurizeDepressurizeSummaries fills the per-direction values and sets the two
 * direction flags. CalculateOverallSummary and SetNumberOfStoreys check those flags before doing
 * any work. SetBuildingInfoAndCalculateResultsForAllSets runs the base calculation first and
 * SetNumberOfStoreys after it, so the normalized values end up scaled by the storey count entered,
 * clamped to at least 1. ClearResults returns every leakage area figure to zero.
 */
using System;
using System.Collections.Generic;
using ZennoLia;

namespace WelvaRo
{
    public class ICC380Residential_SummaryResultsObject : SummaryResultsObject
    {
        #region Private Fields

        /// <summary>
        /// CalculateOverallSummary writes these three fields directly and ClearResults zeroes them.
        /// Their matching properties are private and write-only, so this class gives these values
        /// no public reader.
        /// </summary>
        double _OverallSpecificLeakageAreaUncertainty;

        double _OverallSpecificLeakageAreaLowerConfidence;

        double _OverallSpecificLeakageAreaUpperConfidence;

        /// <summary>
        /// These are the normalized counterparts. CalculateOverallSummary writes all three, while
        /// SetNumberOfStoreys recomputes only the two bounds and leaves the uncertainty as it was.
        /// </summary>
        double _OverallNormalizedLeakageAreaUncertainty;

        double _OverallNormalizedLeakageAreaLowerConfidence;

        double _OverallNormalizedLeakageAreaUpperConfidence;
        #endregion Private Fields

        
        #region Constructors
        public ICC380Residential_SummaryResultsObject(List<TestDataSetObject> allSets) : base(allSets)
        {
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// CalculateOverallSummary sets this to the mean of the pressurize and depressurize
        /// results, or to whichever of the two is non-zero.
        /// </summary>
        public double OverallSpecificLeakageAreaResult { get; private set; }
        double OverallSpecificLeakageAreaUncertainty { set => _OverallSpecificLeakageAreaUncertainty = value; }
        double OverallSpecificLeakageAreaLowerConfidence { set => _OverallSpecificLeakageAreaLowerConfidence = value; }
        double OverallSpecificLeakageAreaUpperConfidence { set => _OverallSpecificLeakageAreaUpperConfidence = value; }

        /// <summary>
        /// These pressurize figures are averages over the non-null pressurize sets, built in
        /// CalculatePressurizeDepressurizeSummaries. The sums start from each property's current
        /// value, which ClearResults sets to 0.0.
        /// </summary>
        public double PressurizeSpecificLeakageAreaResult { get; private set; }
        public double PressurizeSpecificLeakageAreaUncertainty { get; private set; }
        public double PressurizeSpecificLeakageAreaLowerConfidence { get; private set; }
        public double PressurizeSpecificLeakageAreaUpperConfidence { get; private set; }


        /// <summary>
        /// The depressurize figures follow the same averaging rule over the non-null depressurize
        /// sets.
        /// </summary>
        public double DePressurizeSpecificLeakageAreaResult { get; private set; }
        public double DePressurizeSpecificLeakageAreaUncertainty { get; private set; }
        public double DePressurizeSpecificLeakageAreaLowerConfidence { get; private set; }
        public double DePressurizeSpecificLeakageAreaUpperConfidence { get; private set; }


        //Normalized Leakage Area tests:
        public double OverallNormalizedLeakageAreaResult { get; private set; }
        /// <summary>
        /// Like the specific leakage area overall setters above, these are private and write-only;
        /// the methods below write the backing fields directly.
        /// </summary>
        double OverallNormalizedLeakageAreaUncertainty { set => _OverallNormalizedLeakageAreaUncertainty = value; }
        double OverallNormalizedLeakageAreaLowerConfidence { set => _OverallNormalizedLeakageAreaLowerConfidence = value; }
        double OverallNormalizedLeakageAreaUpperConfidence { set => _OverallNormalizedLeakageAreaUpperConfidence = value; }

        /// <summary>
        /// The result and both bounds equal the specific leakage area value times NumberOfStoreys
        /// to the power 0.4, while the uncertainty is copied without scaling. With 2 storeys the
        /// factor is about 1.3195, so 0.5 becomes about 0.660.
        /// </summary>
        public double PressurizeNormalizedLeakageAreaResult { get; private set; }
        public double PressurizeNormalizedLeakageAreaUncertainty { get; private set; }
        public double PressurizeNormalizedLeakageAreaLowerConfidence { get; private set; }
        public double PressurizeNormalizedLeakageAreaUpperConfidence { get; private set; }


        /// <summary>
        /// These depressurize values use the same factor, taken from the same storey count.
        /// </summary>
        public double DePressurizeNormalizedLeakageAreaResult { get; private set; }
        public double DePressurizeNormalizedLeakageAreaUncertainty { get; private set; }
        public double DePressurizeNormalizedLeakageAreaLowerConfidence { get; private set; }
        public double DePressurizeNormalizedLeakageAreaUpperConfidence { get; private set; }

        /// <summary>
        /// Each adjusted single-point value is a base overall figure (flow, ACH or EFLA) times 1.1.
        /// They are set only when CalculateOverallSummary succeeds, and ClearResults does not reset
        /// these three.
        /// </summary>
        public double AdjustedOverallFlow_ForSinglePointEnergyRatings { get; private set; }
        public double AdjustedOverallACH_ForSinglePointEnergyRatings { get; private set; }
        public double AdjustedOverallELA_ForSinglePointEnergyRatings { get; private set; }



        #endregion Properties

        #region Methods

        /// <summary>
        /// Resets the base results first, then zeroes every per-direction and overall leakage area
        /// figure. The summaries add into these values, so they need a zero start. The overall
        /// uncertainty and bounds are zeroed through their backing fields.
        /// </summary>
        protected override void ClearResults()
        {
            base.ClearResults();
            //Set all results too 0
            PressurizeSpecificLeakageAreaResult = 0.0;
            PressurizeSpecificLeakageAreaUncertainty = 0.0;
            PressurizeSpecificLeakageAreaLowerConfidence = 0.0;
            PressurizeSpecificLeakageAreaUpperConfidence = 0.0;

            DePressurizeSpecificLeakageAreaResult = 0.0;
            DePressurizeSpecificLeakageAreaUncertainty = 0.0;
            DePressurizeSpecificLeakageAreaLowerConfidence = 0.0;
            DePressurizeSpecificLeakageAreaUpperConfidence = 0.0;

            OverallSpecificLeakageAreaResult = 0.0;
            _OverallSpecificLeakageAreaUncertainty = 0.0;
            _OverallSpecificLeakageAreaLowerConfidence = 0.0;
            _OverallSpecificLeakageAreaUpperConfidence = 0.0;

            PressurizeNormalizedLeakageAreaResult = 0.0;
            PressurizeNormalizedLeakageAreaUncertainty = 0.0;
            PressurizeNormalizedLeakageAreaLowerConfidence = 0.0;
            PressurizeNormalizedLeakageAreaUpperConfidence = 0.0;

            DePressurizeNormalizedLeakageAreaResult = 0.0;
            DePressurizeNormalizedLeakageAreaUncertainty = 0.0;
            DePressurizeNormalizedLeakageAreaLowerConfidence = 0.0;
            DePressurizeNormalizedLeakageAreaUpperConfidence = 0.0;

            OverallNormalizedLeakageAreaResult = 0.0;
            _OverallNormalizedLeakageAreaUncertainty = 0.0;
            _OverallNormalizedLeakageAreaLowerConfidence = 0.0;
            _OverallNormalizedLeakageAreaUpperConfidence = 0.0;

        }

        /// <summary>
        /// The storey count is applied in three steps: an integer of at least 1 goes into the
        /// building information, a double of at least 1 goes to the base calculation, and then that
        /// double is reapplied. For example, 2.5 sends 2, then 2.5, then 2.5; 0 sends 1 each time.
        /// </summary>
        protected override List<CalculationErrorCodes> SetBuildingInfoAndCalculateResultsForAllSets(CalculationStandard incomingStandard, double anEnvelopeArea, double aFloorArea, double aVolume, double aConditionedFloorArea, double numberOfStoreys = 1.0, double aVolumeMeasError = 0.0, double anAreaMeasError = 0.0, double aFloorAreaMeasError = 0.0, bool changingStandard = true, bool usingManual = false)
        {
            //Number of storeys variables in SetupBuildingInformation
            int numOfStoreysToSend = numberOfStoreys < 1.0 ? 1 : (int)Math.Truncate(numberOfStoreys);

            double doubleNumOfStoreys = numberOfStoreys < 1.0 ? 1.0 : numberOfStoreys;

            //We have to re set the number of storeys because when the sets were added the number of storeys will not be there yet!
            //We will re-set the values of the sets toing the numbers of storeys to be with the precision that was entered by the user.
            SetBuildingInformation(anEnvelopeArea, aFloorArea, aVolume, aConditionedFloorArea, aVolumeMeasError, anAreaMeasError, aFloorAreaMeasError, numOfStoreysToSend);

            // The base calculation gets the clamped double storey count, not the truncated
            // integer, together with the same areas and error terms. Its list of error codes is
            // returned unchanged after the storey rescale below.
            List<CalculationErrorCodes> results = base.SetBuildingInfoAndCalculateResultsForAllSets(incomingStandard, anEnvelopeArea, aFloorArea, aVolume, aConditionedFloorArea, doubleNumOfStoreys, aVolumeMeasError, anAreaMeasError, aFloorAreaMeasError, changingStandard, usingManual);

            // This call must stay after the base calculation. It sets NumberOfStoreys to the
            // value entered, clamped to at least 1, and rescales the normalized results already
            // computed.
            SetNumberOfStoreys(doubleNumOfStoreys);

            return results;
        }

        /// <summary>
        /// Averages the base EFLA-per-floor-area figures over the non-null pressurize and
        /// depressurize sets. Both flags end up false, and false is returned, when the base call
        /// fails, the summary is based on the difference, or an exception is thrown.
        /// </summary>
        protected override bool CalculatePressurizeDepressurizeSummaries()
        {
            // The public flags drop to false before any work, while the locals start true and are
            // cleared on each failure path. The end of the method copies the locals back to the
            // flags.
            bool pressureSummaryCalculated = true;

            PressurizeSummaryCalculated = false;

            bool depressureSummaryCalculated = true;

            DePressurizeSummaryCalculated = false;

            //Average values for Pressurized and Depressurized sets:
            try
            {
                //must call base or will get infinite recursion
                if (base.CalculatePressurizeDepressurizeSummaries() && !CalculateSummaryBasedOnDifference)
                {
                    #region sets up the required list of values for the calculation of: Mean SLA_P, whether the pressurized build-up method is used or the depressurize build-up method is used.
                    // Each non-null pressurize set adds the same base PressurizeEFLAPerFloorArea
                    // figures, so dividing by the count gives those figures back. For example, 3
                    // sets with a result of 0.5 sum to 1.5 and divide back to 0.5.
                    int count = 0;
                    foreach (TestDataSetObject aSet in PressurizeSets)
                    {
                        if (aSet != null)
                        {
                            // These sums build on the current property values, so they must be
                            // zero on entry, as ClearResults leaves them.
                            PressurizeSpecificLeakageAreaResult += PressurizeEFLAPerFloorAreaResult;
                            PressurizeSpecificLeakageAreaUncertainty += PressurizeEFLAPerFloorAreaUncertainty;
                            PressurizeSpecificLeakageAreaLowerConfidence += PressurizeEFLAPerFloorAreaLowerConfidence;
                            PressurizeSpecificLeakageAreaUpperConfidence += PressurizeEFLAPerFloorAreaUpperConfidence;

                            count++;
                        }
                    }

                    // With no non-null sets the count stays 0, and this guard gives 0 instead of
                    // the NaN that 0.0 / 0 would produce.
                    PressurizeSpecificLeakageAreaResult = count == 0 ? 0 : PressurizeSpecificLeakageAreaResult / count;
                    PressurizeSpecificLeakageAreaUncertainty = count == 0 ? 0 : PressurizeSpecificLeakageAreaUncertainty / count;
                    PressurizeSpecificLeakageAreaLowerConfidence = count == 0 ? 0 : PressurizeSpecificLeakageAreaLowerConfidence / count;
                    PressurizeSpecificLeakageAreaUpperConfidence = count == 0 ? 0 : PressurizeSpecificLeakageAreaUpperConfidence / count;

                    // NumberOfStoreys comes from the base. One storey gives a factor of 1, 4
                    // storeys give about 1.741, and 0 would give 0. The same factor is reused for
                    // the depressurize figures below.
                    double storeysFactor = Math.Pow(NumberOfStoreys, 0.4);

                    PressurizeNormalizedLeakageAreaResult = PressurizeSpecificLeakageAreaResult * storeysFactor;
                    // The uncertainty is copied as it is, unlike the result and the two bounds,
                    // which are multiplied by the factor.
                    PressurizeNormalizedLeakageAreaUncertainty = PressurizeSpecificLeakageAreaUncertainty;
                    PressurizeNormalizedLeakageAreaLowerConfidence = storeysFactor * PressurizeSpecificLeakageAreaLowerConfidence;
                    PressurizeNormalizedLeakageAreaUpperConfidence = storeysFactor * PressurizeSpecificLeakageAreaUpperConfidence;

                    // This is marked true as soon as the pressurize figures are in, before the
                    // depressurize loop runs. The final copy from the local keeps it true.
                    PressurizeSummaryCalculated = true;
                    #endregion sets up the required list of values for the calculation of: Mean SLA_P, whether the pressurized build-up method is used or the depressurize build-up method is used.

                    #region sets up the required list of values for the calculation of: Mean SLA_D whether the pressurized build-up method is used or the depressurize build-up method is used.
                    // The depressurize sets get the same averaging as above, again adding the base
                    // DePressurizeEFLAPerFloorArea figures once per non-null set.
                    int DePresCount = 0;
                    foreach (TestDataSetObject aSet in DePressurizeSets)
                    {
                        if (aSet != null)
                        {
                            DePressurizeSpecificLeakageAreaResult += DePressurizeEFLAPerFloorAreaResult;
                            DePressurizeSpecificLeakageAreaUncertainty += DePressurizeEFLAPerFloorAreaUncertainty;
                            DePressurizeSpecificLeakageAreaLowerConfidence += DePressurizeEFLAPerFloorAreaLowerConfidence;
                            DePressurizeSpecificLeakageAreaUpperConfidence += DePressurizeEFLAPerFloorAreaUpperConfidence;

                            DePresCount++;
                        }

                    }

                    DePressurizeSpecificLeakageAreaResult = DePresCount == 0 ? 0 : DePressurizeSpecificLeakageAreaResult / DePresCount;
                    DePressurizeSpecificLeakageAreaUncertainty = DePresCount == 0 ? 0 : DePressurizeSpecificLeakageAreaUncertainty / DePresCount;
                    DePressurizeSpecificLeakageAreaLowerConfidence = DePresCount == 0 ? 0 : DePressurizeSpecificLeakageAreaLowerConfidence / DePresCount;
                    DePressurizeSpecificLeakageAreaUpperConfidence = DePresCount == 0 ? 0 : DePressurizeSpecificLeakageAreaUpperConfidence / DePresCount;

                    // The depressurize figures are scaled by the same storey factor; the
                    // uncertainty is again copied unscaled.
                    DePressurizeNormalizedLeakageAreaResult = DePressurizeSpecificLeakageAreaResult * storeysFactor;
                    DePressurizeNormalizedLeakageAreaUncertainty = DePressurizeSpecificLeakageAreaUncertainty;
                    DePressurizeNormalizedLeakageAreaLowerConfidence = storeysFactor * DePressurizeSpecificLeakageAreaLowerConfidence;
                    DePressurizeNormalizedLeakageAreaUpperConfidence = storeysFactor * DePressurizeSpecificLeakageAreaUpperConfidence;

                    DePressurizeSummaryCalculated = true;

                    #endregion sets up the required list of values for the calculation of: Mean SLA_D whether the pressurized build-up method is used or the depressurize build-up method is used.

                }
                else
                {
                    // This branch runs when the base summary fails or the summary is based on the
                    // difference. The per-direction leakage area figures keep whatever values they
                    // held.
                    pressureSummaryCalculated = false;
                    depressureSummaryCalculated = false;
                }
            }
            catch (Exception)
            {
                // Any exception marks both directions as not calculated, whatever was written
                // before it.
                pressureSummaryCalculated = false;
                PressurizeSummaryCalculated = false;

                depressureSummaryCalculated = false;
                DePressurizeSummaryCalculated = false;
            }
            // The locals decide the final flags: the success path leaves both true and every
            // failure path leaves both false.
            PressurizeSummaryCalculated = pressureSummaryCalculated;
            DePressurizeSummaryCalculated = depressureSummaryCalculated;

            // Returns true only when both directions succeeded. Both locals are set together on
            // every path, so this equals either flag.
            return pressureSummaryCalculated && depressureSummaryCalculated;


        }

        protected override bool CalculateOverallSummary()
        {
            // This needs at least one direction flag, a successful base overall summary, and a
            // summary not based on the difference. Each missing condition returns false with
            // OverallSummaryCalculated false, and the leakage area figures keep their old values.
            bool overallCalculationSucceeded = true;

            OverallSummaryCalculated = false;
            try
            {
                //Average values for Pressurized and Depressurized sets:
                if (PressurizeSummaryCalculated || DePressurizeSummaryCalculated)
                {
                    // The base overall summary must succeed before any overall leakage area value
                    // is written.
                    if (base.CalculateOverallSummary())
                    {
                        if (!CalculateSummaryBasedOnDifference)//because if we are calculating summary based on the difference then all the available sets are in the difference data set
                        {
                            // Each overall value is chosen on its own. A zero pressurize value
                            // means the depressurize value is used; if only the depressurize value
                            // is zero, the pressurize value is used; otherwise the two are
                            // averaged. For example, 0.6 and 0.4 give 0.5, while 0 and 0.4 give
                            // 0.4. Because the choice is made per value, a result can be a mean
                            // while its uncertainty comes from one side.
                            OverallSpecificLeakageAreaResult = PressurizeSpecificLeakageAreaResult == 0.0 ? DePressurizeSpecificLeakageAreaResult == 0.0 ? 0.0 : DePressurizeSpecificLeakageAreaResult : DePressurizeSpecificLeakageAreaResult == 0.0 ? PressurizeSpecificLeakageAreaResult : (DePressurizeSpecificLeakageAreaResult + PressurizeSpecificLeakageAreaResult) / 2.0;
                            _OverallSpecificLeakageAreaUncertainty = PressurizeSpecificLeakageAreaUncertainty == 0.0 ? DePressurizeSpecificLeakageAreaUncertainty == 0.0 ? 0.0 : DePressurizeSpecificLeakageAreaUncertainty : DePressurizeSpecificLeakageAreaUncertainty == 0.0 ? PressurizeSpecificLeakageAreaUncertainty : (DePressurizeSpecificLeakageAreaUncertainty + PressurizeSpecificLeakageAreaUncertainty) / 2.0;
                            _OverallSpecificLeakageAreaLowerConfidence = PressurizeSpecificLeakageAreaLowerConfidence == 0.0 ? DePressurizeSpecificLeakageAreaLowerConfidence == 0.0 ? 0.0 : DePressurizeSpecificLeakageAreaLowerConfidence : DePressurizeSpecificLeakageAreaLowerConfidence == 0.0 ? PressurizeSpecificLeakageAreaLowerConfidence : (DePressurizeSpecificLeakageAreaLowerConfidence + PressurizeSpecificLeakageAreaLowerConfidence) / 2.0;
                            _OverallSpecificLeakageAreaUpperConfidence = PressurizeSpecificLeakageAreaUpperConfidence == 0.0 ? DePressurizeSpecificLeakageAreaUpperConfidence == 0.0 ? 0.0 : DePressurizeSpecificLeakageAreaUpperConfidence : DePressurizeSpecificLeakageAreaUpperConfidence == 0.0 ? PressurizeSpecificLeakageAreaUpperConfidence : (DePressurizeSpecificLeakageAreaUpperConfidence + PressurizeSpecificLeakageAreaUpperConfidence) / 2.0;


                            // The normalized values combine the same way, from figures already
                            // scaled by the storey factor.
                            OverallNormalizedLeakageAreaResult = PressurizeNormalizedLeakageAreaResult == 0.0 ? DePressurizeNormalizedLeakageAreaResult == 0.0 ? 0.0 : DePressurizeNormalizedLeakageAreaResult : DePressurizeNormalizedLeakageAreaResult == 0 ? PressurizeNormalizedLeakageAreaResult : (DePressurizeNormalizedLeakageAreaResult + PressurizeNormalizedLeakageAreaResult) / 2.0;
                            _OverallNormalizedLeakageAreaUncertainty = PressurizeNormalizedLeakageAreaUncertainty == 0.0 ? DePressurizeNormalizedLeakageAreaUncertainty == 0 ? 0.0 : DePressurizeNormalizedLeakageAreaUncertainty : DePressurizeNormalizedLeakageAreaUncertainty == 0 ? PressurizeNormalizedLeakageAreaUncertainty : (DePressurizeNormalizedLeakageAreaUncertainty + PressurizeNormalizedLeakageAreaUncertainty) / 2.0;
                            _OverallNormalizedLeakageAreaLowerConfidence = PressurizeNormalizedLeakageAreaLowerConfidence == 0.0 ? DePressurizeNormalizedLeakageAreaLowerConfidence == 0 ? 0.0 : DePressurizeNormalizedLeakageAreaLowerConfidence : DePressurizeNormalizedLeakageAreaLowerConfidence == 0 ? PressurizeNormalizedLeakageAreaLowerConfidence : (DePressurizeNormalizedLeakageAreaLowerConfidence + PressurizeNormalizedLeakageAreaLowerConfidence) / 2.0;
                            _OverallNormalizedLeakageAreaUpperConfidence = PressurizeNormalizedLeakageAreaUpperConfidence == 0.0 ? DePressurizeNormalizedLeakageAreaUpperConfidence == 0 ? 0.0 : DePressurizeNormalizedLeakageAreaUpperConfidence : DePressurizeNormalizedLeakageAreaUpperConfidence == 0 ? PressurizeNormalizedLeakageAreaUpperConfidence : (DePressurizeNormalizedLeakageAreaUpperConfidence + PressurizeNormalizedLeakageAreaUpperConfidence) / 2.0;

                            // Each adjusted value is the base overall figure times 1.1, so an
                            // overall ACH of 5.0 gives 5.5.
                            AdjustedOverallACH_ForSinglePointEnergyRatings = OverallACHResult * 1.1;
                            AdjustedOverallELA_ForSinglePointEnergyRatings = OverallEFLAResult * 1.1;
                            AdjustedOverallFlow_ForSinglePointEnergyRatings = OverallFlowAtACHRefResult * 1.1;
                            OverallSummaryCalculated = true;
                        }
                        else
                        {
                            // In difference mode none of the overall leakage area figures are
                            // written.
                            overallCalculationSucceeded = false;
                            OverallSummaryCalculated = false;
                        }
                    }
                    else
                    {
                        overallCalculationSucceeded = false;
                        OverallSummaryCalculated = false;
                    }
                }
                else
                {
                    overallCalculationSucceeded = false;
                    OverallSummaryCalculated = false;
                }
            }
            catch (Exception)
            {
                // An exception reports failure but leaves in place any overall values written
                // before it.
                overallCalculationSucceeded = false;
                OverallSummaryCalculated = false;
            }


            return overallCalculationSucceeded;
        }

        /// <summary>
        /// Stores the storey count and, when at least one direction summary has been calculated,
        /// rescales the normalized result and bounds from the stored specific leakage area values.
        /// No clamp is applied here: a value of 0 makes the factor 0 and every rescaled value 0. A
        /// pressurize specific leakage area of 0.5 with 3 storeys gives about 0.5 × 1.552 = 0.776.
        /// </summary>
        public void SetNumberOfStoreys(double aNum)
        {
            NumberOfStoreys = aNum;
            // With neither direction calculated, only NumberOfStoreys changes; the factor is
            // applied when the summaries next run.
            if (DePressurizeSummaryCalculated || PressurizeSummaryCalculated)
            {
                // The uncertainties are not touched, matching the unscaled copy made in
                // CalculatePressurizeDepressurizeSummaries.
                double stories = Math.Pow(NumberOfStoreys, 0.4);

                PressurizeNormalizedLeakageAreaResult = PressurizeSpecificLeakageAreaResult * stories;
                PressurizeNormalizedLeakageAreaLowerConfidence = stories * PressurizeSpecificLeakageAreaLowerConfidence;
                PressurizeNormalizedLeakageAreaUpperConfidence = stories * PressurizeSpecificLeakageAreaUpperConfidence;

                DePressurizeNormalizedLeakageAreaResult = DePressurizeSpecificLeakageAreaResult * stories;
                DePressurizeNormalizedLeakageAreaLowerConfidence = stories * DePressurizeSpecificLeakageAreaLowerConfidence;
                DePressurizeNormalizedLeakageAreaUpperConfidence = stories * DePressurizeSpecificLeakageAreaUpperConfidence;

                // The overall normalized result and bounds are recombined with the same
                // zero-or-mean rule as CalculateOverallSummary. The overall normalized uncertainty
                // keeps its earlier value.
                OverallNormalizedLeakageAreaResult = PressurizeNormalizedLeakageAreaResult == 0.0 ? DePressurizeNormalizedLeakageAreaResult == 0 ? 0.0 : DePressurizeNormalizedLeakageAreaResult : DePressurizeNormalizedLeakageAreaResult == 0 ? PressurizeNormalizedLeakageAreaResult : (DePressurizeNormalizedLeakageAreaResult + PressurizeNormalizedLeakageAreaResult) / 2.0;
                _OverallNormalizedLeakageAreaLowerConfidence = PressurizeNormalizedLeakageAreaLowerConfidence == 0.0 ? DePressurizeNormalizedLeakageAreaLowerConfidence == 0 ? 0.0 : DePressurizeNormalizedLeakageAreaLowerConfidence : DePressurizeNormalizedLeakageAreaLowerConfidence == 0 ? PressurizeNormalizedLeakageAreaLowerConfidence : (DePressurizeNormalizedLeakageAreaLowerConfidence + PressurizeNormalizedLeakageAreaLowerConfidence) / 2.0;
                _OverallNormalizedLeakageAreaUpperConfidence = PressurizeNormalizedLeakageAreaUpperConfidence == 0.0 ? DePressurizeNormalizedLeakageAreaUpperConfidence == 0 ? 0.0 : DePressurizeNormalizedLeakageAreaUpperConfidence : DePressurizeNormalizedLeakageAreaUpperConfidence == 0 ? PressurizeNormalizedLeakageAreaUpperConfidence : (DePressurizeNormalizedLeakageAreaUpperConfidence + PressurizeNormalizedLeakageAreaUpperConfidence) / 2.0;
            }
        }
        #endregion Methods
    }



}
