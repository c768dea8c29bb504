/*
 * Backs a settings screen where the user picks a display language, one of four unit-set entries
 * (three presets and Custom) and twelve individual measurement units, and sends each choice
 * straight to the app-wide translation and unit managers. Selecting a language calls
 * TranslationManager.ApplyTranslation. Selecting a preset copies that preset's units into the
 * twelve unit selections. Any applied unit change builds a UnitSet from all current selections and
 * hands it to UnitsManager.ApplyUnitSet. The constructor seeds the language, unit-set and unit
 * selections from the managers' current state by writing backing fields directly, so construction
 * calls neither manager's apply method. The internal methods restore selections from stored
 * preferences or the device culture, relabel the unit-set entries after a language switch, and
 * write the selections back to user preferences only when something differs.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommonCalcApp;
using GalaSoft.MvvmLight;
using MvvmLightAppCompat.Threading;
using Newtonsoft.Json;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Model;
using rCloud.Services;
using rCloud.StringClasses;
using rCloudMobile.Droid;
using PrilaVel;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;

namespace rCloud.ViewModel
{
    /// <summary>
    /// Derives from the MVVM Light ViewModelBase, whose RaisePropertyChanged every setter here uses
    /// to tell bound views that a value changed.
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Navigation service received by the constructor and stored for this instance.
        /// </summary>
        IRcloudNavigationService _navigationService;

        /// <summary>
        /// Prefix for the debug log messages written by the internal preference methods, so those
        /// log lines can be traced to this class.
        /// </summary>
        const string CLASSNAME = "SettingsViewModel";

        /// <summary>
        /// The ignore attributes keep the JSON and XML serializers from writing these pass-through
        /// properties. Each one reads the shared app objects on every get and holds no value of its
        /// own.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public SettingsStrings VMStrings => App.AppStrings.Settings;

        /// <summary>
        /// The link values come from the About view model found through the app locator, so this
        /// screen shows the same values as that one.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string BingMapsUrl => App.Locator.About.BingMapsUrl;

        [JsonIgnore]
        [XmlIgnore]
        public string RCloudEULAPdfLink => App.Locator.About.RCloudEULAPdfLink;

        [JsonIgnore]
        [XmlIgnore]
        public string WWOLink => App.Locator.About.WWOLink;

        [JsonIgnore]
        [XmlIgnore]
        public string ZillowLink => App.Locator.About.ZillowLink;

        [JsonIgnore]
        [XmlIgnore]
        public string PrivacyPolicyLink => App.Locator.About.PrivacyPolicyLink;


        /// <summary>
        /// Each PropertyName constant is the string passed to RaisePropertyChanged for the matching
        /// property. It must equal that property's name, or bound views will not refresh.
        /// </summary>
        public const string SelectedLanguagePropertyName = "SelectedLanguage";
        /// <summary>
        /// Written directly only by the constructor, which bypasses the setter so that
        /// ApplyTranslation is not called during construction.
        /// </summary>
        DisplayLanguage _selectedLanguage;
        
        public const string SelectedDisplayUnitSetPropertyName = "SelectedDisplayUnitSet";
        /// <summary>
        /// Current entry from DisplayUnitTypes. GetSelectedUnitSet reads its UnitsType, so it must
        /// be non-null before any unit is applied.
        /// </summary>
        DisplayUnitSet _selectedDisplayUnitSet;

        public const string SelectedMassUnitPropertyName = "SelectedMassUnit";
        /// <summary>
        /// Unit selections are set by this class's methods only to instances found in the matching
        /// list by UnitEnum, so the picker can show them as selected items.
        /// </summary>
        UnitInfo _selectedMassUnit;

        public const string SelectedLinearUnitPropertyName = "SelectedLinearUnit";
        UnitInfo _selectedLinearUnit;

        public const string SelectedSquareInputUnitPropertyName = "SelectedSquareInputUnit";
        UnitInfo _selectedSquareInputUnit;

        public const string SelectedSquareLeakageUnitPropertyName = "SelectedSquareLeakageUnit";
        UnitInfo _selectedSquareLeakageUnit;

        public const string SelectedSquarePermeabilityUnitPropertyName = "SelectedSquarePermeabilityUnit";
        UnitInfo _selectedSquarePermeabilityUnit;

        public const string SelectedCubicUnitPropertyName = "SelectedCubicUnit";
        UnitInfo _selectedCubicUnit;

        public const string SelectedFlowUnitPropertyName = "SelectedFlowUnit";
        UnitInfo _selectedFlowUnit;

        public const string SelectedTemperatureUnitPropertyName = "SelectedTemperatureUnit";
        UnitInfo _selectedTemperatureUnit;

        public const string SelectedPressureUnitPropertyName = "SelectedPressureUnit";
        UnitInfo _selectedPressureUnit;

        public const string SelectedMassFlowUnitPropertyName = "SelectedMassFlowUnit";
        UnitInfo _selectedMassFlowUnit;

        public const string SelectedFlowPerAreaUnitPropertyName = "SelectedFlowPerAreaUnit";
        UnitInfo _selectedFlowPerAreaUnit;

        public const string SelectedVelocityUnitPropertyName = "SelectedVelocityUnit";
        UnitInfo _selectedVelocityUnit;

        /// <summary>
        /// Holds four entries built by InitUnitTypesList in a fixed order. ReloadStringProperties
        /// relies on that order to reselect the same entry by index.
        /// </summary>
        ObservableCollection<DisplayUnitSet> _displayUnitTypes = new ObservableCollection<DisplayUnitSet>();

        /// <summary>
        /// Filled once in the constructor from two parallel language lists. Nothing in this class
        /// rebuilds it.
        /// </summary>
        ObservableCollection<DisplayLanguage> _displaylanguages = new ObservableCollection<DisplayLanguage>();

        /// <summary>
        /// Candidate lists for the unit pickers, filled once by InitUnitInfoLists from the UnitSet
        /// list methods.
        /// </summary>
        ObservableCollection<UnitInfo> _massUnits = new ObservableCollection<UnitInfo>();

        ObservableCollection<UnitInfo> _linearUnits = new ObservableCollection<UnitInfo>();

        ObservableCollection<UnitInfo> _squareInputUnits = new ObservableCollection<UnitInfo>();

        ObservableCollection<UnitInfo> _squareLeakageUnits = new ObservableCollection<UnitInfo>();

        ObservableCollection<UnitInfo> _squarePermeabilityUnits = new ObservableCollection<UnitInfo>();

        ObservableCollection<UnitInfo> _cubicUnits = new ObservableCollection<UnitInfo>();

        ObservableCollection<UnitInfo> _flowUnits = new ObservableCollection<UnitInfo>();

        ObservableCollection<UnitInfo> _temperatureUnits = new ObservableCollection<UnitInfo>();

        ObservableCollection<UnitInfo> _pressureUnits = new ObservableCollection<UnitInfo>();

        ObservableCollection<UnitInfo> _massFlowUnits = new ObservableCollection<UnitInfo>();

        ObservableCollection<UnitInfo> _flowPerAreaUnits = new ObservableCollection<UnitInfo>();

        ObservableCollection<UnitInfo> _velocityUnits = new ObservableCollection<UnitInfo>();

        /// <summary>
        /// Set once in the constructor. As a plain auto-property it raises no change notification.
        /// </summary>
        public string AppNameVersion { get; set; }

        public string CopyrightText { get; set; }

        /// <summary>
        /// Get-only: the collection instance stays the same and ReloadStringProperties clears and
        /// refills it in place, so a view bound to it keeps its binding across a language switch.
        /// </summary>
        public ObservableCollection<DisplayUnitSet> DisplayUnitTypes 
        {
            get { return _displayUnitTypes; }
        }

        public ObservableCollection<DisplayLanguage> DisplayLanguages
        {
            get { return _displaylanguages; }
        }

        public ObservableCollection<UnitInfo> MassUnits
        {
            get { return _massUnits; }
        }

        public ObservableCollection<UnitInfo> LinearUnits
        {
            get { return _linearUnits; }
        }

        public ObservableCollection<UnitInfo> SquareInputUnits
        {
            get { return _squareInputUnits; }
        }

        public ObservableCollection<UnitInfo> SquareLeakageUnits
        {
            get { return _squareLeakageUnits; }
        }

        public ObservableCollection<UnitInfo> SquarePermeabilityUnits
        {
            get { return _squarePermeabilityUnits; }
        }

        public ObservableCollection<UnitInfo> CubicUnits
        {
            get { return _cubicUnits; }
        }

        public ObservableCollection<UnitInfo> FlowUnits
        {
            get { return _flowUnits; }
        }

        public ObservableCollection<UnitInfo> TemperatureUnits
        {
            get { return _temperatureUnits; }
        }

        public ObservableCollection<UnitInfo> PressureUnits
        {
            get { return _pressureUnits; }
        }

        public ObservableCollection<UnitInfo> MassFlowUnits
        {
            get { return _massFlowUnits; }
        }

        public ObservableCollection<UnitInfo> FlowPerAreaUnits
        {
            get { return _flowPerAreaUnits; }
        }

        public ObservableCollection<UnitInfo> VelocityUnits
        {
            get { return _velocityUnits; }
        }

        public DisplayLanguage SelectedLanguage
        {
            get
            {
                return _selectedLanguage;
            }

            // The reference comparison means reassigning the same instance does nothing. A new
            // value goes to the translation manager before the change notification is queued.
            set
            {
                if (_selectedLanguage == value)
                {
                    return;
                }

                _selectedLanguage = value;

                SelectedLanguageChanged(value);

                // CheckBeginInvokeOnUI raises the notification on the UI thread, so the setter can
                // also be called from a non-UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedLanguagePropertyName);
                    });
            }
        }

        public DisplayUnitSet SelectedDisplayUnitSet
        {
            get
            {
                return _selectedDisplayUnitSet;
            }

            // Choosing an entry runs SelectedDisplayUnitSetChanged, which may replace all twelve
            // unit selections before this property's own notification is queued.
            set
            {
                if (_selectedDisplayUnitSet == value)
                {
                    return;
                }

                _selectedDisplayUnitSet = value;

                SelectedDisplayUnitSetChanged(value);

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedDisplayUnitSetPropertyName);
                    });
            }
        }

        /// <summary>
        /// Mass unit selection. The setter stores the value, applies it, and then queues the
        /// notification, the same sequence every unit setter follows.
        /// </summary>
        public UnitInfo SelectedMassUnit
        {
            get
            {
                return _selectedMassUnit;
            }

            set
            {
                if (_selectedMassUnit == value)
                {
                    return;
                }

                _selectedMassUnit = value;

                // A null value is stored and announced but skips SelectedUnitChanged, so no new
                // set is sent to UnitsManager.
                if (value != null)
                {
                    // Applies the whole set built from all twelve current selections, not just
                    // this unit. For example, changing only the mass unit still sends the other
                    // eleven unchanged selections together with the new one.
                    SelectedUnitChanged();
                }

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedMassUnitPropertyName);
                    });
            }
        }

        /// <summary>
        /// Linear unit selection. Like every unit setter, a non-null change applies the complete
        /// set at once and then queues the notification on the UI thread.
        /// </summary>
        public UnitInfo SelectedLinearUnit
        {
            get
            {
                return _selectedLinearUnit;
            }

            set
            {
                if (_selectedLinearUnit == value)
                {
                    return;
                }

                _selectedLinearUnit = value;

                if (value != null)
                {
                    SelectedUnitChanged();
                }                               

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedLinearUnitPropertyName);
                    });
            }
        }

        /// <summary>
        /// Input-area unit chosen from SquareInputUnits. SetCustomUnitSetFromUserPrefs and
        /// SelectedDisplayUnitSetChanged both assign it through this setter, so their changes also
        /// reach UnitsManager.
        /// </summary>
        public UnitInfo SelectedSquareInputUnit
        {
            get
            {
                return _selectedSquareInputUnit;
            }

            set
            {
                if (_selectedSquareInputUnit == value)
                {
                    return;
                }

                _selectedSquareInputUnit = value;

                if (value != null)
                {
                    SelectedUnitChanged();
                }

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedSquareInputUnitPropertyName);
                    });
            }
        }

        /// <summary>
        /// Leakage-area unit. Because of the reference guard, reselecting the same list item
        /// neither applies nor notifies.
        /// </summary>
        public UnitInfo SelectedSquareLeakageUnit
        {
            get
            {
                return _selectedSquareLeakageUnit;
            }

            set
            {
                if (_selectedSquareLeakageUnit == value)
                {
                    return;
                }

                _selectedSquareLeakageUnit = value;

                if (value != null)
                {
                    SelectedUnitChanged();
                }

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedSquareLeakageUnitPropertyName);
                    });
            }
        }

        /// <summary>
        /// Permeability-area unit. A null value clears the selection without applying, but
        /// SaveUnitsAndLanguageToUserPreferencesAsync later dereferences this property.
        /// </summary>
        public UnitInfo SelectedSquarePermeabilityUnit
        {
            get
            {
                return _selectedSquarePermeabilityUnit;
            }

            set
            {
                if (_selectedSquarePermeabilityUnit == value)
                {
                    return;
                }

                _selectedSquarePermeabilityUnit = value;

                if (value != null)
                {
                    SelectedUnitChanged();
                }

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedSquarePermeabilityUnitPropertyName);
                    });
            }
        }

        /// <summary>
        /// Volume unit drawn from CubicUnits, which InitUnitInfoLists fills from the volume unit
        /// list.
        /// </summary>
        public UnitInfo SelectedCubicUnit
        {
            get
            {
                return _selectedCubicUnit;
            }

            set
            {
                if (_selectedCubicUnit == value)
                {
                    return;
                }

                _selectedCubicUnit = value;

                if (value != null)
                {
                    SelectedUnitChanged();
                }

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedCubicUnitPropertyName);
                    });
            }
        }

        /// <summary>
        /// Flow unit. When a preset is chosen, this setter runs inside
        /// SelectedDisplayUnitSetChanged, before that method's final ApplyUnitSet.
        /// </summary>
        public UnitInfo SelectedFlowUnit
        {
            get
            {
                return _selectedFlowUnit;
            }

            set
            {
                if (_selectedFlowUnit == value)
                {
                    return;
                }

                _selectedFlowUnit = value;

                if (value != null)
                {
                    SelectedUnitChanged();
                }

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedFlowUnitPropertyName);
                    });
            }
        }

        /// <summary>
        /// Temperature unit. The UnitInfo object itself is what GetSelectedUnitSet passes to the
        /// UnitSet constructor, alongside the other eleven units.
        /// </summary>
        public UnitInfo SelectedTemperatureUnit
        {
            get
            {
                return _selectedTemperatureUnit;
            }

            set
            {
                if (_selectedTemperatureUnit == value)
                {
                    return;
                }

                _selectedTemperatureUnit = value;

                if (value != null)
                {
                    SelectedUnitChanged();
                }

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedTemperatureUnitPropertyName);
                    });
            }
        }

        /// <summary>
        /// Pressure unit, with the same guard, apply and dispatched notification order as the other
        /// unit setters.
        /// </summary>
        public UnitInfo SelectedPressureUnit
        {
            get
            {
                return _selectedPressureUnit;
            }

            set
            {
                if (_selectedPressureUnit == value)
                {
                    return;
                }

                _selectedPressureUnit = value;

                if (value != null)
                {
                    SelectedUnitChanged();
                }

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedPressureUnitPropertyName);
                    });

            }
        }

        /// <summary>
        /// Mass flow unit, picked from MassFlowUnits by UnitEnum whenever a preset or a stored
        /// preference sets it.
        /// </summary>
        public UnitInfo SelectedMassFlowUnit
        {
            get
            {
                return _selectedMassFlowUnit;
            }

            set
            {
                if (_selectedMassFlowUnit == value)
                {
                    return;
                }

                _selectedMassFlowUnit = value;

                if (value != null)
                {
                    SelectedUnitChanged();
                }

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedMassFlowUnitPropertyName);
                    });
            }
        }

        /// <summary>
        /// Flow-per-area unit. Each change is sent to UnitsManager immediately, not only when
        /// preferences are saved.
        /// </summary>
        public UnitInfo SelectedFlowPerAreaUnit
        {
            get
            {
                return _selectedFlowPerAreaUnit;
            }

            set
            {
                if (_selectedFlowPerAreaUnit == value)
                {
                    return;
                }

                _selectedFlowPerAreaUnit = value;

                if (value != null)
                {
                    SelectedUnitChanged();
                }

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedFlowPerAreaUnitPropertyName);
                    });
            }
        }

        /// <summary>
        /// Velocity unit, the last of the twelve unit arguments that GetSelectedUnitSet passes to
        /// UnitSet.
        /// </summary>
        public UnitInfo SelectedVelocityUnit
        {
            get
            {
                return _selectedVelocityUnit;
            }

            set
            {
                if (_selectedVelocityUnit == value)
                {
                    return;
                }

                _selectedVelocityUnit = value;

                if (value != null)
                {
                    SelectedUnitChanged();
                }

                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedVelocityUnitPropertyName);
                    });
            }
        }

        /// <summary>
        /// True when the selected unit-set entry's UnitsType is Custom. The constructor and
        /// SelectedDisplayUnitSetChanged keep it in step with the selection.
        /// </summary>
        public const string IsCustomUnitSetSelectedPropertyName = "IsCustomUnitSetSelected";
        bool _isCustomUnitSetSelected;
        public bool IsCustomUnitSetSelected
        {
            get
            {
                return _isCustomUnitSetSelected;
            }
            set
            {
                if (_isCustomUnitSetSelected == value)
                {
                    return;
                }

                _isCustomUnitSetSelected = value;
                // Unlike the selection setters, this raises the notification on the calling thread
                // rather than through the dispatcher.
                RaisePropertyChanged(IsCustomUnitSetSelectedPropertyName);
            }
        }

        /// <summary>
        /// Backing field for the photo option. The constructor loads it from AppSettings directly,
        /// so loading does not write the value back.
        /// </summary>
        bool _includePhotosInReportIsChecked;
        public bool IncludePhotosInReportIsChecked
        {
            get { return _includePhotosInReportIsChecked; }
            set
            {
                if (_includePhotosInReportIsChecked == value)
                {
                    return;
                }

                _includePhotosInReportIsChecked = value;

                // Need to call static method here so it doesn't conflict with the View binding
                AppSettings.IncludePhotosInReport = value;
                // Uses a literal rather than a PropertyName constant, so the string must be kept
                // equal to the property name by hand.
                RaisePropertyChanged("IncludePhotosInReportIsChecked");
            }
        }

        /// <summary>
        /// Order matters here. The unit-type list must exist before the current set is looked up,
        /// and _selectedDisplayUnitSet must be assigned before the unit lookups, which dereference
        /// it.
        /// </summary>
        public SettingsViewModel(IRcloudNavigationService navService)
        {
            _navigationService = navService;

            // Combines a fixed label with the app's version string. It is computed once, so the
            // text does not follow later changes.
            AppNameVersion = "Selsato rCloud " + App.GetAppVersionString();
     
            CopyrightText = "\u00a9 2019 Selsato";
            
            // Set list of Languages
            List<string> _listOfSupportedLanguages = LocalizationManager.ReturnListOfSupportedLanguageCountryStrings();
            List<string> _listOfTranslatedLanguages = LocalizationManager.ReturnTranslatedListOfSupportedLanguages();
            
            // The two language lists are paired by index: entry i of the codes gets entry i of the
            // translated names. The translated list therefore needs at least as many entries as
            // the code list, or the indexer throws.
            for (var i = 0; i < _listOfSupportedLanguages.Count; i++)
            {
                DisplayLanguage displayLang = new DisplayLanguage(_listOfSupportedLanguages[i], _listOfTranslatedLanguages[i]);
                DisplayLanguages.Add(displayLang);
            }

            // With no current culture, or a culture whose name matches no CountryCode, no language
            // is preselected and SelectedLanguage stays null.
            var currentLanguageName = TranslationManager.CurrentCulture?.Name;
            if (currentLanguageName != null)
            {          
                var language = DisplayLanguages.FirstOrDefault(l => l.CountryCode == currentLanguageName);
                if (language != null)
                {
                    // Writes the field, not the property, so ApplyTranslation is not called and no
                    // notification is raised.
                    _selectedLanguage = language;
                }
            }

            // Set list of Unit Types
            InitUnitTypesList();

            // Set selected Unit Type from Unit Manager
            UnitType unitType = UnitsManager.CurrentUnitSet.UnitsType;

            // The unit lookups below dereference _selectedDisplayUnitSet, so UnitsManager's
            // current UnitsType must match one of the four entries built by InitUnitTypesList.
            var unitTypeInfo = DisplayUnitTypes.FirstOrDefault(l => l.UnitSet.UnitsType == unitType);
            if (unitTypeInfo != null && _selectedDisplayUnitSet == null)
            {
                _selectedDisplayUnitSet = unitTypeInfo;
                // Goes through the property, so unlike the other assignments in the constructor it
                // raises a change notification.
                IsCustomUnitSetSelected = _selectedDisplayUnitSet.UnitSet.UnitsType == UnitType.Custom;
            }

            // Set list of Units
            InitUnitInfoLists();

            // Set selected unit types
            var massUnit = MassUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.MassUnit.UnitEnum);
            // Each lookup copies the current set's unit into its field when the matching list
            // contains that UnitEnum. A unit missing from its list leaves its field null.
            if (massUnit != null)
            {
                if (_selectedMassUnit == null)
                {
                    _selectedMassUnit = massUnit;
                }
            }
            var linearUnit = LinearUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.LinearUnit.UnitEnum);
            if (linearUnit != null)
            {
                 _selectedLinearUnit = linearUnit;
            }
            var squareInputUnit = SquareInputUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.SquareInputUnit.UnitEnum);
            if (squareInputUnit != null)
            {
                _selectedSquareInputUnit = squareInputUnit;
            }
            var squareLeakageUnit = SquareLeakageUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.SquareLeakageUnit.UnitEnum);
            if (squareLeakageUnit != null)
            {
                _selectedSquareLeakageUnit = squareLeakageUnit;
            }
            var squarePermeabilityUnit = SquarePermeabilityUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.SquarePermeabilityUnit.UnitEnum);
            if (squarePermeabilityUnit != null)
            {
                _selectedSquarePermeabilityUnit = squarePermeabilityUnit;
            }
            var cubicUnit = CubicUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.CubicUnit.UnitEnum);
            if (cubicUnit != null)
            {
                _selectedCubicUnit = cubicUnit;
            }
            var flowUnit = FlowUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.FlowUnit.UnitEnum);
            if (flowUnit != null)
            {
                _selectedFlowUnit = flowUnit;
            }
            var temperatureUnit = TemperatureUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.TemperatureUnit.UnitEnum);
            if (temperatureUnit != null)
            {
                _selectedTemperatureUnit = temperatureUnit;
            }
            var pressureUnit = PressureUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.PressureUnit.UnitEnum);
            if (pressureUnit != null)
            {
                _selectedPressureUnit = pressureUnit;
            }
            var massFlowUnit = MassFlowUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.MassFlowUnit.UnitEnum);
            if (massFlowUnit != null)
            {
                _selectedMassFlowUnit = massFlowUnit;
            }
            var flowPerAreaUnit = FlowPerAreaUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.FlowPerAreaUnit.UnitEnum);
            if (flowPerAreaUnit != null)
            {
                _selectedFlowPerAreaUnit = flowPerAreaUnit;
            }
            var velocityUnit = VelocityUnits.FirstOrDefault(u => u.UnitEnum == _selectedDisplayUnitSet.UnitSet.VelocityUnit.UnitEnum);
            if (velocityUnit != null)
            {
                _selectedVelocityUnit = velocityUnit;
            }
            // Read into the field to bypass the setter, so the value is not written back to
            // AppSettings.
            _includePhotosInReportIsChecked = Common.AppSettings.IncludePhotosInReport;
        }

        /// <summary>
        /// Applies a stored language code. A code that matches no DisplayLanguages entry leaves the
        /// selection unchanged.
        /// </summary>
        internal void SetSelectedLanguageFromUserPrefs(string langCode)
        {
            App.LogDebugMessage($"{CLASSNAME}.SetSelectedLanguageFromUserPrefs(langCode:{langCode})");

            // Set selected language 
            var language = DisplayLanguages.FirstOrDefault(l => l.CountryCode == langCode);

            if (language != null)
            {
                // Compares codes rather than instances, so if the matching language is already
                // selected the translation is not applied again.
                if (SelectedLanguage?.CountryCode != language.CountryCode)
                {
                    SelectedLanguage = language;
                }
            }
        }

        internal void SetSelectedLanguageFromDeviceDefault()
        {
            var deviceCulture = TranslationManager.DeviceDefaultCulture;
            // An exact string match on the culture name. A culture that differs from every
            // supported code, even only by region, finds no entry and falls through to the
            // default.
            var language = DisplayLanguages.FirstOrDefault(l => l.CountryCode == deviceCulture.Name);

            if (language != null)
            {
                if (SelectedLanguage?.CountryCode != language.CountryCode)
                {
                    SelectedLanguage = language;
                }
                // Returning here keeps the fallback below from overriding a matched language. If
                // "en-US" is not in the list, the fallback assigns null, which the setter stores
                // and SelectedLanguageChanged ignores.
                return;
            }

            // If there is no device culture which we support as a translation then default to US English.
            SelectedLanguage = DisplayLanguages.FirstOrDefault(l => l.CountryCode == "en-US");
        }

        /// <summary>
        /// A null selection leaves the current translation in place. Any other value is applied by
        /// its CountryCode.
        /// </summary>
        void SelectedLanguageChanged(DisplayLanguage language)
        {
            if (language == null)
            {
                return;
            }

            TranslationManager.ApplyTranslation(language.CountryCode);
        }

        /// <summary>
        /// Accepts only the preset types. Custom has to go through SetCustomUnitSetFromUserPrefs
        /// because it needs the individual units.
        /// </summary>
        internal void SetSelectedUnitSetFromUserPrefs(UnitType unitType)
        {
            App.LogDebugMessage($"{CLASSNAME}.SetSelectedUnitSetFromUserPrefs(unitType:{unitType.ToString()})");

            if (unitType == UnitType.Custom)
            {
                throw new InvalidOperationException("Call SetCustomUnitSetFromUserPrefs to set custom units");
            }

            var unitTypeInfo = DisplayUnitTypes.FirstOrDefault(u => u.UnitSet.UnitsType == unitType);
            if (unitTypeInfo != null)
            {
                // Compares UnitsType rather than instances, because ReloadStringProperties
                // replaces the entries with new objects. SelectedDisplayUnitSet must already be
                // non-null here.
                if (SelectedDisplayUnitSet.UnitSet.UnitsType != unitTypeInfo.UnitSet.UnitsType)
                {
                    SelectedDisplayUnitSet = unitTypeInfo;
                }
            }
        }

        /// <summary>
        /// Restores the twelve stored units one by one and then makes sure the Custom entry is
        /// selected.
        /// </summary>
        internal void SetCustomUnitSetFromUserPrefs(Units massUnitenum,
                                                    Units linearUnitenum,
                                                    Units squareInputUnitenum,
                                                    Units squareLeakageUnitenum,
                                                    Units squarePermeabilityUnitenum,
                                                    Units cubicUnitenum,
                                                    Units flowUnitenum,
                                                    Units temperatureUnitenum,
                                                    Units pressureUnitenum,
                                                    Units massFlowUnitenum,
                                                    Units flowPerAreaUnitenum,
                                                    Units velocityUnitenum)
        {
            App.LogDebugMessage($"{CLASSNAME}.SetCustomUnitSetFromUserPrefs()");

            // Set selected unit types
            var massUnit = MassUnits.FirstOrDefault(u => u.UnitEnum == massUnitenum);
            // A stored unit not found in its list leaves that selection as it was.
            if (massUnit != null)
            {
                SelectedMassUnit = massUnit;
            }

            var linearUnit = LinearUnits.FirstOrDefault(u => u.UnitEnum == linearUnitenum);
            if (linearUnit != null)
            {
                SelectedLinearUnit = linearUnit;
            }

            var squareInputUnit = SquareInputUnits.FirstOrDefault(u => u.UnitEnum == squareInputUnitenum);
            if (squareInputUnit != null)
            {
                SelectedSquareInputUnit = squareInputUnit;
            }

            var squareLeakageUnit = SquareLeakageUnits.FirstOrDefault(u => u.UnitEnum == squareLeakageUnitenum);
            if (squareLeakageUnit != null)
            {
                SelectedSquareLeakageUnit = squareLeakageUnit;
            }

            var squarePermeabilityUnit = SquarePermeabilityUnits.FirstOrDefault(u => u.UnitEnum == squarePermeabilityUnitenum);
            if (squarePermeabilityUnit != null)
            {
                SelectedSquarePermeabilityUnit = squarePermeabilityUnit;
            }

            var cubicUnit = CubicUnits.FirstOrDefault(u => u.UnitEnum == cubicUnitenum);
            if (cubicUnit != null)
            {
                SelectedCubicUnit = cubicUnit;
            }

            var flowUnit = FlowUnits.FirstOrDefault(u => u.UnitEnum == flowUnitenum);
            if (flowUnit != null)
            {
                SelectedFlowUnit = flowUnit;
            }

            var temperatureUnit = TemperatureUnits.FirstOrDefault(u => u.UnitEnum == temperatureUnitenum);
            if (temperatureUnit != null)
            {
                SelectedTemperatureUnit = temperatureUnit;
            }

            var pressureUnit = PressureUnits.FirstOrDefault(u => u.UnitEnum == pressureUnitenum);
            if (pressureUnit != null)
            {
                SelectedPressureUnit = pressureUnit;
            }

            var massFlowUnit = MassFlowUnits.FirstOrDefault(u => u.UnitEnum == massFlowUnitenum);
            if (massFlowUnit != null)
            {
                SelectedMassFlowUnit = massFlowUnit;
            }

            var flowPerAreaUnit = FlowPerAreaUnits.FirstOrDefault(u => u.UnitEnum == flowPerAreaUnitenum);
            if (flowPerAreaUnit != null)
            {
                SelectedFlowPerAreaUnit = flowPerAreaUnit;
            }

            var velocityUnit = VelocityUnits.FirstOrDefault(u => u.UnitEnum == velocityUnitenum);
            if (velocityUnit != null)
            {
                SelectedVelocityUnit = velocityUnit;
            }

            // The units are selected before switching to Custom. The Custom branch of
            // SelectedDisplayUnitSetChanged leaves the units untouched and then applies them, so
            // the restored units are what get applied. While a preset is still selected, each unit
            // setter along the way applies a set carrying that preset's UnitsType.
            var unitTypeInfo = DisplayUnitTypes.FirstOrDefault(u => u.UnitSet.UnitsType == UnitType.Custom);
            if (unitTypeInfo != null)
            {
                // If Custom is already selected, no switch happens, and any unit setter that saw a
                // change has already applied the full set.
                if (SelectedDisplayUnitSet.UnitSet.UnitsType != unitTypeInfo.UnitSet.UnitsType)
                {
                    SelectedDisplayUnitSet = unitTypeInfo;
                }
            }
        }

        /// <summary>
        /// For a preset, copies its units into the twelve selections through their property
        /// setters, so each unit that differs triggers its own ApplyUnitSet and notification, and
        /// the final call sends the complete set once more. For example, if three units differ,
        /// UnitsManager.ApplyUnitSet is called four times. Custom keeps the current units.
        /// </summary>
        void SelectedDisplayUnitSetChanged(DisplayUnitSet displayUnitSet)
        {
            if (displayUnitSet == null) { return; }

            if (displayUnitSet.UnitSet.UnitsType != UnitType.Custom)
            {
                // Set selected unit types
                var massUnit = MassUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.MassUnit.UnitEnum);
                if (massUnit != null)
                {
                    SelectedMassUnit = massUnit;
                }

                var linearUnit = LinearUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.LinearUnit.UnitEnum);
                if (linearUnit != null)
                {
                    SelectedLinearUnit = linearUnit;
                }

                var squareInputUnit = SquareInputUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.SquareInputUnit.UnitEnum);
                if (squareInputUnit != null)
                {
                    SelectedSquareInputUnit = squareInputUnit;
                }

                var squareLeakageUnit = SquareLeakageUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.SquareLeakageUnit.UnitEnum);
                if (squareLeakageUnit != null)
                {
                    SelectedSquareLeakageUnit = squareLeakageUnit;
                }

                var squarePermeabilityUnit = SquarePermeabilityUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.SquarePermeabilityUnit.UnitEnum);
                if (squarePermeabilityUnit != null)
                {
                    SelectedSquarePermeabilityUnit = squarePermeabilityUnit;
                }

                var cubicUnit = CubicUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.CubicUnit.UnitEnum);
                if (cubicUnit != null)
                {
                    SelectedCubicUnit = cubicUnit;
                }

                var flowUnit = FlowUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.FlowUnit.UnitEnum);
                if (flowUnit != null)
                {
                    SelectedFlowUnit = flowUnit;
                }

                var temperatureUnit = TemperatureUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.TemperatureUnit.UnitEnum);
                if (temperatureUnit != null)
                {
                    SelectedTemperatureUnit = temperatureUnit;
                }

                var pressureUnit = PressureUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.PressureUnit.UnitEnum);
                if (pressureUnit != null)
                {
                    SelectedPressureUnit = pressureUnit;
                }

                var massFlowUnit = MassFlowUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.MassFlowUnit.UnitEnum);
                if (massFlowUnit != null)
                {
                    SelectedMassFlowUnit = massFlowUnit;
                }

                var flowPerAreaUnit = FlowPerAreaUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.FlowPerAreaUnit.UnitEnum);
                if (flowPerAreaUnit != null)
                {
                    SelectedFlowPerAreaUnit = flowPerAreaUnit;
                }

                var velocityUnit = VelocityUnits.FirstOrDefault(u => u.UnitEnum == displayUnitSet.UnitSet.VelocityUnit.UnitEnum);
                if (velocityUnit != null)
                {
                    SelectedVelocityUnit = velocityUnit;
                }

                // Cleared here, after the unit copy, so the Custom flag goes false only once the
                // preset's units are in place.
                IsCustomUnitSetSelected = false;
            }
            else
            {
                IsCustomUnitSetSelected = true;
            }

            // Runs in both branches, so selecting Custom re-applies the current units under the
            // Custom UnitsType.
            ApplyUnitSet();
        }

        void SelectedUnitChanged()
        {
            ApplyUnitSet();
        }

        void ApplyUnitSet()
        {
            // Sends a freshly built set on each call. Nothing is cached between changes.
            UnitsManager.ApplyUnitSet(GetSelectedUnitSet());
        }

        /// <summary>
        /// Requires SelectedDisplayUnitSet to be non-null, and passes any null unit selection into
        /// the new UnitSet as it is.
        /// </summary>
        UnitSet GetSelectedUnitSet()
        {
            return new UnitSet(
                SelectedDisplayUnitSet.UnitSet.UnitsType,
                SelectedMassUnit,
                SelectedLinearUnit,
                SelectedSquareInputUnit,
                SelectedSquareLeakageUnit,
                SelectedSquarePermeabilityUnit,
                SelectedCubicUnit,
                SelectedFlowUnit,
                SelectedTemperatureUnit,
                SelectedPressureUnit,
                SelectedMassFlowUnit,
                SelectedFlowPerAreaUnit,
                SelectedVelocityUnit
            );
        }

        // This is necessary so that strings are relocalized when a new language is selected
        internal void ReloadStringProperties()
        {
            // Remember the existing SelectedDisplayUnitSet
            int itemNumber = DisplayUnitTypes.IndexOf(SelectedDisplayUnitSet);

            // The clear and rebuild go through the dispatcher, but the index lookup below reads
            // the rebuilt list. This relies on the action having run already, which is the case on
            // the UI thread, where CheckBeginInvokeOnUI runs the action at once.
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    DisplayUnitTypes.Clear();
                    InitUnitTypesList();
                });

            // IndexOf returns -1 when nothing is selected or the selection is not in the list, and
            // then nothing is reselected. For example, with Mixed at index 1, the rebuilt index 1
            // is again the British entry with a relabelled name. Being a new instance, it passes
            // the setter's guard, so the units are applied again.
            if (itemNumber >= 0) 
            {
                SelectedDisplayUnitSet = DisplayUnitTypes[itemNumber];
            }
        }

        /// <summary>
        /// Compares the stored preferences with the current selections field by field and saves
        /// only if at least one differs. For example, if only the temperature unit changed, updated
        /// becomes true and one update call saves the whole preferences object.
        /// </summary>
        internal async Task SaveUnitsAndLanguageToUserPreferencesAsync()
        {
            var userPref = await UserDataManager.GetUserPreferencesAsync();
            var updated = false;

            // If no preferences are returned, updated stays false and nothing is saved.
            if(userPref != null)
            {
                // Every selection, including SelectedLanguage, is dereferenced below, so all of
                // them must be non-null when this runs.
                if (userPref.UnitsTypeEnum != SelectedDisplayUnitSet.UnitSet.UnitsType)
                {
                    userPref.UnitsTypeEnum = SelectedDisplayUnitSet.UnitSet.UnitsType;
                    updated = true;
                }

                if (userPref.MassUnitEnum != SelectedMassUnit.UnitEnum)
                {
                    userPref.MassUnitEnum = SelectedMassUnit.UnitEnum;
                    updated = true;
                }

                if (userPref.LinearUnitEnum != SelectedLinearUnit.UnitEnum)
                {
                    userPref.LinearUnitEnum = SelectedLinearUnit.UnitEnum;
                    updated = true;
                }

                if (userPref.SquareInputUnitEnum != SelectedSquareInputUnit.UnitEnum)
                {
                    userPref.SquareInputUnitEnum = SelectedSquareInputUnit.UnitEnum;
                    updated = true;
                }

                if (userPref.SquareLeakageUnitEnum != SelectedSquareLeakageUnit.UnitEnum)
                {
                    userPref.SquareLeakageUnitEnum = SelectedSquareLeakageUnit.UnitEnum;
                    updated = true;
                }

                if (userPref.SquarePermeabilityUnitEnum != SelectedSquarePermeabilityUnit.UnitEnum)
                {
                    userPref.SquarePermeabilityUnitEnum = SelectedSquarePermeabilityUnit.UnitEnum;
                    updated = true;
                }

                if (userPref.CubicUnitEnum != SelectedCubicUnit.UnitEnum)
                {
                    userPref.CubicUnitEnum = SelectedCubicUnit.UnitEnum;
                    updated = true;
                }

                if (userPref.FlowUnitEnum != SelectedFlowUnit.UnitEnum)
                {
                    userPref.FlowUnitEnum = SelectedFlowUnit.UnitEnum;
                    updated = true;
                }

                if (userPref.TemperatureUnitEnum != SelectedTemperatureUnit.UnitEnum)
                {
                    userPref.TemperatureUnitEnum = SelectedTemperatureUnit.UnitEnum;
                    updated = true;
                }

                if (userPref.PressureUnitEnum != SelectedPressureUnit.UnitEnum)
                {
                    userPref.PressureUnitEnum = SelectedPressureUnit.UnitEnum;
                    updated = true;
                }

                if (userPref.MassFlowUnitEnum != SelectedMassFlowUnit.UnitEnum)
                {
                    userPref.MassFlowUnitEnum = SelectedMassFlowUnit.UnitEnum;
                    updated = true;
                }

                if (userPref.FlowPerAreaUnitEnum != SelectedFlowPerAreaUnit.UnitEnum)
                {
                    userPref.FlowPerAreaUnitEnum = SelectedFlowPerAreaUnit.UnitEnum;
                    updated = true;
                }

                if (userPref.VelocityUnitEnum != SelectedVelocityUnit.UnitEnum)
                {
                    userPref.VelocityUnitEnum = SelectedVelocityUnit.UnitEnum;
                    updated = true;
                }

                // The language is stored as its CountryCode, the same string
                // SetSelectedLanguageFromUserPrefs later looks up.
                if (userPref.PreferredLanguageCode != SelectedLanguage.CountryCode)
                {
                    userPref.PreferredLanguageCode = SelectedLanguage.CountryCode;
                    updated = true;
                }
            }

            // Skipping the write when nothing differs avoids an update call for preferences that
            // already match.
            if (updated)
            {
                await UserDataManager.UpdateUserPreferencesAsync(userPref);
            }
        }

        /// <summary>
        /// Appends four entries in the order Metric, British, English, Custom, so callers must
        /// clear the list first to avoid duplicates. Labels come from VMStrings, which reads the
        /// current app strings on each call, so a rebuild after a language change picks up the new
        /// text. British gets the Mixed label and English the Imperial label, and only the Custom
        /// label is not passed through ToCapitalized.
        /// </summary>
        void InitUnitTypesList()
        {
            DisplayUnitTypes.Add(new DisplayUnitSet(new UnitSet(UnitType.Metric), VMStrings.Metric.ToCapitalized()));
            DisplayUnitTypes.Add(new DisplayUnitSet(new UnitSet(UnitType.British), VMStrings.Mixed.ToCapitalized()));
            DisplayUnitTypes.Add(new DisplayUnitSet(new UnitSet(UnitType.English), VMStrings.Imperial.ToCapitalized()));
            DisplayUnitTypes.Add(new DisplayUnitSet(new UnitSet(UnitType.Custom), VMStrings.Custom));
        }

         /// <summary>
         /// Fills the twelve unit lists by appending. It runs once from the constructor, and a
         /// second call would add duplicates, where FirstOrDefault lookups by UnitEnum would return
         /// the first copy.
         /// </summary>
         void InitUnitInfoLists()
        {
            // Set up display list of mass units
            var listOfMassUnits = UnitSet.ReturnListOfMassUnits();
            foreach (var ui in listOfMassUnits)
            {
                MassUnits.Add(ui);
            }

            // Set up display list of linear units
            var listOfLinearUnits = UnitSet.ReturnListOfLinearUnits();
            foreach (var ui in listOfLinearUnits)
            {
                LinearUnits.Add(ui);
            }

            // Set up display list of Input Area units
            var listOfInputAreaUnits = UnitSet.ReturnListOfInputAreaUnits();
            // Input-area units fill SquareInputUnits, the list that backs SelectedSquareInputUnit.
            foreach (var ui in listOfInputAreaUnits)
            {
                SquareInputUnits.Add(ui);
            }

            // Set up display list of Square Leakage Area units
            var listOfSquareLeakageAreaUnits = UnitSet.ReturnListOfSquareLeakageAreaUnits();
            foreach (var ui in listOfSquareLeakageAreaUnits)
            {
                SquareLeakageUnits.Add(ui);
            }

            // Set up display list of Square Permeability Area units
            var listOfSquarePermeabilityAreaUnits = UnitSet.ReturnListOfSquarePermeabilityAreaUnits();
            foreach (var ui in listOfSquarePermeabilityAreaUnits)
            {
                SquarePermeabilityUnits.Add(ui);
            }

            // Set up display list of Volume units
            var listOfVolumeUnits = UnitSet.ReturnListOfVolumeUnits();
            // Volume units fill CubicUnits, the list that backs SelectedCubicUnit.
            foreach (var ui in listOfVolumeUnits)
            {
                CubicUnits.Add(ui);
            }

            // Set up display list of Flow units
            var listOfFlowUnits = UnitSet.ReturnListOfFlowUnits();
            foreach (var ui in listOfFlowUnits)
            {
                FlowUnits.Add(ui);
            }

            // Set up display list of Temperature units
            var listOfTemperatureUnits = UnitSet.ReturnListOfTemperatureUnits();
            foreach (var ui in listOfTemperatureUnits)
            {
                TemperatureUnits.Add(ui);
            }

            // Set up display list of Pressure units
            var listOfPressureUnits = UnitSet.ReturnListOfPressureUnits();
            foreach (var ui in listOfPressureUnits)
            {
                PressureUnits.Add(ui);
            }

            // Set up display list of Mass flow units
            var listOfMassFlowUnits = UnitSet.ReturnListOfMassFlowUnits();
            foreach (var ui in listOfMassFlowUnits)
            {
                MassFlowUnits.Add(ui);
            }

            // Set up display list of Flow per Area units
            var listOfFlowPerAreaUnits = UnitSet.ReturnListOfFlowPerAreaUnits();
            foreach (var ui in listOfFlowPerAreaUnits)
            {
                FlowPerAreaUnits.Add(ui);
            }

            // Set up display list of Velocity units
            var listOfVelocityUnits = UnitSet.ReturnListOfVelocityUnits();
            foreach (var ui in listOfVelocityUnits)
            {
                // Every list is filled before the constructor's selection lookups run, which find
                // nothing in an empty list.
                VelocityUnits.Add(ui);
            }
        }
    }
}
