/*
 * Read-only contract for one calibrated range. It has a UsesPolynomial flag beside the Poly_
 * terms, further coefficients, a flow ceiling in CFM and the air density at calibration. It also
 * gives the indexes of the associated pressurize and depressurize ranges, each guarded by its own
 * Has flag.
 */
namespace CommonCalcApp
{
    public interface IFlowCalculatable
    {
        int ID { get; }
        bool RangeOnSelfReferencedDevice { get; }
        bool UsesPolynomial { get; }
        bool HasDepressurizeRange { get; }
        int AssociatedDepressurizeRangeIndex { get; }
        bool HasPressurizeRange { get; }
        int AssociatedPressurizeRangeIndex { get; }
        bool NeedsInvertedAdjustment { get; }
        double Poly_a { get; }
        double Poly_b { get; }
        double Poly_c { get; }
        double Poly_d { get; }
        double Poly_f { get; }
        double Poly_g { get; }
        double N { get; }
        double K { get; }
        Units KUnits { get; }
        double K1 { get; }
        double K2 { get; }
        double K3 { get; }
        double K4 { get; }
        double MF { get; }
        double MaxFlowCFM { get; }
        double AirDensityAtRangeCalibration { get; }

    }
}
