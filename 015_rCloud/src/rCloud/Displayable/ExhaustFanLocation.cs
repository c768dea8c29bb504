/*
 * Observable model for one exhaust-fan test location. It holds the location name, notes, device
 * and range, measured pressures and flows, the target flow and gauge details, and decides
 * compliance with a selectable greater-than or greater-than-or-equal rule. Most setters queue
 * their change notifications through DispatcherHelper onto the UI thread, while the four gauge
 * setters raise them directly on the calling thread. Result setters also notify the display
 * strings and IsResultCompliant that depend on them. Both constructors build identical format
 * strings, choice lists and location-name lists; only one of them sets Index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

using Newtonsoft.Json;

using CommonCalcApp;
using DM32SDKBase;

using GalaSoft.MvvmLight;
using ObservableObject = GalaSoft.MvvmLight.ObservableObject;

using MvvmLightAppCompat.Threading;

using rCloud.DataManagement;
using rCloud.TestClasses;

using rCloudMobile.Droid;


namespace rCloud.Displayable
{
    public class ExhaustFanLocation : ObservableObject, IDisplayable
    {
        /// <summary>
        /// Computed once in each constructor for inH2O and CFM50 and reused by the display
        /// properties, so later unit settings do not change them.
        /// </summary>
        readonly string _paNumFormat;
        readonly string _cfmNumFormat;
        readonly string _paUnitDisplay;
        readonly string _cfmUnitDisplay;

        #region protected fields
        /// <summary>
        /// Each instance gets its own two-entry list, and the first entry (GreaterThan) is the
        /// default selection.
        /// </summary>
        readonly ObservableCollection<PassFailDeterminerChoice> _passFailDeterminerChoices;
        /// <summary>
        /// A fixed list of six suggested names. LocationName itself accepts any string.
        /// </summary>
        readonly List<string> _fanLocationNames;
        #endregion

        #region public properties
        [JsonIgnore, XmlIgnore]
        public ObservableCollection<PassFailDeterminerChoice> PassFailDeterminerChoices => _passFailDeterminerChoices;

        [JsonIgnore, XmlIgnore]
        public List<string> FanLocationNames => _fanLocationNames;

        public const string LocationNamePropertyName = "LocationName";
        string _locationName = string.Empty;
        public string LocationName
        {
            get => _locationName;
            // The field is updated at once, but the notification runs immediately only when
            // already on the UI thread; otherwise it is posted and arrives later.
            set
            {
                if (_locationName == value)
                {
                    return;
                }

                _locationName = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(LocationNamePropertyName);
                });
            }
        }

        public const string SelectedPassFailDeterminerPropertyName = "SelectedPassFailDeterminer";
        PassFailDeterminerChoice _selectedPassFailDeterminer;
        public PassFailDeterminerChoice SelectedPassFailDeterminer
        {
            get => _selectedPassFailDeterminer;
            // There is no equality check here, so every assignment notifies, including
            // re-selecting the same choice. IsResultCompliant is raised too because it reads this
            // value.
            set
            {
                _selectedPassFailDeterminer = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(SelectedPassFailDeterminerPropertyName);
                    RaisePropertyChanged(IsResultCompliantPropertyName);
                });
            }
        }

        public const string PressureAResultPropertyName = "PressureAResult";
        double _pressureAResult = 0;
        public double PressureAResult
        {
            get => _pressureAResult;
            // There is no equality check here, so equal values still notify, along with the
            // formatted display string.
            set
            {
                _pressureAResult = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(PressureAResultPropertyName);
                    RaisePropertyChanged(PressureAResultDisplayPropertyName);
                });
            }
        }

        public const string PressureBResultPropertyName = "PressureBResult";
        double _pressureBResult = 0;
        public double PressureBResult
        {
            get => _pressureBResult;
            set
            {
                _pressureBResult = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(PressureBResultPropertyName);
                    RaisePropertyChanged(PressureBResultDisplayPropertyName);
                });
            }
        }

        public const string TargetFlowResultPropertyName = "TargetFlowResult";
        double _targetFlowResult = 0;
        public double TargetFlowResult
        {
            get => _targetFlowResult;
            // Compliance is re-announced because IsResultCompliant compares against this target.
            set
            {
                _targetFlowResult = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(TargetFlowResultPropertyName);
                    RaisePropertyChanged(IsResultCompliantPropertyName);
                });
            }
        }

        public const string ActualFlowResultPropertyName = "ActualFlowResult";
        double _actualFlowResult = 0;
        public double ActualFlowResult
        {
            get => _actualFlowResult;
            // Raises three names, because the display text and the compliance result both read
            // this value.
            set
            {
                _actualFlowResult = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(ActualFlowResultPropertyName);
                    RaisePropertyChanged(ActualFlowResultDisplayPropertyName);
                    RaisePropertyChanged(IsResultCompliantPropertyName);
                });
            }
        }

        public const string NotesPropertyName = "Notes";
        string _notes = string.Empty;
        public string Notes
        {
            get => _notes;
            set
            {
                if (_notes == value)
                {
                    return;
                }

                _notes = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(NotesPropertyName);
                });
            }
        }

        public const string IndexPropertyName = "Index";
        int _index = 0;
        public int Index
        {
            get => _index;
            set
            {
                if (_index == value)
                {
                    return;
                }

                _index = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IndexPropertyName);
                });
            }
        }

        public const string DevicePropertyName = "Device";
        string _device = "";
        public string Device
        {
            get => _device;
            set
            {
                if (_device == value)
                {
                    return;
                }

                _device = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(DevicePropertyName);
                });
            }
        }

        public const string RangePropertyName = "Range";
        string _range = "";
        public string Range
        {
            get => _range;
            set
            {
                if (_range == value)
                {
                    return;
                }

                _range = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(RangePropertyName);
                });
            }
        }

        public const string IsLocationTestCompletePropertyName = "IsLocationTestComplete";
        bool _isLocationTestComplete = false;
        public bool IsLocationTestComplete
        {
            get => _isLocationTestComplete;
            set
            {
                if (_isLocationTestComplete == value)
                {
                    return;
                }

                _isLocationTestComplete = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsLocationTestCompletePropertyName);
                });
            }
        }

        public const string IsSavedPropertyName = "IsSaved";
        bool _isSaved = false;
        public bool IsSaved
        {
            get => _isSaved;
            set
            {
                if (_isSaved == value)
                {
                    return;
                }

                _isSaved = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsSavedPropertyName);
                });
            }
        }

        public const string GaugeSerialPropertyName = "GaugeSerial";
        string _gaugeSerial;
        public string GaugeSerial
        {
            get => _gaugeSerial;
            // Unlike the setters above, the gauge setters raise notifications directly, so a write
            // from a background thread notifies on that thread.
            set
            {
                if (_gaugeSerial == value)
                {
                    return;
                }

                _gaugeSerial = value;
                RaisePropertyChanged(GaugeSerialPropertyName);
            }
        }

        public const string GaugeModelPropertyName = "GaugeModel";
        string _gaugeModel;
        public string GaugeModel
        {
            get => _gaugeModel;
            set
            {
                if (_gaugeModel == value)
                {
                    return;
                }

                _gaugeModel = value;
                RaisePropertyChanged(GaugeModelPropertyName);
            }
        }

        public const string GaugeCalibrationDatePropertyName = "GaugeCalibrationDate";
        /// <summary>
        /// Starts at DateTime.MinValue rather than null, because DateTime is a value type.
        /// </summary>
        DateTime _gaugeCalibrationDate = DateTime.MinValue;
        public DateTime GaugeCalibrationDate
        {
            get => _gaugeCalibrationDate;
            set
            {
                if (_gaugeCalibrationDate == value)
                {
                    return;
                }

                _gaugeCalibrationDate = value;
                RaisePropertyChanged(GaugeCalibrationDatePropertyName);
            }
        }

        public const string GaugeFirmwareVersionPropertyName = "GaugeFirmwareVersion";
        string _gaugeFirmwareVersion;
        public string GaugeFirmwareVersion
        {
            get => _gaugeFirmwareVersion;
            set
            {
                if (_gaugeFirmwareVersion == value)
                {
                    return;
                }

                _gaugeFirmwareVersion = value;
                RaisePropertyChanged(GaugeFirmwareVersionPropertyName);
            }
        }

        public const string PressureAResultDisplayPropertyName = "PressureAResultDisplay";
        /// <summary>
        /// Formatted with the TranslationManager culture's number format. A culture with a comma
        /// decimal separator therefore prints a comma, followed by a space and the unit text.
        /// </summary>
        public string PressureAResultDisplay => PressureAResult.ToString(_paNumFormat, TranslationManager.CurrentCulture.NumberFormat) + " " + _paUnitDisplay;

        public const string PressureBResultDisplayPropertyName = "PressureBResultDisplay";
        public string PressureBResultDisplay => PressureBResult.ToString(_paNumFormat, TranslationManager.CurrentCulture.NumberFormat) + " " + _paUnitDisplay;

        public const string ActualFlowResultDisplayPropertyName = "ActualFlowResultDisplay";
        public string ActualFlowResultDisplay => ActualFlowResult.ToString(_cfmNumFormat, TranslationManager.CurrentCulture.NumberFormat) + " " + _cfmUnitDisplay;

        public const string IsResultCompliantPropertyName = "IsResultCompliant";
        public bool IsResultCompliant
        {
            // Worked through the rules: a null selection or a target of 0 or less always gives
            // false. With target 100 and actual 100, GreaterThan gives false and
            // GreaterThanOrEqualTo gives true. With actual 101, both give true. Any determiner
            // other than GreaterThan takes the >= branch.
            get
            {
                if (SelectedPassFailDeterminer == null || TargetFlowResult <= 0)
                {
                    return false;
                }
                else if (SelectedPassFailDeterminer.PassFailDeterminer == PassFailDeterminer.GreaterThan)
                {
                    return ActualFlowResult > TargetFlowResult;
                }
                else
                {
                    return ActualFlowResult >= TargetFlowResult;
                }
            }
        }
        #endregion

        const string CLASSNAME = nameof(ExhaustFanLocation);

        #region constructors
        /// <summary>
        /// Runs before any handler can be attached, so notifications queued by the setters here
        /// reach no one.
        /// </summary>
        public ExhaustFanLocation(int index)
        {
            _paNumFormat = UnitInfo.GetNumericStringFormat(Units.InH2O, false, false);
            _cfmNumFormat = UnitInfo.GetNumericStringFormat(Units.CFM50, false, false);
            _paUnitDisplay = UnitInfo.GetDisplayForUnit(Units.InH2O);
            _cfmUnitDisplay = UnitInfo.GetDisplayForUnit(Units.CFM50);
            _passFailDeterminerChoices = new ObservableCollection<PassFailDeterminerChoice>
            {
                new PassFailDeterminerChoice(PassFailDeterminer.GreaterThan, App.AppStrings.AutoTest.GreaterThan),
                new PassFailDeterminerChoice(PassFailDeterminer.GreaterThanOrEqualTo, App.AppStrings.AutoTest.GreaterThanEqualTo)
            };
            _fanLocationNames = new List<string>()
            {
                "Master bathroom",
                "First floor bathroom",
                "Second floor bathroom",
                "Half bathroom",
                "Laundry room",
                "Kitchen"
            };

            // The fields already start at empty strings, so these four setter calls return early.
            // The gauge fields start null and are emptied through the fields, which raises no
            // notification.
            LocationName = string.Empty;
            Notes = string.Empty;
            Device = "";
            Range = "";
            _gaugeSerial = string.Empty;
            _gaugeModel = string.Empty;
            _gaugeCalibrationDate = DateTime.MinValue;
            _gaugeFirmwareVersion = string.Empty;
            // Set last through the setter, but an index of 0 matches the default and raises
            // nothing.
            Index = index;

            // Assigned to the field rather than through the setter, so no notification or
            // dispatcher call happens.
            _selectedPassFailDeterminer = _passFailDeterminerChoices[0];
        }

        /// <summary>
        /// A public parameterless constructor, as XmlSerializer requires. It gives the same
        /// defaults as the indexed constructor, with Index left at 0.
        /// </summary>
        public ExhaustFanLocation()
        {
            _paNumFormat = UnitInfo.GetNumericStringFormat(Units.InH2O, false, false);
            _cfmNumFormat = UnitInfo.GetNumericStringFormat(Units.CFM50, false, false);
            _paUnitDisplay = UnitInfo.GetDisplayForUnit(Units.InH2O);
            _cfmUnitDisplay = UnitInfo.GetDisplayForUnit(Units.CFM50);
            _passFailDeterminerChoices = new ObservableCollection<PassFailDeterminerChoice>
            {
                new PassFailDeterminerChoice(PassFailDeterminer.GreaterThan, App.AppStrings.AutoTest.GreaterThan),
                new PassFailDeterminerChoice(PassFailDeterminer.GreaterThanOrEqualTo, App.AppStrings.AutoTest.GreaterThanEqualTo)
            };
            _fanLocationNames = new List<string>()
            {
                "Master bathroom",
                "First floor bathroom",
                "Second floor bathroom",
                "Half bathroom",
                "Laundry room",
                "Kitchen"
            };

            LocationName = string.Empty; 
            Notes = string.Empty;
            Device = "";
            Range = "";
            _gaugeSerial = string.Empty;
            _gaugeModel = string.Empty;
            _gaugeCalibrationDate = DateTime.MinValue;
            _gaugeFirmwareVersion = string.Empty;

            _selectedPassFailDeterminer = _passFailDeterminerChoices[0];
        }
        #endregion

        #region IDisplayable
        /// <summary>
        /// These mappings raise no change notifications, so a view bound to Heading is not told
        /// when LocationName changes.
        /// </summary>
        public string Heading => LocationName;

        public string SubHeading1 => Device;

        public string SubHeading2 => Range;

        public string SubHeading3 => null;

        public string ImageUri => null;
        #endregion
    }
}
