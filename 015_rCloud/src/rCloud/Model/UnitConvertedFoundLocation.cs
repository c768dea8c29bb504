/*
 * Wraps a FoundLocation so that elevation, volume, wind speed, temperature and two areas are shown
 * in the units of a UnitSet rather than feet, cubic feet, miles per hour, Fahrenheit and square
 * feet. The constructor converts from those fixed units and stores the set's five units. SetUnits
 * later converts each value from its stored unit to the new one and then stores the new units.
 * Every converted value is rounded to a whole number, so each switch can lose precision and
 * switching back need not restore the first value. Unit changes and converted values are reported
 * through PropertyChanged.
 */
namespace rCloud.Model {
    using System;
    using System.ComponentModel;
    using CommonCalcApp;
    using PeldaRel;

    public class UnitConvertedFoundLocation : FoundLocation, INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        public const string CubicUnitPropertyName = "CubicUnit";
        /// <summary>
        /// The five unit fields start null and are set only by the constructor and SetUnits.
        /// SetUnits reads them, so it needs an object built from a non-null source.
        /// </summary>
        private UnitInfo _cubicUnit;
        public UnitInfo CubicUnit {
            get {
                return _cubicUnit;
            }
            set {
                if (_cubicUnit == value) {
                    return;
                }

                _cubicUnit = value;
                RaisePropertyChanged(CubicUnitPropertyName);
            }
        }

        public const string LinearUnitPropertyName = "LinearUnit";
        private UnitInfo _linearUnit;
        public UnitInfo LinearUnit {
            get {
                return _linearUnit;
            }
            set {
                if (_linearUnit == value) {
                    return;
                }

                _linearUnit = value;
                RaisePropertyChanged(LinearUnitPropertyName);
            }
        }

        public const string SquareInputUnitPropertyName = "SquareInputUnit";
        private UnitInfo _squareInputUnit;
        public UnitInfo SquareInputUnit {
            get {
                return _squareInputUnit;
            }
            set {
                if (_squareInputUnit == value) {
                    return;
                }

                _squareInputUnit = value;
                RaisePropertyChanged(SquareInputUnitPropertyName);
            }
        }

        public const string VelocityUnitPropertyName = "VelocityUnit";
        private UnitInfo _velocityUnit;
        public UnitInfo VelocityUnit {
            get {
                return _velocityUnit;
            }
            set {
                if (_velocityUnit == value) {
                    return;
                }

                _velocityUnit = value;
                RaisePropertyChanged(VelocityUnitPropertyName);
            }
        }

        public const string TemperatureUnitPropertyName = "TemperatureUnit";
        private UnitInfo _temperatureUnit;
        public UnitInfo TemperatureUnit {
            get {
                return _temperatureUnit;
            }
            set {
                if (_temperatureUnit == value) {
                    return;
                }

                _temperatureUnit = value;
                RaisePropertyChanged(TemperatureUnitPropertyName);
            }
        }

        /// <summary>
        /// The values are converted to the units of <paramref name="unitSet"/>, which become the
        /// unit properties that SetUnits converts from later.
        /// </summary>
        public UnitConvertedFoundLocation(FoundLocation source, UnitSet unitSet) {
            // A null source leaves all values at their defaults and all five units null.
            if (source == null) {
                return;
            }

            // unitSet and each of its five units must be non-null. A value that is already in the
            // target unit is copied as is, so it is not rounded.
            if (unitSet.LinearUnit.UnitEnum != Units.FEET) {
                // Math.Round with no mode rounds halves to even, so 2.5 becomes 2 and 3.5 becomes
                // 4, before the cast to int.
                this.Elevation = (int)Math.Round(Conversion.UnitConvert(source.Elevation, Units.FEET, unitSet.LinearUnit.UnitEnum), 0);
            } else {
                this.Elevation = source.Elevation;
            }

            if (unitSet.CubicUnit.UnitEnum != Units.CUBIC_FEET) {
                this.Volume = (int)Math.Round(Conversion.UnitConvert(source.Volume, Units.CUBIC_FEET, unitSet.CubicUnit.UnitEnum), 0);
            } else {
                this.Volume = source.Volume;
            }

            if (unitSet.VelocityUnit.UnitEnum != Units.MILES_PER_HOUR) {
                this.WindSpeed = (int)Math.Round(Conversion.UnitConvert(source.WindSpeed, Units.MILES_PER_HOUR, unitSet.VelocityUnit.UnitEnum), 0);
            } else {
                this.WindSpeed = source.WindSpeed;
            }

            if (unitSet.TemperatureUnit.UnitEnum != Units.FAHRENHEIT) {
                // Temperature is rounded but, unlike the others, not cast to int.
                this.Temperature = Math.Round(Conversion.UnitConvert(source.Temperature, Units.FAHRENHEIT, unitSet.TemperatureUnit.UnitEnum), 0);
            } else {
                this.Temperature = source.Temperature;
            }

            // Both areas share the square unit and are converted together.
            if (unitSet.SquareInputUnit.UnitEnum != Units.SQUARE_FEET) {
                this.SquareFootage = (int)Math.Round(Conversion.UnitConvert(source.SquareFootage, Units.SQUARE_FEET, unitSet.SquareInputUnit.UnitEnum), 0);
                this.EnvelopeSquareArea = (int)Math.Round(Conversion.UnitConvert(source.EnvelopeSquareArea, Units.SQUARE_FEET, unitSet.SquareInputUnit.UnitEnum), 0);
            } else {
                this.SquareFootage = source.SquareFootage;
                this.EnvelopeSquareArea = source.EnvelopeSquareArea;
            }

            // These fields are copied without conversion; AtmosphericPressure is converted neither
            // here nor in SetUnits.
            this.FromGPS = source.FromGPS;
            this.HasBingMapsVerifiedAddress = source.HasBingMapsVerifiedAddress;
            this.HasWeatherResults = source.HasWeatherResults;
            this.HasZillowResults = source.HasZillowResults;
            this.ImageUri = source.ImageUri;
            this.Location = source.Location;
            this.AtmosphericPressure = source.AtmosphericPressure;
            this.YearBuilt = source.YearBuilt;
            // The units are stored after the values and record the unit each value is now in,
            // which SetUnits converts from.
            this.SquareInputUnit = unitSet.SquareInputUnit;
            this.LinearUnit = unitSet.LinearUnit;
            this.CubicUnit = unitSet.CubicUnit;
            this.VelocityUnit = unitSet.VelocityUnit;
            this.TemperatureUnit = unitSet.TemperatureUnit;
        }

        /// <summary>
        /// Each of the five dimensions is checked on its own, so only values whose unit changes are
        /// converted and rounded again. The stored units must be non-null.
        /// </summary>
        public void SetUnits(UnitSet unitSet) {
            // only change if different
            if (unitSet.LinearUnit.UnitEnum != LinearUnit.UnitEnum) {
                // Converts from the stored LinearUnit, which still holds the old unit because the
                // units are replaced only at the end.
                this.Elevation = (int)Math.Round(Conversion.UnitConvert(this.Elevation, this.LinearUnit.UnitEnum, unitSet.LinearUnit.UnitEnum), 0);
                RaisePropertyChanged(nameof(this.Elevation));
            }

            // only change if different
            if (unitSet.CubicUnit.UnitEnum != this.CubicUnit.UnitEnum) {
                this.Volume = (int)Math.Round(Conversion.UnitConvert(this.Volume, this.CubicUnit.UnitEnum, unitSet.CubicUnit.UnitEnum), 0);
                RaisePropertyChanged(nameof(this.Volume));
            }

            // only change if different
            if (unitSet.VelocityUnit.UnitEnum != this.VelocityUnit.UnitEnum) {
                this.WindSpeed = (int)Math.Round(Conversion.UnitConvert(this.WindSpeed, this.VelocityUnit.UnitEnum, unitSet.VelocityUnit.UnitEnum), 0);
                RaisePropertyChanged(nameof(this.WindSpeed));
            }

            // only change if different
            if (unitSet.TemperatureUnit.UnitEnum != this.TemperatureUnit.UnitEnum) {
                // Temperature alone keeps no int cast, as in the constructor.
                this.Temperature = Math.Round(Conversion.UnitConvert(this.Temperature, this.TemperatureUnit.UnitEnum, unitSet.TemperatureUnit.UnitEnum), 0);
                RaisePropertyChanged(nameof(this.Temperature));
            }

            // only change if different
            if (unitSet.SquareInputUnit.UnitEnum != this.SquareInputUnit.UnitEnum) {
                // Each area is reported right after it is converted.
                this.SquareFootage = (int)Math.Round(Conversion.UnitConvert(this.SquareFootage, this.SquareInputUnit.UnitEnum, unitSet.SquareInputUnit.UnitEnum), 0);
                RaisePropertyChanged(nameof(this.SquareFootage));
                this.EnvelopeSquareArea = (int)Math.Round(Conversion.UnitConvert(this.EnvelopeSquareArea, this.SquareInputUnit.UnitEnum, unitSet.SquareInputUnit.UnitEnum), 0);
                RaisePropertyChanged(nameof(this.EnvelopeSquareArea));
            }

            // Assigned last and unconditionally; each setter raises PropertyChanged only when the
            // new UnitInfo differs by ==.
            this.SquareInputUnit = unitSet.SquareInputUnit;
            this.LinearUnit = unitSet.LinearUnit;
            this.CubicUnit = unitSet.CubicUnit;
            this.VelocityUnit = unitSet.VelocityUnit;
            this.TemperatureUnit = unitSet.TemperatureUnit;
        }

        protected virtual void RaisePropertyChanged(string name) {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
