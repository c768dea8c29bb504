/*
 * Describes a test setup: pressurize or depressurize direction, gauge inside or outside, house or
 * duct tubing, and single or multiple fans. Direction and gauge location are set together, while
 * tubing and fan count each have their own setter. The derived answers are back pressure, whether
 * fan pressure needs adjusting, inverted adjustment and direction match. Each is computed through
 * FlowCalculator from the current flags on every read, so it follows later setter calls.
 */
using System;

namespace CommonCalcApp
{
    public class FlowTestSituationBase : IFlowTestSituation
    {
        protected bool isMultipleFanSituation;

        protected bool isPressurizeDirection;
        /// <summary>
        /// ToString prints this stored flag, whereas SituationHasBackPressure recomputes its answer
        /// from direction and gauge location.
        /// </summary>
        protected bool situationHasBackPressure;
        protected bool gaugeLocatedInside = true;
        protected bool tubingSetForHouse = true;

        public FlowTestSituationBase()
        {
            gaugeLocatedInside = true;
            isPressurizeDirection = false;
            situationHasBackPressure = false;
            tubingSetForHouse = true;
            isMultipleFanSituation = false;
        }

        /// <summary>
        /// The back-pressure flag is copied from the source's SituationHasBackPressure, so it holds
        /// the source's computed answer.
        /// </summary>
        public FlowTestSituationBase(IFlowTestSituation theInterfaceSituation)
        {
            gaugeLocatedInside = theInterfaceSituation.GaugeLocatedInside;
            isPressurizeDirection = theInterfaceSituation.IsPressurizeDirection;
            situationHasBackPressure = theInterfaceSituation.SituationHasBackPressure;
            tubingSetForHouse = theInterfaceSituation.TubingSetUpForHouseTest;
            isMultipleFanSituation = theInterfaceSituation.IsMultipleFanTest;
        }

        /// <summary>
        /// The defaults print "inside:DePressurize:House:Single Fan", and the back-pressure part
        /// appears only when that flag is set.
        /// </summary>
        public override string ToString()
        {
            var theString = "";
            theString += (gaugeLocatedInside) ? "inside:" : "outside:";
            theString += (isPressurizeDirection) ? "Pressurize:" : "DePressurize:";
            theString += (situationHasBackPressure) ? "BackPressure:" : "";
            theString += (tubingSetForHouse) ? "House:" : "Duct:";
            theString += (isMultipleFanSituation) ? "Multiple Fan" : "Single Fan";

            return theString;
        }

        public void SetIsMultipleFanTest(bool isMultiple)
        {
            isMultipleFanSituation = isMultiple;
        }

        public bool IsMultipleFanTest
        {
            get { return isMultipleFanSituation; }
        }

        public bool GaugeLocatedInside
        {
            get { return gaugeLocatedInside; }
        }
        public bool IsPressurizeDirection
        {
            get { return isPressurizeDirection; }
        }

        /// <summary>
        /// Computed fresh from direction and gauge location; no stored value is used.
        /// </summary>
        public bool SituationHasBackPressure
        {
            get
            {
                return FlowCalculator.TestSituationHasBackPressure(isPressurizeDirection, gaugeLocatedInside);
            }
        }


        public bool TubingSetUpForHouseTest
        {
            get { return tubingSetForHouse; }
        }
        /// <summary>
        /// True only when the range is not on a self-referenced device and the setup has back
        /// pressure.
        /// </summary>
        public bool NeedToAdjustFanPressureForRange(bool rangeOnSelfReferencedDevice)
        {
            var answer = (!rangeOnSelfReferencedDevice && SituationHasBackPressure);
            return answer;
        }

        /// <summary>
        /// True for duct tubing in a setup that has back pressure.
        /// </summary>
        public bool NeedsInvertedAdjustment
        {
            get { return !this.TubingSetUpForHouseTest && SituationHasBackPressure; }
        }

        public void SetTestDirectionAndGaugeLocation(bool incomingTestDirectionIsPressurize, bool incomingGaugeIsInside)
        {
            isPressurizeDirection = incomingTestDirectionIsPressurize;
            gaugeLocatedInside = incomingGaugeIsInside;
        }

        public void SetTubingArrangement(bool incomingTubingSetForHouse)
        {
            tubingSetForHouse = incomingTubingSetForHouse;
        }

        /// <summary>
        /// Checks a measured pressure against this setup's own direction, gauge location and
        /// tubing.
        /// </summary>
        public bool TestDirectionMatchesForPressureAndGaugeLocAndTubing(double aPressure)
        {
            return FlowCalculator.TestDirectionMatchesForPressureAndGaugeLocAndTubing(
                                                                                this.IsPressurizeDirection,
                                                                                aPressure,
                                                                                this.GaugeLocatedInside,
                                                                                this.TubingSetUpForHouseTest
                                                                                );
        }
    }
}
