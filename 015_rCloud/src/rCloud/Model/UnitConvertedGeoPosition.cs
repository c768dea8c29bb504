namespace rCloud.Model {
    using System;
    using System.ComponentModel;
    using CommonCalcApp;
    using Newtonsoft.Json;
    using ZennoLia;

    /// <summary>
    /// GPS fix shown in user units. Xamarin.Essentials reports distances in meters and speed in
    /// meters per second.
    /// </summary>
    public class UnitConvertedGeoPosition : GeoPositionBase, INotifyPropertyChanged {

        public event PropertyChangedEventHandler PropertyChanged;

        public const string LinearUnitPropertyName = "LinearUnit";
        private UnitInfo _linearUnit;
        [JsonProperty]
        public UnitInfo LinearUnit {
            get {
                return _linearUnit;
            }
            private set {
                if (_linearUnit == value) {
                    return;
                }

                _linearUnit = value;
                RaisePropertyChanged(LinearUnitPropertyName);
            }
        }

        public const string VelocityUnitPropertyName = "VelocityUnit";
        private UnitInfo _velocityUnit;
        [JsonProperty]
        public UnitInfo VelocityUnit {
            get {
                return _velocityUnit;
            }
            private set {
                if (_velocityUnit == value) {
                    return;
                }

                _velocityUnit = value;
                RaisePropertyChanged(VelocityUnitPropertyName);
            }
        }

        /// <summary>Restores a saved record: the JSON serializer sets its values and units.</summary>
        [JsonConstructor]
        private UnitConvertedGeoPosition() { }

        /// <summary>
        /// Build UnitConvertedGeoPosition record in linearUnit and velocityUnit
        /// </summary>
        /// <remarks>
        /// If any parameters (location, linear or velocity unit) are null, this object will not initialize properly
        /// </remarks>
        /// <param name="location">Location to build from</param>
        /// <param name="linearUnit">Desired linear unit</param>
        /// <param name="velocityUnit">Desired velocity unit</param>
        public UnitConvertedGeoPosition(Xamarin.Essentials.Location location, UnitInfo linearUnit, UnitInfo velocityUnit) {
            // Any null leaves every field at its default and both units null; SetUnits then only
            // stores the units and converts nothing.
            if (location == null || linearUnit == null || velocityUnit == null) {
                return;
            }

            this.LinearUnit = linearUnit;
            this.VelocityUnit = velocityUnit;
            // A missing reading becomes 0 and cannot later be told apart from a real zero. Each
            // value is rounded to a whole unit, so 4.6 m of accuracy shows as 15 ft (15.09).
            this.Accuracy = Math.Round(Conversion.UnitConvert(location.Accuracy ?? 0, Units.METERS, linearUnit.UnitEnum), 0);
            this.Altitude = Math.Round(Conversion.UnitConvert(location.Altitude ?? 0, Units.METERS, linearUnit.UnitEnum), 0);
            this.AltitudeAccuracy = Math.Round(Conversion.UnitConvert(location.VerticalAccuracy ?? 0, Units.METERS, linearUnit.UnitEnum), 0);
            this.Speed = Math.Round(Conversion.UnitConvert(location.Speed ?? 0, Units.METERS_PER_SECOND, velocityUnit.UnitEnum), 0);

            // Heading keeps its default when there is no course; as an angle it never needs unit
            // conversion.
            if (location.Course.HasValue) {
                this.Heading = location.Course.Value;
            }

            this.Latitude = location.Latitude;
            this.Longitude = location.Longitude;
            this.Timestamp = location.Timestamp;
        }

        /// <summary>
        /// Set linear and velocity unit for this record
        /// </summary>
        /// <remarks>
        /// If any parameters (linear or velocity unit) are null, this object will not update
        /// </remarks>
        /// <param name="linearUnit">Desired linear unit</param>
        /// <param name="velocityUnit">Desired velocity unit</param>
        public void SetUnits(UnitInfo linearUnit, UnitInfo velocityUnit) {
            if (linearUnit == null || velocityUnit == null) {
                return;
            }

            // only change if different
            if (this.LinearUnit != null && this.LinearUnit.UnitEnum != linearUnit.UnitEnum) {
                this.Accuracy = Math.Round(Conversion.UnitConvert(this.Accuracy, this.LinearUnit.UnitEnum, linearUnit.UnitEnum), 0);
                this.Altitude = Math.Round(Conversion.UnitConvert(this.Altitude, this.LinearUnit.UnitEnum, linearUnit.UnitEnum), 0);
                this.AltitudeAccuracy = Math.Round(Conversion.UnitConvert(this.AltitudeAccuracy, this.LinearUnit.UnitEnum, linearUnit.UnitEnum), 0);
            }

            // only change if different
            if (this.VelocityUnit != null && this.VelocityUnit?.UnitEnum != velocityUnit.UnitEnum) {
                this.Speed = Math.Round(Conversion.UnitConvert(this.Speed, this.VelocityUnit.UnitEnum, velocityUnit.UnitEnum), 0);
            }

            this.LinearUnit = linearUnit;
            this.VelocityUnit = velocityUnit;
        }

        protected virtual void RaisePropertyChanged(string name) {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
