/*
 * Holds the calibration of one fan flow range: power-law coefficients N, K, K1 to K4 and MF, or
 * polynomial coefficients a to g, plus the range's ID, name and device index per gauge model. A
 * range is filled by the default constructor's direct-entry CFM defaults, by the copy constructor
 * from another IFlowCalculatable and IRangeDescriptor, by SetValuesFromXml from a range element,
 * or by one of the two custom setters. The custom setters switch between power-law and polynomial
 * form and mark the range as custom. Later calls overwrite what earlier ones set.
 */
using CommonCalcApp;
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace MelveNix
{
    public class RangeInfoBase : IFlowCalculatable, IRangeDescriptor
    {
        protected int      _ID;
        protected bool     _DirectEntry;
        protected string   _AssociatedDeviceSerialNumber;
        protected int      _AssociatedDeviceIndexDM32X;
        protected int      _AssociatedDeviceIndexDM32;
        protected int      _AssociatedDeviceIndexDM2;

        public string      Name { get { return this._Name; } }
        public int         ID   { get { return this._ID;   } }
        public string      Key  { get { return this._Key;  } }
        public int         AssociatedDeviceIndexDM32X { get { return this._AssociatedDeviceIndexDM32X; } }
        public int         AssociatedDeviceIndexDM32  { get { return this._AssociatedDeviceIndexDM32;  } }
        public int         AssociatedDeviceIndexDM2   { get { return this._AssociatedDeviceIndexDM2;   } }
        public string      AssociatedDeviceSerialNumber { get { return this._AssociatedDeviceSerialNumber; } }



        /// <summary>
        /// Only forDM2 has an effect: the DM2 index is the ID minus one, and every other call
        /// returns the ID unchanged. For example, ID 3 gives 2 with forDM2 and 3 otherwise; forDM32
        /// and forDM32X are not read.
        /// </summary>
        public int         Index(bool forDM2 = false, bool forDM32 = false, bool forDM32X = false) //you can optionally retrieve the "Index" that is used for that model
        {
            int returnVal = 1;
            int dm2SubtrAmount = (forDM2 ? 1 : 0); //dm2 is off by one
            if (forDM2)
            {
                returnVal = (this.ID - dm2SubtrAmount);
            }//if
            else
            {
                returnVal = this.ID;
            }//else

            return returnVal;
        }   // end of Index

        public bool DirectEntry
        {
            get
            {
                return this._DirectEntry;
            }//get
        }   // end of DirectEntry


        public bool HasCustomEquationParameters
        {
            // True only when the version string equals the current custom marker, which both
            // custom setters write into _ParameterVersion.
            get { return this._ParameterVersion == _CustomString; }
        }   // end of HasCustomEquationParameters

        public string   ParameterVersion
        {
            get
            {
                // Falls back to "?" when a copy source supplied null.
                return this._ParameterVersion ?? "?";
            }//get
        }   // end of ParameterVersion


        /// <summary>
        /// Each RangeIsValidFor method treats a device index of -1 as absent on that gauge model;
        /// any other value, including 0, counts as valid.
        /// </summary>
        public bool RangeIsValidForDM2()
        {
            return this._AssociatedDeviceIndexDM2 != -1;
        }   // end of RangeIsValidForDM2

        public bool RangeIsValidForDM32()
        {
            return this._AssociatedDeviceIndexDM32 != -1;
        }   // end of RangeIsValidForDM32

        public bool RangeIsValidForDM32X()
        {
            return this._AssociatedDeviceIndexDM32X != -1;
        }   // end of RangeIsValidForDM32X



        public bool HasPressurizeRange
        {
            get { return this._HasPressurizeRange; }
        }   // end of HasPressurizeRange

        public bool HasDepressurizeRange
        {
            get { return this._HasDepressurizeRange; }
        }   // end of HasDepressurizeRange


        public bool NeedsInvertedAdjustment
        {
            get { return this._IsInverted; }
        }   // end of NeedsInvertedAdjustment
        public bool RangeOnSelfReferencedDevice
        {
            get { return this._IsSelfReferenced; }
        }   // end of RangeOnSelfReferencedDevice

        public bool UsesPolynomial
        {
            get { return this._IsPolynomial; }
        }

        public int AssociatedDepressurizeRangeIndex
        {
            get { return this._AssocDepressurizeRangeID; }
        }   // end of AssociatedDepressurizeRange

        public int AssociatedPressurizeRangeIndex
        {
            get { return this._AssocPressurizeRangeID; }
        }   // end of AssociatedPressurizeRange

        public double Poly_a
        {
            get { return this._a; }
        }   // end of 'a' polynomial value

        public double Poly_b
        {
            get { return this._b; }
        }   // end of 'b' polynomial value

        public double Poly_c
        {
            get { return this._c; }
        }   // end of 'c' polynomial value

        public double Poly_d
        {
            get { return this._d; }
        }   // end of 'd' polynomial value

        public double Poly_f
        {
            get { return this._f; }
        }   // end of 'f' polynomial value

        public double Poly_g
        {
            get { return this._g; }
        }   // end of 'g' polynomial value


        public double N { get { return this._N; } protected set { this._N = value; } }
        public double K { get { return this._K; } protected set { this._K = value; } }
        public Units KUnits { get { return this._KUnits; } }
        public double K1 { get { return this._K1; } protected set { this._K1 = value; } }
        /// <summary>
        /// K2 and MF have no setter of their own. SetMF_K2_Direct sets both together, and neither
        /// custom setter touches them.
        /// </summary>
        public double K2 { get { return this._K2; } } //not settable on its own, see SetMF_K2_Direct
        public double K3 { get { return this._K3; } protected set { this._K3 = value; } }
        public double K4 { get { return this._K4; } protected set { this._K4 = value; } }
        public double MF { get { return this._MF; } } 
        /// <summary>
        /// The default is 1.19884, from the field initializer, SetInitialDefaults and each setter's
        /// default argument, when no density is given.
        /// </summary>
        public double AirDensityAtRangeCalibration { get { return _AirDensityAtRangeCalibration; } }
        public void   SetAirDensityAtRangeCalibration(double aDensity) { this._AirDensityAtRangeCalibration = aDensity; }
        public void   SetMF_K2_Direct(double anMF, double aK2)
        {
            this._K2 = aK2; this._MF = anMF;}
        public double MaxFlowCFM {  get { return this._MaxFlowCFM; } }

        public IFlowCalculatable RangeInfo
        {
            get { return this; }
        }   // end of RangeInfo


        protected string            _Name           = "";
        protected string            _Key            = "";
        protected string     _ParameterVersion     = "?";
        /// <summary>
        /// The marker the custom setters write into _ParameterVersion. SetPublishedEquationsVersion
        /// may replace it, and the copy constructor does not carry it over, so a copy always
        /// compares against "Custom".
        /// </summary>
        protected string     _CustomString         = "Custom";
        protected Units      _KUnits             = Units.CFM;
        protected bool       _IsSelfReferenced   = true;
        protected double     _AirDensityAtRangeCalibration   = 1.19884;

        protected double _N;
        protected double _K;
        protected double _K1;
        protected double _K2;
        protected double _K3;
        protected double _K4;
        protected double _MF;
        /// <summary>
        /// 99999 is also the fallback in SetValuesFromXml and the default in both custom setters.
        /// </summary>
        protected double _MaxFlowCFM = 99999; // Test limit for range

        protected bool _IsPolynomial; //whether the range uses polynomial or not
        //Polynomial parameters a,b,c,d,f,g
        protected double _a;
        protected double _b;
        protected double _c;
        protected double _d;
        protected double _f;
        protected double _g;

        /// <summary>
        /// 0 means no paired range. SetValuesFromXml derives the Has flags from non-zero IDs, while
        /// the copy constructor copies the flags as given.
        /// </summary>
        protected int    _AssocDepressurizeRangeID;
        protected bool   _HasDepressurizeRange;
        protected int    _AssocPressurizeRangeID;
        protected bool   _HasPressurizeRange;

        protected bool   _IsInverted;

        
        /// <summary>
        /// Starts as the direct-entry CFM range with ID 101.
        /// </summary>
        public RangeInfoBase()
        {
            SetInitialDefaults();
        }
        /// <summary>
        /// The two sources may be one object, as RangeBase's clone constructor passes. _Key and
        /// _CustomString are not copied, so the copy keeps an empty key and the "Custom" marker.
        /// </summary>
        public RangeInfoBase(IFlowCalculatable incomingFlowCalculatable, IRangeDescriptor incomingRangeDescriptor)
        {
            this._Name = incomingRangeDescriptor.Name;
            this._ID   = incomingRangeDescriptor.ID;
            this._ParameterVersion = incomingRangeDescriptor.ParameterVersion;

            this._AssociatedDeviceIndexDM32X = incomingRangeDescriptor.AssociatedDeviceIndexDM32X;
            this._AssociatedDeviceIndexDM32 = incomingRangeDescriptor.AssociatedDeviceIndexDM32;
            this._AssociatedDeviceIndexDM2 = incomingRangeDescriptor.AssociatedDeviceIndexDM2;
            this._AssociatedDeviceSerialNumber = incomingRangeDescriptor.AssociatedDeviceSerialNumber;

            this._N = incomingFlowCalculatable.N;
            this._K = incomingFlowCalculatable.K;
            this._KUnits = incomingFlowCalculatable.KUnits;
            this._K1 = incomingFlowCalculatable.K1;
            this._K2 = incomingFlowCalculatable.K2;
            this._K3 = incomingFlowCalculatable.K3;
            this._K4 = incomingFlowCalculatable.K4;
            this._MF = incomingFlowCalculatable.MF;

            // The descriptor's flag is taken first and only forced on above 100, so an ID of 100
            // keeps whatever the source said.
            this._DirectEntry = incomingRangeDescriptor.DirectEntry;
            //IDs above 100 are direct entry ranges
            if(this._ID > 100)
            {
                this._DirectEntry = true;
            }//if
            this._IsSelfReferenced = incomingFlowCalculatable.RangeOnSelfReferencedDevice;

            this._IsPolynomial = incomingFlowCalculatable.UsesPolynomial;
            this._a = incomingFlowCalculatable.Poly_a;
            this._b = incomingFlowCalculatable.Poly_b;
            this._c = incomingFlowCalculatable.Poly_c;
            this._d = incomingFlowCalculatable.Poly_d;
            this._f = incomingFlowCalculatable.Poly_f;
            this._g = incomingFlowCalculatable.Poly_g;

            this._AssocDepressurizeRangeID = incomingFlowCalculatable.AssociatedDepressurizeRangeIndex;
            this._HasDepressurizeRange     = incomingFlowCalculatable.HasDepressurizeRange;
            this._AssocPressurizeRangeID   = incomingFlowCalculatable.AssociatedPressurizeRangeIndex;
            this._HasPressurizeRange       = incomingFlowCalculatable.HasPressurizeRange;
            this._IsInverted               = incomingFlowCalculatable.NeedsInvertedAdjustment;

            this._MaxFlowCFM                = incomingFlowCalculatable.MaxFlowCFM;
            this._AirDensityAtRangeCalibration = incomingFlowCalculatable.AirDensityAtRangeCalibration;
        }   // end of copy constructor


        protected void SetInitialDefaults()
        {
            this._Name = "CFM";
            this._ID = 101;
            this._ParameterVersion = "?";

            // The DM32X index is not set here, so it keeps its int default of 0 and
            // RangeIsValidForDM32X returns true for a default range.
            this._AssociatedDeviceIndexDM32 = 5;
            this._AssociatedDeviceIndexDM2 = 7;
            this._AssociatedDeviceSerialNumber = "";

            this._N = 0.5;
            this._K = 1.0;
            this._KUnits = Units.CFM;
            this._K1 = 0.0;
            this._K2 = 1.0;
            this._K3 = 0.0;
            this._K4 = 1.0;
            this._MF = 0.1;
            this._DirectEntry = true;
            this._IsSelfReferenced = true;
            this._IsPolynomial = false;
            this._a  = 0.0;
            this._b  = 0.0;
            this._c  = 0.0;
            this._d  = 0.0;
            this._f  = 0.0;
            this._g  = 0.0;
            this._AssocDepressurizeRangeID    = 0;
            this._HasDepressurizeRange        = false;
            this._AssocPressurizeRangeID      = 0;
            this._HasPressurizeRange          = false;
            this._IsInverted                  = false;
            this._MaxFlowCFM = 99999;
            this._AirDensityAtRangeCalibration = 1.19884;
    }   // end of SetInitialDefaults


        /// <summary>
        /// Device indices, serial, self-reference and air density come from the caller. Everything
        /// else is read from attributes of r, and each missing attribute falls back to a default
        /// (0.0 for coefficients). _ParameterVersion and KUnits are left as they were.
        /// </summary>
        public void SetValuesFromXml(XElement r, int incomingDM32DeviceIndex, int incomingDM2DeviceIndex, int incomingDM32XDeviceIndex,
                                     bool deviceSelfRef, double airDensityAtRangeCalibration = 1.19884, string incomingDeviceSerialNum = "")
        {
            this._AssociatedDeviceIndexDM32X = incomingDM32XDeviceIndex;
            this._AssociatedDeviceIndexDM32 = incomingDM32DeviceIndex;
            this._AssociatedDeviceIndexDM2 = incomingDM2DeviceIndex;

            this._AssociatedDeviceSerialNumber = incomingDeviceSerialNum;

            this._IsSelfReferenced = deviceSelfRef;
            this._DirectEntry = r.Attribute("DirectEntry") != null ? Conversion.ToBool(r.Attribute("DirectEntry").Value) : false;
            this._Name = r.Attribute("Name") != null ? r.Attribute("Name").Value : "UnSpecifiedName";
            // Convert.ToInt32 throws FormatException on a non-numeric ID rather than falling back.
            this._ID   = r.Attribute("ID") != null ? Convert.ToInt32(r.Attribute("ID").Value) : -1;

            //older data has no ID, so derive it from the name
            if (this._ID == -1)
            {
                    // For example, Name "m3/h" with no ID becomes ID 102. Any other direct-entry
                    // name is renamed CFM with ID 101, and an unrecognised name on a range that is
                    // not direct entry keeps ID -1.
                    if (this._Name == "CFM")     { this._ID = 101; }
                    else if (this._Name == "m3/hr" || this._Name == "m3/h")    { this._ID = 102; }
                    else if (this._Name == "m3/sec" || this._Name == "m3/s")   { this._ID = 103; }
                    else if (this._Name == "l/sec" || this._Name == "L/s")  { this._ID = 104; }
                    else if (this._Name == "(no flow)" || this._Name == "OFF") { this._ID = 105; }
                    else if (this._DirectEntry) { this._ID = 101; this._Name = "CFM";  }
            }//if
            // This runs after the name mapping, so the derived IDs 101 to 105 also become direct
            // entry even when the DirectEntry attribute said false.
            if(this._ID > 100)
            {
                this._DirectEntry = true;
            }//if
            // With the invariant culture, "0.5" parses the same on any system locale; malformed
            // text throws FormatException.
            this._N = r.Attribute("N") != null ? Convert.ToDouble(r.Attribute("N").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._K = r.Attribute("K") != null ? Convert.ToDouble(r.Attribute("K").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._K1 = r.Attribute("K1") != null ? Convert.ToDouble(r.Attribute("K1").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._K2 = r.Attribute("K2") != null ? Convert.ToDouble(r.Attribute("K2").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._K3 = r.Attribute("K3") != null ? Convert.ToDouble(r.Attribute("K3").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._K4 = r.Attribute("K4") != null ? Convert.ToDouble(r.Attribute("K4").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._MF = r.Attribute("MF") != null ? Convert.ToDouble(r.Attribute("MF").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._g = r.Attribute("g") != null ? Convert.ToDouble(r.Attribute("g").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._f = r.Attribute("f") != null ? Convert.ToDouble(r.Attribute("f").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._a = r.Attribute("a") != null ? Convert.ToDouble(r.Attribute("a").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._b = r.Attribute("b") != null ? Convert.ToDouble(r.Attribute("b").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._c = r.Attribute("c") != null ? Convert.ToDouble(r.Attribute("c").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;
            this._d = r.Attribute("d") != null ? Convert.ToDouble(r.Attribute("d").Value, CultureInfo.InvariantCulture.NumberFormat) : 0.0;

            // The comparison ignores case, so "True" and "TRUE" count and any other value means
            // false.
            this._IsPolynomial = r.Attribute("polynomial") != null ? r.Attribute("polynomial").Value.ToLower() == "true" ? true : false : false;

            // For example, DRange="3" gives paired range 3 and HasDepressurizeRange true, while a
            // missing or 0 value gives false.
            this._AssocDepressurizeRangeID = r.Attribute("DRange") != null ? Conversion.ToInt(r.Attribute("DRange").Value, 0) : 0;
            this._HasDepressurizeRange     = this._AssocDepressurizeRangeID != 0;
            this._AssocPressurizeRangeID   = r.Attribute("PRange") != null ? Conversion.ToInt(r.Attribute("PRange").Value, 0) : 0;
            this._HasPressurizeRange       = this._AssocPressurizeRangeID != 0;

            this._IsInverted               = r.Attribute("inverted") != null ? Conversion.ToBool(r.Attribute("inverted").Value) : false;
            this._MaxFlowCFM = r.Attribute("maxFlowCFM") != null ? Conversion.ToDouble(r.Attribute("maxFlowCFM").Value, 99999) : 99999;
            // Density comes from the parameter, not the XML, so it is 1.19884 when the caller
            // omits it.
            this._AirDensityAtRangeCalibration = airDensityAtRangeCalibration;

        }   // end of SetValuesFromXml


        /// <summary>
        /// Switches the range to a custom power-law calibration. With forceZerosForCustom left at
        /// true the K1 and K3 arguments are ignored, so SetCustomPowerValues(0.6, 100, 5, 7) stores
        /// K1 = K3 = 0. K2 and MF keep their previous values.
        /// </summary>
        public void SetCustomPowerValues(double incomingN, double incomingK, double incomingK1 = 0.0, double incomingK3 = 0.0, bool forceZerosForCustom = true, double density = 1.19884, double maxFlowCFM = 99999)
        {
            this.N = incomingN;
            this.K = incomingK;
            if (forceZerosForCustom)
            {
                this.K1 = 0.0;
                this.K3 = 0.0;
            }//if
            else
            {
                this.K1 = incomingK1;
                this.K3 = incomingK3;
            }//else
            // K4 is reset to 1 whatever was loaded before.
            this.K4 = 1.0;

            this._IsPolynomial = false;

            // Marks the range custom and not direct entry, so HasCustomEquationParameters becomes
            // true and DirectEntry false even when the ID is above 100.
            this._ParameterVersion = _CustomString;
            this._DirectEntry = false;
            this._AirDensityAtRangeCalibration = density;
            this._MaxFlowCFM = maxFlowCFM;

            //Zero out polynomal
            this._a = 0.0;
            this._b = 0.0;
            this._c = 0.0;
            this._d = 0.0;
            this._f = 0.0;
            this._g = 0.0;
        }   // end of SetCustomPowerValues


        /// <summary>
        /// The polynomial counterpart of SetCustomPowerValues: it stores a to g, sets
        /// UsesPolynomial and clears N, K, K1 and K3 with K4 at 1, again leaving K2 and MF
        /// unchanged.
        /// </summary>
        public void SetCustomPolynomialValues(double incomingA, double incomingB, double incomingC,
                                              double incomingD, double incomingF, double incomingG,
                                              double density = 1.19884, double maxFlowCFM = 99999)
        {
            this._a = incomingA;
            this._b = incomingB;
            this._c = incomingC;
            this._d = incomingD;
            this._f = incomingF;
            this._g = incomingG;

            this._IsPolynomial = true;

            this._ParameterVersion = _CustomString;
            this._DirectEntry = false; // don't need direct entry value for custom polynomial
            this._AirDensityAtRangeCalibration = density;
            this._MaxFlowCFM = maxFlowCFM;

            //Zero out N,K,K1, and K3 because we'll calculate flow based on the custom polynomial parameters
            this._N = 0.0;
            this._K = 0.0;
            this._K1 = 0.0;
            this._K3 = 0.0;
            this._K4 = 1;
        }   // end of SetCustomPolynomialValues

        /// <summary>
        /// Replaces both the version string and the custom marker. Calling it with two equal
        /// strings, such as ("X", "X"), makes HasCustomEquationParameters true.
        /// </summary>
        public void SetPublishedEquationsVersion(string theEquationsVersionString, string theCustomStringBeingUsed)
        {
            this._ParameterVersion = theEquationsVersionString;
            _CustomString = theCustomStringBeingUsed;
        }   // end of SetPublishedEquationsVersion

        public void SetAssociatedDeviceSerialNumber(string customSerialNumber)
        {
            this._AssociatedDeviceSerialNumber = customSerialNumber;
        }   // end of SetAssociatedDeviceSerialNumber


        /// <summary>
        /// With no argument the model is Unknown and the result is -1. Aliases such as
        /// Micromanometer2 and DM32Bore share values with DM2 and DM32, so they land in those
        /// cases.
        /// </summary>
        public int AssociatedDeviceIndex(GaugeModelEnum gaugeModel = GaugeModelEnum.Unknown)
        {
            switch (gaugeModel)
            {
                case GaugeModelEnum.DM2:
                    return this._AssociatedDeviceIndexDM2;
                case GaugeModelEnum.DM32:
                    return this._AssociatedDeviceIndexDM32;
                case GaugeModelEnum.DM32X:
                    return this._AssociatedDeviceIndexDM32X;
                default:
                    return -1;
            }//switch
        }   // end of AssociatedDeviceIndex
    }   // end of RangeInfoBase class
}
