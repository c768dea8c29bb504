/*
 * Builds a working copy of a FlowEPFan whose ranges carry their flow coefficients in a chosen flow
 * unit. Each range is linked to the matching range of the fan's device, found in the latest
 * combined device list. The public constructor converts the stored ranges out of cubic feet per
 * minute. SetUnits converts them from the current unit into another, and ToFlowEPFan turns them
 * back into a plain FlowEPFan in cubic feet per minute. Clone copies the fan and every range,
 * keeping or clearing the record identity, and changes to FlowUnit and the ranges are reported
 * through PropertyChanged.
 */
namespace rCloud.Model {
    using System;
    using System.ComponentModel;
    using System.Linq;
    using CommonCalcApp;
    using DM32SDKBase;
    using Range = DM32SDKBase.Range;
    using rCloudServiceClient.DataModel;

    public class UnitConvertedFlowEPFan : FlowEPFan, INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        public const string FlowUnitPropertyName = "FlowUnit";

        /// <summary>
        /// Stays null until a constructor sets it. SetUnits reads FlowUnit.UnitEnum, so it needs an
        /// instance whose constructor got past the null-source check.
        /// </summary>
        private UnitInfo _flowUnit = null;
        public UnitInfo FlowUnit {
            get {
                return _flowUnit;
            }
            set {
                if (_flowUnit == value) {
                    return;
                }

                _flowUnit = value;
                RaisePropertyChanged(FlowUnitPropertyName);
            }
        }

        /// <summary>
        /// Has the same name as the base FlowEPRanges and hides it, so code holding this object as
        /// a FlowEPFan sees the base array, which this class does not fill; ToFlowEPFan builds that
        /// array.
        /// </summary>
        public UnitConvertedFlowEPRange[] FlowEPRanges { get; set; }

        /// <summary>
        /// The source ranges are taken to hold cubic feet per minute, and range i of the result
        /// comes from source range i. A null source leaves every property unset, FlowEPRanges and
        /// FlowUnit included.
        /// </summary>
        public UnitConvertedFlowEPFan(FlowEPFan source, UnitInfo flowUnit) {
            if (source == null) {
                return;
            }

            // Sized to match the source so positions line up one to one. In the device lookup
            // below, LastOrDefault takes the last device with a matching ID when several share it.
            this.FlowEPRanges = new UnitConvertedFlowEPRange[source.FlowEPRanges.Length];

            // find flowep fan device
            var flowEPFanDevice = DM32ManagerBase
                .GetLatestDeviceListCombined()
                .Where(d => d.ID == source.SelsatoFanId)
                .LastOrDefault();

            // Every range needs its device's SDK range, so a fan whose SelsatoFanId is not in the
            // latest device list cannot be built at all.
            if (flowEPFanDevice == null) {
                throw new InvalidOperationException("flowEPFanDevice couldn't be found in devices collection");
            }

            for (var i = 0; i < source.FlowEPRanges.Length; i++) {
                // find the corresponding dm32sdk range
                Range dm32SdkRange = flowEPFanDevice.FindRange(source.FlowEPRanges[i].SelsatoRangeId);

                // Each range converts its own coefficients from cubic feet per minute into
                // flowUnit and keeps dm32SdkRange as its DM32SDKRange.
                this.FlowEPRanges[i] = new UnitConvertedFlowEPRange(source.FlowEPRanges[i], flowUnit, dm32SdkRange);
            }

            // The remaining fan fields are copied unchanged, with no unit conversion.
            this.CertificateNumber = source.CertificateNumber;
            this.FirmwareVersion = source.FirmwareVersion;
            this.Id = source.Id;
            this.IsFactoryDefault = source.IsFactoryDefault;
            this.DataSource = source.DataSource;
            this.Make = source.Make;
            this.Model = source.Model;
            this.ParametersCreatedOn = source.ParametersCreatedOn;
            this.SelsatoCompanyId = source.SelsatoCompanyId;
            this.SelsatoFanId = source.SelsatoFanId;
            this.SelfReferencing = source.SelfReferencing;
            this.SerialNumber = source.SerialNumber;
            this.TechnicianId = source.TechnicianId;
            this.Version = source.Version;
            this.FlowUnit = flowUnit;
        }

        /// <summary>
        /// Called by Clone. Each range is cloned with the same createNewRecord flag, so a
        /// new-record fan also gets ranges with cleared identity; flowEPRanges must not be null.
        /// </summary>
        private UnitConvertedFlowEPFan(FlowEPFan source, UnitConvertedFlowEPRange[] flowEPRanges, UnitInfo flowUnit, bool createNewRecord) {
            if (source == null) {
                return;
            }

            this.FlowEPRanges = new UnitConvertedFlowEPRange[flowEPRanges.Length];
            for (var i = 0; i < flowEPRanges.Length; i++) {
                FlowEPRanges[i] = flowEPRanges[i].Clone(createNewRecord);
            }

            this.CertificateNumber = source.CertificateNumber;
            this.FirmwareVersion = source.FirmwareVersion;
            this.Id = source.Id;
            this.IsFactoryDefault = source.IsFactoryDefault;
            this.DataSource = source.DataSource;
            this.Make = source.Make;
            this.Model = source.Model;
            this.ParametersCreatedOn = source.ParametersCreatedOn;
            this.SelsatoCompanyId = source.SelsatoCompanyId;
            this.SelsatoFanId = source.SelsatoFanId;
            this.SelfReferencing = source.SelfReferencing;
            this.SerialNumber = source.SerialNumber;
            this.TechnicianId = source.TechnicianId;
            this.Version = source.Version;
            this.FlowUnit = flowUnit;
        }

        /// <summary>
        /// Matches on SelsatoRangeId, not on array position; null entries are skipped and null
        /// comes back when no range matches.
        /// </summary>
        public UnitConvertedFlowEPRange ReturnUnitConvertedFlowEPRangeForRangeIndex(int incomingRangeIndex) {
            UnitConvertedFlowEPRange outgoingFlowEPRange = null;
        
            if (this.FlowEPRanges != null) {
                foreach (var uitlizingFlowEPRange in this.FlowEPRanges) {
                    if (uitlizingFlowEPRange != null) {
                        if (uitlizingFlowEPRange.SelsatoRangeId == incomingRangeIndex) {
                            outgoingFlowEPRange = uitlizingFlowEPRange;
			    break;
                        }
                    }
                }
            }
        
            return outgoingFlowEPRange;
        }

        /// <summary>
        /// Only the fan's FlowUnit is compared here; each range then converts from its own
        /// FlowUnit, so a range already in the new unit is left as it is. Every entry of
        /// FlowEPRanges must be non-null.
        /// </summary>
        public void SetUnits(UnitInfo flowUnit) {
            // only change if different
            if (flowUnit.UnitEnum != this.FlowUnit.UnitEnum) {
                // apply to all ranges
                foreach (var flowEPRange in this.FlowEPRanges) {
                    flowEPRange.SetUnits(flowUnit);
                }

                // The array reference itself does not change, so this one event tells listeners to
                // reread the ranges.
                RaisePropertyChanged(nameof(FlowEPRanges));
            }

            // Assigned after the ranges, so the comparison above still sees the old unit.
            this.FlowUnit = flowUnit;
        }

        public UnitConvertedFlowEPFan Clone(bool createNewRecord) {
            // The private constructor copies the fields and clones the ranges; the identity fields
            // are then set below according to createNewRecord.
            var copy = new UnitConvertedFlowEPFan(this, this.FlowEPRanges, this.FlowUnit, createNewRecord) {
                FirmwareVersion = FirmwareVersion,
                FlowUnit = this.FlowUnit,
                IsFactoryDefault = this.IsFactoryDefault,
                DataSource = this.DataSource,
                Make = this.Make,
                Model = this.Model,
                ParametersCreatedOn = this.ParametersCreatedOn,
                SelsatoCompanyId = this.SelsatoCompanyId,
                SelsatoFanId = this.SelsatoFanId,
                SelfReferencing = this.SelfReferencing,
                SerialNumber = this.SerialNumber,
                TechnicianId = this.TechnicianId,
                CertificateNumber = this.CertificateNumber
            };

            if (!createNewRecord) {
                copy.Id = this.Id;
                copy.Version = this.Version;
            } else {
                // With Id and Version cleared the copy carries no record identity, and its ranges
                // were cleared the same way.
                copy.Id = null;
                copy.Version = null;
            }

            return copy;
        }

        public FlowEPFan ToFlowEPFan() {
            // Works on a copy that keeps Id and Version, so the result refers to the same record
            // while this fan's values stay untouched.
            var copy = this.Clone(false);

            var outgoingFan = new FlowEPFan() {
                FirmwareVersion = copy.FirmwareVersion,
                FlowEPRanges = new rCloudServiceClient.DataModel.FlowEPRange[copy.FlowEPRanges.Length],
                Id = copy.Id,
                IsFactoryDefault = copy.IsFactoryDefault,
                DataSource = copy.DataSource,
                Make = copy.Make,
                Model = copy.Model,
                ParametersCreatedOn = copy.ParametersCreatedOn,
                SelsatoCompanyId = copy.SelsatoCompanyId,
                SelsatoFanId = copy.SelsatoFanId,
                SelfReferencing = copy.SelfReferencing,
                SerialNumber = copy.SerialNumber,
                TechnicianId = copy.TechnicianId,
                Version = copy.Version,
                CertificateNumber = copy.CertificateNumber
            };

            for (int i = 0; i < copy.FlowEPRanges.Length; i++) {
                // Each range converts a clone of itself back to cubic feet per minute, so the
                // values held here stay in FlowUnit.
                var flowEPRange = copy.FlowEPRanges[i].ToFlowEPRange();

                outgoingFan.FlowEPRanges[i] = flowEPRange;
            }

            return outgoingFan;
        }

        protected virtual void RaisePropertyChanged(string name) {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
