/*
 * Wraps a test location so its elevation, floor area, envelope area and volume can be shown in a
 * chosen unit set. The original feet-based values stay untouched in the base properties. The
 * constructor copies every source field and fills four separate converted properties. SetUnits
 * recomputes those from the untouched originals whenever a unit category changes, then stores the
 * new units. Because conversion always starts from the originals, repeated unit switches do not
 * pile up rounding error, and each converted or unit property notifies only when its value
 * changes.
 */
using System;
using System.ComponentModel;
using rCloudServiceClient.DataModel;
using CommonCalcApp;
using System.Xml.Serialization;
using rCloud.DataManagement;

namespace rCloud.Model
{
    public class UnitConvertedTestLocation : TestLocation, INotifyPropertyChanged
    {
        public UnitConvertedTestLocation(TestLocation source, UnitSet unitSet) : base()
        {
            // A null source leaves floor area and volume at 0.0, elevation and envelope area null,
            // and all three unit properties null, so SetUnits on such an object would dereference
            // a null unit.
            if (source == null) return;

            // Compared against the native foot rather than a previous unit, because the source
            // values are always in feet; when the unit is already feet the value is copied with no
            // rounding at all.
            if (unitSet.LinearUnit.UnitEnum != Units.ft)
            {
                // The converted elevation is held as a whole number, so it is rounded to the
                // nearest integer before the cast.
                UnitConvertedElevation = source.Elevation == null
                    ? null
                    : (int?) Math.Round(
                        Conversion.UnitConvert(source.Elevation, Units.ft, unitSet.LinearUnit.UnitEnum));
            }
            else
            {
                UnitConvertedElevation = source.Elevation;
            }

            if (unitSet.SquareInputUnit.UnitEnum != Units.sqft)
            {
                // Areas and volume are rounded to the number of decimals the target unit reports,
                // unlike elevation, which becomes a whole number; a missing envelope area stays
                // null.
                UnitConvertedEnvelopeArea = source.EnvelopeArea == null
                    ? null
                    : (double?) Math.Round(
                        Conversion.UnitConvert(source.EnvelopeArea, Units.sqft, unitSet.SquareInputUnit.UnitEnum),
                        unitSet.SquareInputUnit.GetNumberOfRoundingDecimals(false));

                // Floor area has no null branch and always receives a rounded, converted value.
                UnitConvertedFloorArea =
                    Math.Round(
                        Conversion.UnitConvert(source.SquareFootage, Units.sqft, unitSet.SquareInputUnit.UnitEnum),
                        unitSet.SquareInputUnit.GetNumberOfRoundingDecimals(false));
            }
            else
            {
                UnitConvertedFloorArea = source.SquareFootage;
                UnitConvertedEnvelopeArea = source.EnvelopeArea;
            }

            if (unitSet.CubicUnit.UnitEnum != Units.cft)
            {
                UnitConvertedVolume =
                    Math.Round(Conversion.UnitConvert(source.Volume, Units.cft, unitSet.CubicUnit.UnitEnum),
                        unitSet.CubicUnit.GetNumberOfRoundingDecimals(false));
            }
            else
            {
                UnitConvertedVolume = source.Volume;
            }

            // The raw values are copied too, and SetUnits converts from them rather than from the
            // converted properties.
            Elevation = source.Elevation;
            SquareFootage = source.SquareFootage;
            Volume = source.Volume;
            EnvelopeArea = source.EnvelopeArea;
            Address1 = source.Address1;
            Address2 = source.Address2;
            SuiteNumber = source.SuiteNumber;
            BuildingTypeId = source.BuildingTypeId;
            City = source.City;
            CompanyId = source.CompanyId;
            Country = source.Country;
            Id = source.Id;
            IsNewConstruction = source.IsNewConstruction;
            Lat = source.Lat;
            Long = source.Long;
            MapImageUrl = source.MapImageUrl;
            NumberOfBuildingTests = source.NumberOfBuildingTests;
            NumberOfDuctTests = source.NumberOfDuctTests;
            NumberOfOfflineTests = source.NumberOfOfflineTests;
            NumberOfTestsToDo = source.NumberOfTestsToDo;
            State = source.State;
            VerifiedAddress = source.VerifiedAddress;
            Version = source.Version;
            YearBuilt = source.YearBuilt;
            Zip = source.Zip;

            // Units are stored last; SetUnits compares against them to decide which categories
            // need recomputing.
            SquareInputUnit = unitSet.SquareInputUnit;
            LinearUnit = unitSet.LinearUnit;
            CubicUnit = unitSet.CubicUnit;
        }

        /// <summary>
        /// Recomputes only the categories whose unit differs from the stored one, always starting
        /// from the raw feet-based values. For example, an elevation of 1000 ft shown as 305 m and
        /// then switched back to feet is recomputed from the stored 1000 ft, not from 305 m, so the
        /// earlier rounding is not carried over.
        /// </summary>
        public void SetUnits(UnitSet unitSet)
        {
            if (unitSet.LinearUnit.UnitEnum != LinearUnit.UnitEnum)
            {
                UnitConvertedElevation = Elevation == null
                    ? null
                    : (int?) Math.Round(
                        Conversion.UnitConvert(Elevation, Units.ft, unitSet.LinearUnit.UnitEnum));
            }

            if (unitSet.SquareInputUnit.UnitEnum != SquareInputUnit.UnitEnum)
            {
                // Floor and envelope area share one decimal count, taken from the new square unit.
                var rounding = unitSet.SquareInputUnit.GetNumberOfRoundingDecimals(false);
                UnitConvertedFloorArea =
                    Math.Round(
                        Conversion.UnitConvert(SquareFootage, Units.sqft, unitSet.SquareInputUnit.UnitEnum),
                        rounding);

                UnitConvertedEnvelopeArea = EnvelopeArea == null
                    ? null
                    : (double?) Math.Round(
                        Conversion.UnitConvert(EnvelopeArea, Units.sqft, unitSet.SquareInputUnit.UnitEnum),
                        rounding);
            }


            if (unitSet.CubicUnit.UnitEnum != CubicUnit.UnitEnum)
            {
                UnitConvertedVolume =
                    Math.Round(Conversion.UnitConvert(Volume, Units.cft, unitSet.CubicUnit.UnitEnum),
                        unitSet.CubicUnit.GetNumberOfRoundingDecimals(false));
            }

            // Must follow the conversions, since the comparisons above read the old units through
            // these properties.
            SquareInputUnit = unitSet.SquareInputUnit;
            LinearUnit = unitSet.LinearUnit;
            CubicUnit = unitSet.CubicUnit;
        }

        /// <summary>
        /// Hides the base event; since the class lists INotifyPropertyChanged itself, interface
        /// listeners get this event, while subscribers holding a TestLocation reference attach to
        /// the hidden one and miss these notifications.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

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

        public const string UnitConvertedElevationPropertyName = "UnitConvertedElevation";
        int? _unitConvertedElevation = null;
        /// <summary>
        /// Elevation in the current linear unit, rounded to a whole number; null whenever the raw
        /// elevation is null.
        /// </summary>
        public int? UnitConvertedElevation
        {
            get
            {
                return _unitConvertedElevation;
            }
            set
            {
                if (_unitConvertedElevation == value)
                {
                    return;
                }
                _unitConvertedElevation = value;
                // Notification comes from the setter, so SetUnits needs no explicit
                // RaisePropertyChanged calls for converted values.
                RaisePropertyChanged(UnitConvertedElevationPropertyName);
            }
        }

        public const string UnitConvertedFloorAreaPropertyName = "UnitConvertedFloorArea";
        double _unitConvertedFloorArea = 0.0;
        /// <summary>
        /// Floor area in the current square unit; stays 0.0 when built from a null source.
        /// </summary>
        public double UnitConvertedFloorArea
        {
            get
            {
                return _unitConvertedFloorArea;
            }

            set
            {
                if (_unitConvertedFloorArea == value)
                {
                    return;
                }
                _unitConvertedFloorArea = value;
                RaisePropertyChanged(UnitConvertedFloorAreaPropertyName);
            }
        }

        public const string UnitConvertedVolumePropertyName = "UnitConvertedVolume";
        /// <summary>
        /// Volume in the current cubic unit; stays 0.0 when built from a null source.
        /// </summary>
        double _unitConvertedVolume = 0.0;
        public double UnitConvertedVolume
        {
            get
            {
                return _unitConvertedVolume;
            }

            set
            {
                if (_unitConvertedVolume == value)
                {
                    return;
                }
                _unitConvertedVolume = value;
                RaisePropertyChanged(UnitConvertedVolumePropertyName);
            }
        }
        public const string UnitConvertedEnvelopeAreaPropertyName = "UnitConvertedEnvelopeArea";
        double? _unitConvertedEnvelopeArea = null;
        /// <summary>
        /// Envelope area in the current square unit; null whenever the raw envelope area is null.
        /// </summary>
        public double? UnitConvertedEnvelopeArea
        {
            get
            {
                return _unitConvertedEnvelopeArea;
            }

            set
            {
                if (_unitConvertedEnvelopeArea == value)
                {
                    return;
                }
                _unitConvertedEnvelopeArea = value;
                RaisePropertyChanged(UnitConvertedEnvelopeAreaPropertyName);
            }
        }
    }
    
}
