/*
 * Contract for one flow result. The raw flow comes in through one of two setters: a direct-entry
 * setter, or a calculated-flow setter that also takes low, negative and too-high fan-pressure
 * flags, the fan pressure and an adjusted pressure. A corrected value is stored through
 * SetCorrectedFlow, and each value is read back through the matching getter. System is imported
 * for the Func-typed correction hook.
 */
using System;

namespace CommonCalcApp
{
    public interface ICalculatedFlow
    {
        bool CalculationsValid { set; get; }
        double CalculatedFlow { get; }
        double CorrectedFlow { get; }
        double DirectEntryFlow { get; }
        bool HasNegativeFanPressure { get; }
        bool HasLowFanPressure { get; }
        bool HasTooHighFlow { get; }
        bool HasDirectEntryFlow { get; }
        double AdjustedFanPressureUsed { get; }
        void SetDirectEntryFlow(double aRawFlow_m3h, bool tooHighFlow = false);
        void SetCalculatedFlowAndLowFPNegFP(double aRawFlow_m3h, bool isLowFP, bool hasNegativeFP, double fanPressurePa, double anAdjustedFanPressure, bool tooHighFlow);
        void SetCorrectedFlow(double aCorrectedFlow_m3h);
        /// <summary>
        /// Takes six arguments, a double, then a bool, then four doubles, and returns a double; the
        /// correction rule is supplied by the caller as this delegate.
        /// </summary>
        Func<double, bool, double, double, double, double, double> FunctionToCorrectFlowToSTPForStandard { get; set; }
        double CorrectedRoomPressureFlowAchievedAt { get; }
        double RoomPressureMeasured { set; get; }
        double StaticPressureCorrectionUsed { get; set; }
        double FanPressure { set; get; }
    }
}
