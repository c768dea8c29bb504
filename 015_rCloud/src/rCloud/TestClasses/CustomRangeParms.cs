/*
 * Holds a fixed snapshot of one flow range's calibration data for flow calculations that use
 * custom coefficients. The constructor copies the range's identity, direction links and flags from
 * a RangeInfoBase, and the coefficients and flow unit from a UnitConvertedFlowEPRange, into
 * private fields. Every public member is a read-only getter over those fields, so the object does
 * not change after construction and later edits to either source are not seen. Maximum flow and
 * calibration air density are not taken from the inputs but set to fixed values.
 */
using CommonCalcApp;
using MelveNix;
using rCloud.Model;

namespace rCloud.TestClasses
{
    /// <summary>
    /// Used to pass custom flow coeficients for use in testing
    /// </summary>
    public class CustomRangeParms : IFlowCalculatable
    {
        /// <summary>
        /// Both arguments are dereferenced without a null check. Coefficients come from
        /// customRange, while the ID, polynomial flag, pressurize/depressurize links and inversion
        /// flag come from rangeBase, so the result mixes whichever pair the caller passes.
        /// </summary>
        public CustomRangeParms(RangeInfoBase rangeBase, UnitConvertedFlowEPRange customRange)
        {
            _rangeIndex = rangeBase.ID;
            _k = customRange.K;
            _k1 = customRange.K1;
            _k2 = customRange.K2;
            _k3 = customRange.K3;
            _k4 = customRange.K4;
            _mf = customRange.MF;
            _n = customRange.N;
            _poly_a = customRange.A;
            _poly_b = customRange.B;
            _poly_c = customRange.C;
            _poly_d = customRange.D;
            _poly_f = customRange.F;
            _poly_g = customRange.G;
            // Only the unit's enum value is kept, not the FlowUnit object itself.
            _kUnits = customRange.FlowUnit.UnitEnum;
            _usesPolynomial = rangeBase.UsesPolynomial;
            _AssociatedDepressurizeRangeIndex = rangeBase.AssociatedDepressurizeRangeIndex;
            _AssociatedPressurizeRangeIndex = rangeBase.AssociatedPressurizeRangeIndex;
            _IsSelfReferenced = rangeBase.RangeOnSelfReferencedDevice;
            _HasDepressurizeRange = rangeBase.HasDepressurizeRange;
            _HasPressurizeRange = rangeBase.HasPressurizeRange;
            _NeedsInverted = rangeBase.NeedsInvertedAdjustment;
            // Fixed values, not read from either argument, so every instance reports the same
            // MaxFlowCFM and AirDensityAtRangeCalibration.
            _MaxFlowCFM = 99999;
            _AirDensityAtRangeCalibration = 1.19884;
        }

        /// <summary>
        /// Always true, marking this range as carrying its own coefficients.
        /// </summary>
        public bool HasCustomEquationParameters { get { return true; } }
        private int _AssociatedDepressurizeRangeIndex;

        public int AssociatedDepressurizeRangeIndex { get { return _AssociatedDepressurizeRangeIndex; } }
        private int _AssociatedPressurizeRangeIndex;

        public int AssociatedPressurizeRangeIndex { get { return _AssociatedPressurizeRangeIndex; } }

        private bool _HasDepressurizeRange;

        public bool HasDepressurizeRange
        {
            get {
             return _HasDepressurizeRange;
            }
        }
        private bool _HasPressurizeRange;

        public bool HasPressurizeRange
        {
            get
            {
                return _HasPressurizeRange;
            }
        }
        /// <summary>
        /// ID is the rangeBase ID; nothing from customRange identifies the range.
        /// </summary>
        private int _rangeIndex;
        public int ID
        {
            get{ return _rangeIndex; }
        }
        private double _k;

        public double K
        {
            get
            {
                return _k;
            }
        }
        private double _k1;

        public double K1
        {
            get
            {
                return _k1;
            }
        }
        private double _k2;

        public double K2
        {
            get
            {
                return _k2;
            }
        }
        private double _k3;

        public double K3
        {
            get
            {
                return _k3;
            }
        }

        private double _k4;

        public double K4
        {
            get
            {
                return _k4;
            }
        }
        private Units _kUnits;

        public Units KUnits
        {
            get
            {
                return _kUnits;
            }
        }
        private double _mf;

        public double MF
        {
            get { return _mf; }
        }
        private double _n;

        public double N
        {
            get { return _n; }
        }
        
        /// <summary>
        /// Copied from rangeBase.NeedsInvertedAdjustment and exposed under that same name.
        /// </summary>
        private bool _NeedsInverted;
        public bool NeedsInvertedAdjustment { get { return _NeedsInverted; } }

        #region Polynomial
        /// <summary>
        /// Copies of customRange.A, B, C, D, F and G, held next to the UsesPolynomial flag taken
        /// from rangeBase.
        /// </summary>
        private double _poly_a;

        public double Poly_a
        {
            get { return _poly_a; }
        }
        private double _poly_b;

        public double Poly_b
        {
            get { return _poly_b; }
        }
        private double _poly_c;

        public double Poly_c
        {
            get { return _poly_c; }
        }
        private double _poly_d;

        public double Poly_d
        {
            get { return _poly_d; }
        }
        private double _poly_f;

        public double Poly_f
        {
            get { return _poly_f; }
        }
        private double _poly_g;

        public double Poly_g
        {
            get { return _poly_g; }
        }
        /// <summary>
        /// The true initializer runs before the constructor body, which always overwrites it with
        /// rangeBase.RangeOnSelfReferencedDevice, so the initial value is never observed.
        /// </summary>
        private bool _IsSelfReferenced = true;
        public bool RangeOnSelfReferencedDevice
        {
            get { return _IsSelfReferenced; }
        }

        private bool _usesPolynomial;
        public bool UsesPolynomial
        {
            get { return _usesPolynomial; }
        }
        private double _MaxFlowCFM;
        public double MaxFlowCFM
        {
            get { return _MaxFlowCFM; }
        }

        private double _AirDensityAtRangeCalibration;
        public double AirDensityAtRangeCalibration
        {
            get { return _AirDensityAtRangeCalibration; }
        }


        #endregion
    }
}
