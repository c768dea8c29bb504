/*
 * Holds one fan range with seven of its flow coefficients (K, K3, A, B, C, D, F) in a chosen flow
 * unit, while the plain FlowEPRange it derives from holds them in cubic feet per minute. The
 * converting constructor moves them out of cubic feet per minute, SetUnits moves them between
 * units, and ToFlowEPRange returns a plain FlowEPRange converted back. Besides the base fields it
 * carries the matching device range and an edit flag, which Clone keeps and ToFlowEPRange leaves
 * out.
 */
namespace rCloud.Model {
    using System;
    using System.ComponentModel;
    using CommonCalcApp;
    using DM32SDKBase;
    using Range = DM32SDKBase.Range;

    public class UnitConvertedFlowEPRange : rCloudServiceClient.DataModel.FlowEPRange, INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        public const string FlowUnitPropertyName = "FlowUnit";
        /// <summary>
        /// Defaults to cubic feet per minute, so a range made with the parameterless constructor is
        /// taken to hold values in that unit until FlowUnit is set.
        /// </summary>
        private UnitInfo _flowUnit = new UnitInfo(Units.CUBIC_FEET_PER_MINUTE, FlowUnitPropertyName);
        public UnitInfo FlowUnit {
            get { return _flowUnit; }
            set {
                if (_flowUnit == value) {
                    return;
                }

                _flowUnit = value;
                RaisePropertyChanged(FlowUnitPropertyName);
            }
        }

        public const string DM32SDKRangePropertyName = "DM32SDKRange";
        /// <summary>
        /// The matching range on the device, as found by the fan; Clone passes it on to the copy.
        /// </summary>
        private Range _dM32SDKRange;
        public Range DM32SDKRange {
            get { return _dM32SDKRange; }
            set {
                if (_dM32SDKRange == value) {
                    return;
                }

                _dM32SDKRange = value;
                RaisePropertyChanged(DM32SDKRangePropertyName);
            }
        }

        public const string IsEditedPropertyName = "IsEdited";
        /// <summary>
        /// Clone(false) keeps this flag, Clone(true) clears it, and ToFlowEPRange does not carry
        /// it.
        /// </summary>
        private bool _isEdited;
        public bool IsEdited {
            get { return _isEdited; }
            set {
                if (_isEdited == value) {
                    return;
                }

                _isEdited = value;
                RaisePropertyChanged(IsEditedPropertyName);
            }
        }

        /// <summary>
        /// Used by Clone; FlowUnit keeps its cubic feet per minute default until the initializer
        /// sets it.
        /// </summary>
        public UnitConvertedFlowEPRange() {
        }

        /// <summary>
        /// flowUnit must not be null once source is non-null, since its UnitEnum is read. A null
        /// source returns an object with default values and the cubic feet per minute unit.
        /// </summary>
        public UnitConvertedFlowEPRange(rCloudServiceClient.DataModel.FlowEPRange source, UnitInfo flowUnit, Range dm32SdkRange) {
            if (source == null) {
                return;
            }

            // All seven flow coefficients are converted here whatever IsPolynomial is, and
            // SetUnits converts them the same way.
            if (flowUnit.UnitEnum != Units.CUBIC_FEET_PER_MINUTE) {
                var destUnit = flowUnit.UnitEnum;
                this.K = Conversion.UnitConvert(source.K, Units.CUBIC_FEET_PER_MINUTE, destUnit);
                this.K3 = Conversion.UnitConvert(source.K3, Units.CUBIC_FEET_PER_MINUTE, destUnit);
                this.A = Conversion.UnitConvert(source.A, Units.CUBIC_FEET_PER_MINUTE, destUnit);
                this.B = Conversion.UnitConvert(source.B, Units.CUBIC_FEET_PER_MINUTE, destUnit);
                this.C = Conversion.UnitConvert(source.C, Units.CUBIC_FEET_PER_MINUTE, destUnit);
                this.D = Conversion.UnitConvert(source.D, Units.CUBIC_FEET_PER_MINUTE, destUnit);
                this.F = Conversion.UnitConvert(source.F, Units.CUBIC_FEET_PER_MINUTE, destUnit);
            } else {
                this.K = source.K;
                this.K3 = source.K3;
                this.A = source.A;
                this.B = source.B;
                this.C = source.C;
                this.D = source.D;
                this.F = source.F;
            }

            // The remaining coefficients are copied without conversion, as are the identity
            // fields.
            this.Id = source.Id;
            this.FlowEPFanId = source.FlowEPFanId;
            this.N = source.N;
            this.K1 = source.K1;
            this.K2 = source.K2;
            this.K4 = source.K4;
            this.MF = source.MF;
            this.G = source.G;
            this.IsPolynomial = source.IsPolynomial;
            this.Range = source.Range;
            this.SelsatoRangeId = source.SelsatoRangeId;
            this.Version = source.Version;
            this.TechnicianId = source.TechnicianId;
            this.FlowUnit = flowUnit;
            this.DM32SDKRange = dm32SdkRange;
        }

        /// <summary>
        /// Converts from the current FlowUnit to flowUnit. FlowUnit is assigned only after all
        /// seven values, because assigning it first would make every conversion run from the new
        /// unit to itself.
        /// </summary>
        public void SetUnits(UnitInfo flowUnit) {
            // only change if different
            if (flowUnit.UnitEnum != this.FlowUnit.UnitEnum) {
                var destUnit = flowUnit.UnitEnum;
                this.K = Conversion.UnitConvert(this.K, this.FlowUnit.UnitEnum, destUnit);
                this.K3 = Conversion.UnitConvert(this.K3, this.FlowUnit.UnitEnum, destUnit);
                RaisePropertyChanged(nameof(this.K));
                RaisePropertyChanged(nameof(this.K3));

                this.A = Conversion.UnitConvert(this.A, this.FlowUnit.UnitEnum, destUnit);
                this.B = Conversion.UnitConvert(this.B, this.FlowUnit.UnitEnum, destUnit);
                this.C = Conversion.UnitConvert(this.C, this.FlowUnit.UnitEnum, destUnit);
                this.D = Conversion.UnitConvert(this.D, this.FlowUnit.UnitEnum, destUnit);
                this.F = Conversion.UnitConvert(this.F, this.FlowUnit.UnitEnum, destUnit);
                RaisePropertyChanged(nameof(this.A));
                RaisePropertyChanged(nameof(this.B));
                RaisePropertyChanged(nameof(this.C));
                RaisePropertyChanged(nameof(this.D));
                RaisePropertyChanged(nameof(this.F));
            }

            // Assigned even when the unit enums match, so a different UnitInfo for the same unit
            // replaces the old one without touching the values.
            this.FlowUnit = flowUnit;
        }

        /// <summary>
        /// Values are copied in their current unit with no conversion; createNewRecord decides
        /// whether the identity fields and edit flag carry over.
        /// </summary>
        public UnitConvertedFlowEPRange Clone(bool createNewRecord) {
            var copy = new UnitConvertedFlowEPRange() {
                A = this.A,
                B = this.B,
                C = this.C,
                D = this.D,
                F = this.F,
                FlowUnit = this.FlowUnit,
                G = this.G,
                IsPolynomial = this.IsPolynomial,
                K = this.K,
                K1 = this.K1,
                K2 = this.K2,
                K3 = this.K3,
                K4 = this.K4,
                MF = this.MF,
                N = this.N,
                Range = this.Range,
                SelsatoRangeId = this.SelsatoRangeId,
                DM32SDKRange = this.DM32SDKRange,
                TechnicianId = this.TechnicianId
            };

            if (!createNewRecord) {
                copy.Id = this.Id;
                copy.FlowEPFanId = this.FlowEPFanId;
                copy.Version = this.Version;
                copy.IsEdited = this.IsEdited;
            } else {
                // FlowEPFanId is cleared as well, so the copy is not tied to the fan record.
                copy.Id = null;
                copy.FlowEPFanId = null;
                copy.Version = null;
                copy.IsEdited = false;
            }

            return copy;
        }

        public rCloudServiceClient.DataModel.FlowEPRange ToFlowEPRange() {
            // convert back to cubic feet per minute first
            var copy = this.Clone(false);
            // Converting a clone leaves this range's values and FlowUnit as they were; if FlowUnit
            // is already cubic feet per minute, SetUnits changes no value.
            copy.SetUnits(new UnitInfo(Units.CUBIC_FEET_PER_MINUTE, FlowUnitPropertyName));

            // DM32SDKRange, FlowUnit and IsEdited are not copied into the plain range.
            return new rCloudServiceClient.DataModel.FlowEPRange() {
                A = copy.A,
                B = copy.B,
                C = copy.C,
                D = copy.D,
                F = copy.F,
                FlowEPFanId = copy.FlowEPFanId,
                G = copy.G,
                IsPolynomial = copy.IsPolynomial,
                Id = copy.Id,
                K = copy.K,
                K1 = copy.K1,
                K2 = copy.K2,
                K3 = copy.K3,
                K4 = copy.K4,
                MF = copy.MF,
                N = copy.N,
                Range = copy.Range,
                SelsatoRangeId = copy.SelsatoRangeId,
                Version = copy.Version,
                TechnicianId = copy.TechnicianId
            };
        }

        internal virtual void RaisePropertyChanged(string name) {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
