/*
 * Wraps a door-fan data record for display and data binding. It copies the record's fields, holds
 * an optional unit-converted flow-parameter object, and derives three values from that object's
 * data source: edit permission, a factory-default flag and a source label. Setting FlowEPFan
 * raises its own change notification and then recomputes those derived values through
 * FlowEPFanChanged, whose setters raise their own notifications. CloneAndGetFlowEPFanAsync copies
 * the fan and, when no parameters are held, fetches them and attaches the same instance to both
 * the original and the copy. Static helpers map device and range names to image-file and fan-range
 * strings.
 */
using System;
using System.Threading.Tasks;

using Newtonsoft.Json;

using rCloud;
using rCloud.DataManagement;
using rCloud.Model;

using rCloudMobile.Droid;


using PelneVia.Enums;

using DataModel = rCloudServiceClient.DataModel;

namespace rCloud.Displayable
{
    public class DisplayableDoorFan : DataModel.DoorFan, IDisplayable, System.ComponentModel.INotifyPropertyChanged
    {
        #region properties
        /// <summary>
        /// Property-name constants passed to RaisePropertyChanged, so bound views receive the same
        /// names the setters raise.
        /// </summary>
        public const string FlowEPFanPropertyName = "FlowEPFan";
        UnitConvertedFlowEPFan _flowEPFan;

        public const string IsEditAllowedPropertyName = "IsEditAllowed";
        bool _isEditAllowed;

        public const string HasFactoryDefaultFlowEPPropertyName = "HasFactoryDefaultFlowEP";
        bool _hasFactoryDefaultFlowEP;
        #endregion

        #region constructors
        public DisplayableDoorFan()
        {
        }

        /// <summary>
        /// Copies the seven record fields one by one, so a field added to DoorFan is lost here and
        /// in both clone methods unless a line is added. The flags and label are derived
        /// unconditionally at the end, so with a null flowEPFan the fan starts editable, not
        /// factory-default, and labelled with the factory-default text. Because FlowEPFanChanged is
        /// called on the field rather than through the FlowEPFan setter, no FlowEPFan notification
        /// is raised. No handler can be attached yet, so the derived setters' notifications reach
        /// no one.
        /// </summary>
        public DisplayableDoorFan(DataModel.DoorFan doorFan, UnitConvertedFlowEPFan flowEPFan = null)
        {
            Deleted = doorFan.Deleted;
            Id = doorFan.Id;
            Model = doorFan.Model;
            Name = doorFan.Name;
            SerialNumber = doorFan.SerialNumber;
            TechnicianId = doorFan.TechnicianId;
            Version = doorFan.Version;

            if (flowEPFan != null)
            {
                _flowEPFan = flowEPFan;
            }

            FlowEPFanChanged(_flowEPFan);
        }
        #endregion

        #region public properties
        /// <summary>
        /// Falls back to SerialNumber when Name is null or empty. For example, Name "" with
        /// SerialNumber "A1" gives "A1". JsonIgnore keeps this derived value out of Newtonsoft
        /// serialization.
        /// </summary>
        [JsonIgnore]
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(Name))
                    return Name;
                else
                    return SerialNumber;
            }
        }

        [JsonIgnore]
        public UnitConvertedFlowEPFan FlowEPFan
        {
            get { return _flowEPFan; }
            // An equal value returns early, so there is no notification and no recomputation.
            // Otherwise the FlowEPFan notification fires first and the derived flags and label
            // follow it.
            set
            {
                if (_flowEPFan == value)
                {
                    return;
                }

                _flowEPFan = value;
                RaisePropertyChanged(FlowEPFanPropertyName);

                FlowEPFanChanged(value);
            }
        }

        [JsonIgnore]
        public bool IsEditAllowed
        {
            get { return _isEditAllowed; }
            set
            {
                if (_isEditAllowed == value)
                {
                    return;
                }

                _isEditAllowed = value;
                RaisePropertyChanged(IsEditAllowedPropertyName);
            }
        }

        [JsonIgnore]
        public string FlowParametersSource
        {
            get { return _flowParametersSource; }
            set
            {
                if (_flowParametersSource == value)
                {
                    return;
                }

                _flowParametersSource = value;
                RaisePropertyChanged("FlowParametersSource");
            }
        }
        /// <summary>
        /// The field initializer runs before any constructor body, so the label holds the
        /// factory-default text even before FlowEPFanChanged recomputes it.
        /// </summary>
        string _flowParametersSource =
            App.AppStrings.UserProfile.FactoryDefaultFlowParameters;

        [JsonIgnore]
        public bool HasFactoryDefaultFlowEP
        {
            get { return _hasFactoryDefaultFlowEP; }
            set
            {
                if (_hasFactoryDefaultFlowEP == value)
                {
                    return;
                }

                _hasFactoryDefaultFlowEP = value;
                RaisePropertyChanged(HasFactoryDefaultFlowEPPropertyName);
            }
        }

        #endregion
        #region public methods
        /// <summary>
        /// Hides the base Clone with new, so a call made through a DoorFan-typed reference runs the
        /// base version and returns no flow parameters. The copy goes through the copying
        /// constructor, which re-derives the flags and label from the cloned parameters.
        /// </summary>
        public new DisplayableDoorFan Clone()
        {
            return new DisplayableDoorFan(base.Clone(), FlowEPFan?.Clone(false));
        }

        /// <summary>
        /// The copy is built before the fetch, so its FlowEPFan is null exactly when the original's
        /// is. The fetch is offline-only whenever App.IsOnline is false. A fetched result is
        /// wrapped in the current flow unit and assigned to this instance, which raises
        /// notifications and recomputes its flags, and then the same object is given to the copy.
        /// If the fetch returns null, both fans stay without parameters.
        /// </summary>
        public async Task<DisplayableDoorFan> CloneAndGetFlowEPFanAsync()
        {
            var clonedDoorFan = new DisplayableDoorFan(base.Clone(), FlowEPFan?.Clone(false));

            if (FlowEPFan == null)
            {
                var offlineOnly = !App.IsOnline;
                var flowEPFan = await UserDataManager.GetCurrentFlowEPFanAsync(clonedDoorFan, offlineOnly);

                if (flowEPFan != null)
                {
                    FlowEPFan = new UnitConvertedFlowEPFan(flowEPFan, UnitsManager.CurrentUnitSet.FlowUnit);
                    // The same object reference is shared, not cloned, so changes made through
                    // either fan's FlowEPFan show up in the other.
                    clonedDoorFan.FlowEPFan = FlowEPFan;
                }
            }

            return clonedDoorFan;
        }

        /// <summary>
        /// Editing is allowed only for factory-sourced parameters or when no parameters exist. A
        /// fan with Selsato, User or Custom data comes out read-only.
        /// </summary>
        void FlowEPFanChanged(UnitConvertedFlowEPFan newValue)
        {
            // Whenever parameters exist, both flags take the same value. They differ only when
            // there are none: editing is then on, but the factory flag is off.
            if (newValue != null)
            {
                IsEditAllowed = (newValue.DataSource == EnumFlowEPFanDataSource.Factory);
                HasFactoryDefaultFlowEP = (newValue.DataSource == EnumFlowEPFanDataSource.Factory);
            }
            else
            {
                IsEditAllowed = true;
                HasFactoryDefaultFlowEP = false;
            }

            // The label is refreshed after the flags, from the FlowEPFan property rather than from
            // newValue.
            UpdateFlowParametersSourceText();
        }

        /// <summary>
        /// Looks up the latest device by this fan's Model, not by its Id. On a miss the out value
        /// is 0 and the method returns false, so callers must check the return value before using
        /// the id.
        /// </summary>
        public bool TryGetSelsatoFanId(out int doorFanId)
        {
            var latest = DM32SDKBase.DM32ManagerBase.GetLatestDevice(Model, false);

            if (latest != null)
            {
                doorFanId = latest.ID;
                return true;
            }
            else
            {
                doorFanId = 0;
                return false;
            }
        }

        /// <summary>
        /// IsFactoryDefault is checked before DataSource and wins over it. For example,
        /// IsFactoryDefault true with DataSource User yields the factory-default text. A DataSource
        /// outside the four cases leaves the empty string, and that empty string is assigned.
        /// </summary>
        internal void UpdateFlowParametersSourceText()
        {
            string flowParametersSource = "";
            if (FlowEPFan != null)
            {
                if (FlowEPFan.IsFactoryDefault)
                {
                    flowParametersSource =
                        App.AppStrings.UserProfile.FactoryDefaultFlowParameters;
                }
                else
                {
                    switch (FlowEPFan.DataSource)
                    {
                        case EnumFlowEPFanDataSource.Selsato:
                            flowParametersSource =
                                App.AppStrings.UserProfile.SelsatoCalibratedFlowParameters;
                            break;

                        case EnumFlowEPFanDataSource.Factory:
                            flowParametersSource =
                                App.AppStrings.UserProfile.FactoryDefaultFlowParameters;
                            break;

                        case EnumFlowEPFanDataSource.User:
                            flowParametersSource =
                                App.AppStrings.UserProfile.UserEditedFlowParameters;
                            break;

                        case EnumFlowEPFanDataSource.Custom:
                            flowParametersSource =
                                App.AppStrings.EditFlowEP.CustomFlowEquationParameters;
                            break;
                    }
                }
            }
            else
            {
                flowParametersSource =
                    App.AppStrings.UserProfile.FactoryDefaultFlowParameters;
            }

            // Assigning through the setter raises FlowParametersSource only when the text actually
            // changes.
            FlowParametersSource = flowParametersSource;
        }
        #endregion

        #region IDisplayable
        /// <summary>
        /// These IDisplayable members are computed on each read and never raise change
        /// notifications of their own.
        /// </summary>
        public string Heading => DisplayName;
        public string ImageUri => Model;

        /// <summary>
        /// Produces "&lt;serial symbol&gt;: &lt;serial&gt; &lt;model label&gt;: &lt;model&gt;". For
        /// example, SerialNumber "S9" and Model "M" give the localized forms of "…: S9 …: M".
        /// </summary>
        public string SubHeading1 => App.AppStrings.UserProfile.SerialNumberSymbol + ": " + SerialNumber + " " + App.AppStrings.UserProfile.Model + ": " + Model;
        public string SubHeading2 => FlowParametersSource;
        public string SubHeading3 => Id;

        /// <summary>
        /// The substring checks run in order and the first match wins, so "MN 3" or "MN 4" is
        /// tested before "MN DB". Names matching none of them fall to exact matches: "1000/2000"
        /// becomes "RT_1000" and "360" becomes "RT_350". Anything else gets "RT_" with spaces
        /// turned into underscores, so "Model 3" becomes "RT_Model_3". A null deviceName throws on
        /// the first Contains.
        /// </summary>
        public static string GetImageFileByDeviceName(string deviceName)
        {
            string deviceFileName = string.Empty;

            if (deviceName.Contains("MN 3") || deviceName.Contains("MN 4"))
            {
                deviceFileName = "MN_Model";
            }
            else if (deviceName.Contains("MN DB"))
            {
                deviceFileName = "MN_DB";
            }
            else if (deviceName.Contains("Exhaust"))
            {
                deviceFileName = "Exhaust";
            }
            else if (deviceName.Contains("TrueFlow"))
            {
                deviceFileName = "TrueFlow";
            }
            else if (deviceName.Contains("Hole Flow"))
            {
                deviceFileName = "Hole_Flow";
            }
            else
            {
                switch (deviceName)
                {
                    case "1000/2000":
                        deviceFileName = "RT_1000";
                        break;
                    case "360":
                        deviceFileName = "RT_350";
                        break;
                    default:
                        deviceFileName = "RT_" + deviceName.Replace(" ", "_");
                        break;
                }
            }

            return deviceFileName;
        }
        /// <summary>
        /// Uses the same matching order as GetImageFileByDeviceName, plus a FlowBox branch. Only
        /// the MN DB branch replaces spaces in rangeName, and Hole Flow ignores rangeName entirely.
        /// In the default branch, "1000/2000" with range "A" gives "RT_1000_A".
        /// </summary>
        public static string GetFanRangeName(string deviceName, string rangeName, bool gaugeIsDM32X)
        {
            string fanRange;

            if (deviceName.Contains("MN 3") || deviceName.Contains("MN 4"))
            {
                fanRange = "MN_Model_" + rangeName;
            }
            else if (deviceName.Contains("MN DB"))
            {
                fanRange = "MN_DB_" + rangeName.Replace(" ", "_");
            }
            else if (deviceName.Contains("Exhaust"))
            {
                fanRange = "Exhaust_" + rangeName;
            }
            else if (deviceName.Contains("TrueFlow"))
            {
                fanRange = "TrueFlow_" + rangeName;
            }
            else if (deviceName.Contains("Hole Flow"))
            {
                fanRange = "Hole_Flow";
            }
            else if (deviceName.Contains("FlowBox"))
            {
                // When the gauge is a DM32X, ranges without "74" have "Open-" replaced by "_" and
                // are appended with no separator. For example, "FlowBox" with "Open-1" gives
                // "FlowBox_1", but with "B" it gives "FlowBoxB". A range containing "74" loses
                // "Range ", so "Range 74" gives "FlowBox_74".
                if (gaugeIsDM32X)
                {
                    if (!rangeName.Contains("74"))
                    {
                        fanRange = deviceName + rangeName.Replace("Open-", "_");
                    }
                    else
                    {
                        rangeName = rangeName.Replace("Range ", "");
                        fanRange = deviceName + "_" + rangeName;
                    }
                }
                else
                {
                    // For other gauges the range is appended unchanged after an underscore, for
                    // example "FlowBox_Open-1".
                    fanRange = deviceName + "_" + rangeName;
                }
            }
            else
            {
                switch (deviceName)
                {
                    case "1000/2000":
                        fanRange = "RT_1000_" + rangeName;
                        break;
                    case "360":
                        fanRange = "RT_350_" + rangeName;
                        break;
                    default:
                        fanRange = "RT_" + deviceName.Replace(" ", "_") + "_" + rangeName;
                        break;
                }
            }

            return fanRange;
        }
        #endregion IDisplayable

        #region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event synchronously on the calling thread, and does nothing when there are no
        /// subscribers.
        /// </summary>
        protected virtual void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        #endregion
        #region Object overrides
        public override string ToString()
        {
            return "DisplayableDoorFan " + SerialNumber +
                ", Model: " + Model;
        }
        #endregion
    }
}
