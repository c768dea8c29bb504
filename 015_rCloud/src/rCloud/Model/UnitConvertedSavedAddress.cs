/*
 * Presents a saved address with elevation, floor area, envelope area and volume in a chosen unit
 * set, even though the property names say feet. The public constructor converts from feet, square
 * feet and cubic feet once. SetUnits later converts the stored numbers from the current units to
 * new ones, so the three unit properties must always describe the numbers held. Clone and None
 * reuse values without further conversion, and the class raises its own PropertyChanged.
 */
using System;
using System.ComponentModel;
using rCloud.Displayable;
using rCloudServiceClient.DataModel;
using CommonCalcApp;
using System.Xml.Serialization;
using rCloud.DataManagement;

namespace rCloud.Model
{
	public class UnitConvertedSavedAddress : DisplayableSavedAddress, INotifyPropertyChanged
	{
	    public UnitConvertedSavedAddress(SavedAddress source, UnitSet unitSet) : base()
	    {
	        // A null source leaves all three unit properties null, so a later SetUnits call would
	        // dereference null.
	        if (source == null) return;

	        if (unitSet.LinearUnit.UnitEnum != Units.ft && source.ElevationFt != null)
	        {
                // Rounded to zero decimals and cast to int; if the linear unit is metres, 1000 ft
                // becomes 304.8 and is stored as 305.
                ElevationFt = (int)Math.Round(Conversion.UnitConvert(source.ElevationFt, Units.ft, unitSet.LinearUnit.UnitEnum),
	                0);
	        }
	        else
	        {
	            ElevationFt = source.ElevationFt;
	        }

	        if (unitSet.SquareInputUnit.UnitEnum != Units.sqft && source.FloorAreaSqFt != null)
	        {
                FloorAreaSqFt = (int)Math.Round(Conversion.UnitConvert(source.FloorAreaSqFt, Units.sqft,
                    unitSet.SquareInputUnit.UnitEnum), 0);
	        }
	        else
	        {
	            FloorAreaSqFt = source.FloorAreaSqFt;
	        }

	        if (unitSet.SquareInputUnit.UnitEnum != Units.sqft && source.EnvelopeSurfaceAreaSqFt != null)
	        {
                // Rounded to a whole number like the others, but not cast to int.
                EnvelopeSurfaceAreaSqFt =
	                Math.Round(
	                    Conversion.UnitConvert(source.EnvelopeSurfaceAreaSqFt, Units.sqft,
	                        unitSet.SquareInputUnit.UnitEnum), 0);
	        }
	        else
	        {
	            EnvelopeSurfaceAreaSqFt = source.EnvelopeSurfaceAreaSqFt;
	        }

	        if (unitSet.CubicUnit.UnitEnum != Units.cft && source.VolumeCuFt != null)
	        {
                VolumeCuFt = (int)Math.Round(Conversion.UnitConvert(source.VolumeCuFt, Units.cft, unitSet.CubicUnit.UnitEnum), 0);
	        }
	        else
	        {
	            VolumeCuFt = source.VolumeCuFt;
	        }

	        Address = source.Address;
	        Address2 = source.Address2;
	        SuiteNumber = source.SuiteNumber;
	        City = source.City;
	        Country = source.Country;
	        Deleted = source.Deleted;
	        Id = source.Id;
	        Name = source.Name;
	        State = source.State;
	        TechnicianId = source.TechnicianId;
	        Version = source.Version;
	        YearBuilt = source.YearBuilt;
	        Zipcode = source.Zipcode;

	        CubicUnit = unitSet.CubicUnit;
	        LinearUnit = unitSet.LinearUnit;
	        SquareInputUnit = unitSet.SquareInputUnit;
	    }

	    /// <summary>
	    /// Copies the measurements unchanged and adopts the given units, so the caller must pass
	    /// units that already describe the source's values; Clone depends on this to avoid
	    /// converting twice.
	    /// </summary>
	    private UnitConvertedSavedAddress(SavedAddress source, UnitInfo linearUnit, UnitInfo squareInputUnit, UnitInfo cubicUnit) : base()
	    {
	        if (source == null) return;

	        ElevationFt = source.ElevationFt;

	        EnvelopeSurfaceAreaSqFt = source.EnvelopeSurfaceAreaSqFt;

	        FloorAreaSqFt = source.FloorAreaSqFt;

	        VolumeCuFt = source.VolumeCuFt;

	        Address = source.Address;
	        Address2 = source.Address2;
	        SuiteNumber = source.SuiteNumber;
	        City = source.City;
	        Country = source.Country;
	        Deleted = source.Deleted;
	        Id = source.Id;
	        Name = source.Name;
	        State = source.State;
	        TechnicianId = source.TechnicianId;
	        Version = source.Version;
	        YearBuilt = source.YearBuilt;
	        Zipcode = source.Zipcode;

	        CubicUnit = cubicUnit;
	        LinearUnit = linearUnit;
	        SquareInputUnit = squareInputUnit;
	    }

	    /// <summary>
	    /// Converts from the stored units to those in unitSet and rounds each time, so switching
	    /// back and forth drifts: 305 m converts back to about 1000.66 ft and is stored as 1001,
	    /// not the original 1000.
	    /// </summary>
	    public void SetUnits(UnitSet unitSet)
	    {
            if (unitSet.LinearUnit.UnitEnum != LinearUnit.UnitEnum && ElevationFt != null)
	        {
	            ElevationFt = (int)Math.Round(Conversion.UnitConvert(ElevationFt, LinearUnit.UnitEnum, unitSet.LinearUnit.UnitEnum),
	                0);

	            RaisePropertyChanged(ElevationFtPropertyName);
	        }

	        // Both area events fire whenever the square unit changes, even for a null value, while
	        // elevation and volume notify only when a value is present.
	        if (unitSet.SquareInputUnit.UnitEnum != SquareInputUnit.UnitEnum)
	        {
	            if (FloorAreaSqFt != null)
                FloorAreaSqFt = (int)Math.Round(Conversion.UnitConvert(FloorAreaSqFt, SquareInputUnit.UnitEnum,
                    unitSet.SquareInputUnit.UnitEnum), 0);

	            RaisePropertyChanged(FloorAreaSqFtPropertyName);

	            if (EnvelopeSurfaceAreaSqFt != null)
	            EnvelopeSurfaceAreaSqFt =
	                Math.Round(
	                    Conversion.UnitConvert(EnvelopeSurfaceAreaSqFt, SquareInputUnit.UnitEnum,
	                        unitSet.SquareInputUnit.UnitEnum), 0);

	            RaisePropertyChanged(EnvelopeSurfaceAreaSqFtPropertyName);
	        }


	        if (unitSet.CubicUnit.UnitEnum != CubicUnit.UnitEnum && VolumeCuFt != null)
	        {
                VolumeCuFt = (int)Math.Round(Conversion.UnitConvert(VolumeCuFt, CubicUnit.UnitEnum,
                    unitSet.CubicUnit.UnitEnum), 0);

	            RaisePropertyChanged("VolumeCuFt");
	        }

	        // Must follow the conversions, which read the old units through these properties; each
	        // setter notifies only when the new UnitInfo differs under ==.
	        SquareInputUnit = unitSet.SquareInputUnit;
	        LinearUnit = unitSet.LinearUnit;
	        CubicUnit = unitSet.CubicUnit;
	    }

	    public UnitConvertedSavedAddress Clone()
	    {
	        // The private constructor takes the base copy as is and shares this instance's
	        // UnitInfo objects with the clone.
	        var newObj = new UnitConvertedSavedAddress(base.Clone(), LinearUnit, SquareInputUnit, CubicUnit);
	        return newObj;
	    }
		

        public const string ElevationFtPropertyName = "ElevationFt";
        public const string FloorAreaSqFtPropertyName = "FloorAreaSqFt";
        public const string EnvelopeSurfaceAreaSqFtPropertyName = "EnvelopeSurfaceAreaSqFt";
        public const string CubicUnitPropertyName = "CubicUnit";
        UnitInfo _cubicUnit = null;
        public UnitInfo CubicUnit
        {
            get
            {
                return _cubicUnit;
            }

            set
            {
                if (_cubicUnit == value)
                {
                    return;
                }
                _cubicUnit = value;
                RaisePropertyChanged(CubicUnitPropertyName);
            }
        }

        public const string LinearUnitPropertyName = "LinearUnit";
        UnitInfo _linearUnit = null;
        public UnitInfo LinearUnit
        {
            get
            {
                return _linearUnit;
            }

            set
            {
                if (_linearUnit == value)
                {
                    return;
                }
                _linearUnit = value;
                RaisePropertyChanged(LinearUnitPropertyName);
            }
        }

        public const string SquareInputUnitPropertyName = "SquareInputUnit";
        UnitInfo _squareInputUnit = null;
        public UnitInfo SquareInputUnit
        {
            get
            {
                return _squareInputUnit;
            }

            set
            {
                if (_squareInputUnit == value)
                {
                    return;
                }
                _squareInputUnit = value;
                RaisePropertyChanged(SquareInputUnitPropertyName);
            }
        }

        /// <summary>
        /// A single shared instance for every caller, so calling SetUnits on it changes what all of
        /// them see.
        /// </summary>
        public static UnitConvertedSavedAddress None =
            new UnitConvertedSavedAddress(DisplayableSavedAddress.None, UnitsManager.RCloudNativeUnits);

        /// <summary>
        /// Hides the base event; since the class lists INotifyPropertyChanged again, interface
        /// listeners bind here, while subscribers holding the base type attach to the hidden event
        /// and miss these notifications.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

	    protected virtual void RaisePropertyChanged(string name)
	    {
	        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
	    }

	    /// <summary>
	    /// Nothing is converted back to feet, so the returned copy carries whatever values the base
	    /// part holds, in the current units.
	    /// </summary>
	    public DisplayableSavedAddress ToDisplayableSavedAddress()
	    {
	        return base.Clone();
	    }
	}	
}
