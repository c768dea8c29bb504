/*
 * Holds one flow result from a fan test. The result is either a flow calculated from fan pressure,
 * with low-pressure, negative-pressure and too-high-flow flags, or a directly entered flow that
 * takes its place. Callers fill a result through SetCalculatedFlowAndLowFPNegFP or
 * SetDirectEntryFlow, and each sets the direct-entry state for its mode. SetCorrectedFlow stores a
 * separately corrected flow. The copy constructor rebuilds a result from any ICalculatedFlow, and
 * the static methods pass test-direction questions through to FlowCalculator.
 */
using System;

namespace CommonCalcApp
{
    public class CalculatedFlowBase : ICalculatedFlow
    {
        protected bool hasLowFP = false;
        protected bool hasNegFP = false;
        /// <summary>
        /// Function taking six inputs and returning a double; this class only stores it and hands
        /// it on through the property and the copy constructor.
        /// </summary>
        protected Func<double, bool, double, double, double, double, double>
                functionToCorrectFlowToSTPForStandard;
        protected bool hasTooHighFlow = false;
        /// <summary>
        /// Unit whose rounding decimals the CalculatedFlow getter applies.
        /// </summary>
        private UnitInfo theStoredFlowUnitInfo = Globals.GlobalStoredFlowUnits;
        private UnitInfo theStoredPressureUnitInfo = Globals.GlobalStoredFlowUnits;

        protected double calculatedFlow = 0.0;
        protected double correctedFlow = 0.0;
        /// <summary>
        /// Fan pressure actually used for the flow; it follows the FanPressure setter but can
        /// differ when SetCalculatedFlowAndLowFPNegFP receives a nonzero adjusted value.
        /// </summary>
        protected double adjustedFanPressure;
        protected double fanPressure;

        protected double directEntryFlow;
        protected bool hasDirectEntryFlow;

        public CalculatedFlowBase() { }

        /// <summary>
        /// Reads CalculatedFlow through its rounding getter, so the copy holds the rounded flow. It
        /// sets the fanPressure field directly rather than through FanPressure, so the source's
        /// adjusted pressure survives the copy.
        /// </summary>
        public CalculatedFlowBase(ICalculatedFlow theInterfaceFlow)
        {
            hasLowFP = theInterfaceFlow.HasLowFanPressure;
            hasNegFP = theInterfaceFlow.HasNegativeFanPressure;
            hasTooHighFlow = theInterfaceFlow.HasTooHighFlow;
            calculatedFlow = theInterfaceFlow.CalculatedFlow;
            correctedFlow = theInterfaceFlow.CorrectedFlow;
            adjustedFanPressure = theInterfaceFlow.AdjustedFanPressureUsed;
            fanPressure = theInterfaceFlow.FanPressure;
            directEntryFlow = theInterfaceFlow.DirectEntryFlow;
            hasDirectEntryFlow = theInterfaceFlow.HasDirectEntryFlow;
            RoomPressureMeasured = theInterfaceFlow.RoomPressureMeasured;
            functionToCorrectFlowToSTPForStandard = theInterfaceFlow.FunctionToCorrectFlowToSTPForStandard;
            StaticPressureCorrectionUsed = theInterfaceFlow.StaticPressureCorrectionUsed;
            CalculationsValid = theInterfaceFlow.CalculationsValid;
        }


        /// <summary>
        /// A direct-entry result prints only the entered flow. Otherwise it prints flow, pressure
        /// used, static correction, set flags and corrected room pressure, each to four decimals
        /// with the application's number format provider.
        /// </summary>
        public override string ToString()
        {
            var decimalString1 = "F4";
            var decimalString2 = "F4";


            var theString = "";
            if (HasDirectEntryFlow)
            {
                theString += "DirectEntry: " +
                    DirectEntryFlow.ToString(decimalString1, Conversion.CurrentNumberConversionProvider);
            }
            else
            {
                theString += CalculatedFlow.ToString(decimalString1, Conversion.CurrentNumberConversionProvider) +
                ", using FP:" + AdjustedFanPressureUsed.ToString(decimalString2, Conversion.CurrentNumberConversionProvider) +
                ", and using static: " + StaticPressureCorrectionUsed.ToString(decimalString2, Conversion.CurrentNumberConversionProvider);
                // Flags are appended only when set, giving for example ", lowFP, negFP".
                theString += HasLowFanPressure ? ", lowFP" : ""; theString += HasNegativeFanPressure ? ", negFP" : "";
                theString += ", at CRP: " + CorrectedRoomPressureFlowAchievedAt.ToString(decimalString2, Conversion.CurrentNumberConversionProvider);
            }

            return theString;
        }

        public bool CalculationsValid { get; set; }

        public double RoomPressureMeasured { get; set; }

        /// <summary>
        /// Example: a measured room pressure of 50 with a static correction of 2 reports the flow
        /// at 48.
        /// </summary>
        public double CorrectedRoomPressureFlowAchievedAt
        {
            get
            {
                return RoomPressureMeasured - StaticPressureCorrectionUsed;
            }
        } // uses room Pressure and static pressures to determine crp to report flow at.

        /// <summary>
        /// Setting FanPressure also overwrites the adjusted pressure, so any earlier adjustment is
        /// lost.
        /// </summary>
        public double FanPressure { get { return fanPressure; } set { fanPressure = value; adjustedFanPressure = value; } }

        public double AdjustedFanPressureUsed
        {
            get { return adjustedFanPressure; }
        }

        public double StaticPressureCorrectionUsed
        {
            get; set;
        }

        /// <summary>
        /// The getter rounds to the decimals UnitInfo gives for the stored flow unit, while the
        /// setter keeps the unrounded value; ToString and copies therefore see the rounded flow.
        /// </summary>
        public double CalculatedFlow
        {
            get
            {
                var numRounding = UnitInfo.GetNumberOfRoundingDecimals(this.theStoredFlowUnitInfo.UnitEnum, false);
                return System.Math.Round(calculatedFlow, numRounding);
            }
            set
            {
                calculatedFlow = value;
            }
        }


        /// <summary>
        /// Changes only through SetCorrectedFlow or the copy constructor.
        /// </summary>
        public double CorrectedFlow
        {
            get { return correctedFlow; }
        }

        public Func<double, bool, double, double, double, double, double> FunctionToCorrectFlowToSTPForStandard
        {
            get { return functionToCorrectFlowToSTPForStandard; }
            set { functionToCorrectFlowToSTPForStandard = value; }
        }

        public bool HasLowFanPressure { get { return this.hasLowFP; } set { hasLowFP = value; } }
        public bool HasNegativeFanPressure { get { return this.hasNegFP; } set { hasNegFP = value; } }



        public bool HasTooHighFlow
        {
            get { return this.hasTooHighFlow; }
            set { hasTooHighFlow = value; }
        }



        public double DirectEntryFlow
        {
            get { return this.directEntryFlow; }
        }

        public bool HasDirectEntryFlow
        {
            get { return this.hasDirectEntryFlow; }
        }

        /// <summary>
        /// Stores the value as given, with no conversion or rounding.
        /// </summary>
        public void SetCorrectedFlow(double incomingFlow_m3h)
        {
            correctedFlow = incomingFlow_m3h;
        }

        /// <summary>
        /// Marks the result as direct entry and valid, and copies the flow into calculatedFlow so
        /// CalculatedFlow reports it too. It leaves the low and negative pressure flags and the
        /// adjusted pressure as they were.
        /// </summary>
        public void SetDirectEntryFlow(double aRawFlow_m3h, bool tooHighFlow = false)
        {
            directEntryFlow = aRawFlow_m3h;
            calculatedFlow = aRawFlow_m3h; // need to do this since we block the setting and reset of FP to use the stored FP.
            hasTooHighFlow = tooHighFlow;
            hasDirectEntryFlow = true;
            fanPressure = aRawFlow_m3h;
            this.CalculationsValid = true;
        }

        /// <summary>
        /// Stores a calculated flow and clears any direct-entry state; CalculationsValid is left as
        /// it was, so the caller must set it.
        /// </summary>
        public void SetCalculatedFlowAndLowFPNegFP(double aRawFlow_m3h, bool isLowFP, bool hasNegativeFP,
            double in_fanPressurePa, double anAdjustedFanPressurePa = 0, bool tooHighFlow = false)
        {
            calculatedFlow = aRawFlow_m3h;
            fanPressure = in_fanPressurePa;
            // Zero means no adjustment was given. With a fan pressure of 40, an adjusted value of
            // 0 stores 40, while 38 stores 38.
            if (anAdjustedFanPressurePa != 0) { adjustedFanPressure = anAdjustedFanPressurePa; }
            else
            {
                adjustedFanPressure = in_fanPressurePa;
            }

            hasLowFP = isLowFP;
            hasNegFP = hasNegativeFP;
            hasTooHighFlow = tooHighFlow;
            directEntryFlow = 0;
            hasDirectEntryFlow = false;
        }


        /// <summary>
        /// True when the direction FlowCalculator derives from the room pressure, gauge location
        /// and tubing equals the given direction; it defaults to an inside gauge and house tubing.
        /// </summary>
        public static bool TestDirectionMatchesForPressureAndGaugeLocAndTubing(TestPressureDirection
            incomingTestDirectionToCheck,
            double aRoomPressure,
            GaugeLocation incomingGaugeLoc = GaugeLocation.Inside,
            bool tubingSetForHouse = true)
        {
            return (FlowCalculator.ReturnTestDirectionForPressureAndGaugeLocAndTubing(aRoomPressure, incomingGaugeLoc,
                tubingSetForHouse) == incomingTestDirectionToCheck);
        }

        /// <summary>
        /// Passes straight through to FlowCalculator with the same defaults.
        /// </summary>
        public static TestPressureDirection ReturnTestDirectionForPressureAndGaugeLocAndTubing(double aRoomPressure,
             GaugeLocation incomingGaugeLoc = GaugeLocation.Inside,
            bool tubingSetForHouse = true)

        {
            return FlowCalculator.ReturnTestDirectionForPressureAndGaugeLocAndTubing(aRoomPressure,
                incomingGaugeLoc, tubingSetForHouse);
        }




    }
}
