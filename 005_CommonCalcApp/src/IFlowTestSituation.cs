/*
 * Describes the setup a flow calculation runs under. Direction and gauge location are set
 * together, while tubing and multiple-fan mode are set separately. The getters and checks read
 * that state, including a check of a pressure value against direction, gauge location and tubing.
 */
namespace CommonCalcApp
{
    public interface IFlowTestSituation
    {
        bool IsPressurizeDirection { get; }
        bool TubingSetUpForHouseTest { get; }
        bool GaugeLocatedInside { get; }
        void SetTestDirectionAndGaugeLocation(bool incomingTestDirectionIsPressurize, bool incomingGaugeIsInside);
        void SetTubingArrangement(bool incomingTubingSetForHouse);
        void SetIsMultipleFanTest(bool isMultipleFanSituation);
        bool TestDirectionMatchesForPressureAndGaugeLocAndTubing(double aPressure);
        bool SituationHasBackPressure { get; }
        bool NeedToAdjustFanPressureForRange(bool rangeOnSelfReferencedDevice);
        bool NeedsInvertedAdjustment { get; }
        bool IsMultipleFanTest { get; }

    }

}
