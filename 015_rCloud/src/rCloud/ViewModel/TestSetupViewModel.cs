using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommonCalcApp;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MvvmLightAppCompat.Threading;
using rCloud.Common;
using rCloud.Services;
using rCloud.Model;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloudMobile.Droid;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace rCloud.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// </summary>
    public partial class TestSetupViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check, even when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler<PopupEventArgs> StartShowPopup = delegate { };

        /// <summary>
        /// The class name, for use in log messages.
        /// </summary>
        private const string CLASSNAME = "TestSetupViewModel";

        #endregion //Constants

        #region Properties

        /// <summary>
        /// A plain property: changing it raises no notification and triggers no recalculation.
        /// </summary>
        public int AutoTestTemplateId { get; set; }

        /// <summary>
        /// Commands are excluded from JSON and XML serialization, because they hold delegates, not
        /// state.
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public RelayCommand ConfirmCancelTestCommand { get; set; }

        [JsonIgnore, XmlIgnore]
        public RelayCommand GoToNewTestSelectEnclosurePageCommand { get; set; }

        [JsonIgnore, XmlIgnore]
        public RelayCommand GoToNewTestSelectStandardPageCommand { get; set; }

        [JsonIgnore, XmlIgnore]
        public RelayCommand GoToNewTestSelectVariantPageCommand { get; set; }

        [JsonIgnore, XmlIgnore]
        public RelayCommand GoToNewTestSelectTestPointsPageCommand { get; set; }

        [JsonIgnore, XmlIgnore]
        public RelayCommand GoToTestLocationPageCommand { get; set; }

        [JsonIgnore, XmlIgnore]
        public RelayCommand GoToTestViewCommand { get; set; }

        [JsonIgnore, XmlIgnore]
        public RelayCommand TemplateSelectionCompleteCommand { get; set; }

        [JsonIgnore, XmlIgnore]
        public RelayCommand CancelTestCommand { get; set; }

        #endregion

        #region Default data

        ///<summary>
        /// The <see cref="SquareNumberFormat" /> property's format string.
        ///</summary>
        private string _squareNumberFormat;

        ///<summary>
        /// The <see cref="FloorAreaMin" /> property's format string.
        ///</summary>
        private double _floorAreaMin;

        ///<summary>
        /// The <see cref="FloorAreaMax" /> property's format string.
        ///</summary>
        private double _floorAreaMax;

        ///<summary>
        /// The <see cref="VolumeNumberFormat" /> property's format string.
        ///</summary>
        private string _volumeNumberFormat;

        ///<summary>
        /// The <see cref="VolumeMin" /> property's format string.
        ///</summary>
        private double _volumeMin;

        ///<summary>
        /// The <see cref="VolumeMax" /> property's format string.
        ///</summary>
        private double _volumeMax;

        /// <summary>
        /// The <see cref="EnvelopeMin" /> property's format string.
        /// </summary>
        private double _envelopeMin;

        /// <summary>
        /// The <see cref="EnvelopeMax" /> property's format string.
        /// </summary>
        private double _envelopeMax;

        /// <summary>
        /// The <see cref="PercentMin" /> property's format string.
        /// </summary>
        private double _percentMin;

        /// <summary>
        /// The <see cref="Title24BuildingTypes" /> property's format string.
        /// </summary>
        private static List<string> _title24BuildingTypes;

        /// <summary>
        /// The <see cref="DuctTestComplianceCategoryList" /> property's format string.
        /// </summary>
        private List<string> _ductTestComplianceCategoryList;

        /// <summary>
        /// The <see cref="DuctTestAirFlowMethodList" /> property's format string.
        /// </summary>
        private List<string> _ductTestAirFlowMethodList;

        /// <summary>
        /// The <see cref="DuctTestMethodList" /> property's format string.
        /// </summary>
        private List<string> _ductTestMethodList;

        /// <summary>
        /// The <see cref="Title24CodeStandards" /> property's format string.
        /// </summary>
        private List<string> _title24CodeStandards;

        /// <summary>
        /// The <see cref="ClimateZones" /> property's format string.
        /// </summary>
        private readonly List<ClimateZone> _climateZones;

        /// <summary>
        /// The <see cref="AttmaBuildingUses" /> property's format string.
        /// </summary>
        private List<AttmaBuildingUse> _attmaBuildingUses;

        /// <summary>
        /// The <see cref="AttmaTestMethods" /> property's format string.
        /// </summary>
        private List<AttmaTestMethod> _attmaTestMethods;

        /// <summary>
        /// The <see cref="ISOTestMethods" /> property's format string.
        /// </summary>
        private List<ISOTestMethod> _isoTestMethods;

        /// <summary>
        /// The <see cref="GaugeLocations" /> property's format string.
        /// </summary>
        private List<DisplayGaugeLocation> _gaugeLocations;

        /// <summary>
        /// The <see cref="FanLocations" /> property's format string.
        /// </summary>
        private static List<DisplayTestFanLocation> _fanLocations;

        /// <summary>
        /// The <see cref="TestPressurizationTypes" /> property's format string.
        /// </summary>
        private static List<DisplayTestPressurizationType> _testPressurizationTypes;

        #endregion

        #region Fields

        /// <summary>
        /// The <see cref="AutoTestTemplate" /> property's name.
        /// </summary>
        public const string AutoTestTemplatePropertyName = "AutoTestTemplate";

        /// <summary>
        /// Backing field for the template. Its setter always runs AutoTestTemplateChanged, so
        /// writing this field directly skips that handler.
        /// </summary>
        private RcloudTestTemplate _autoTestTemplate;

        /// <summary>
        /// The <see cref="SelectedTemplateEnclosureType" /> property's name.
        /// </summary>
        public const string SelectedTemplateEnclosureTypePropertyName = "SelectedTemplateEnclosureType";

        /// <summary>
        /// The <see cref="SelectedTemplateStandard" /> property's name.
        /// </summary>
        public const string SelectedTemplateStandardPropertyName = "SelectedTemplateStandard";

        /// <summary>
        /// The <see cref="SelectedTemplateStandardVariant" /> property's name.
        /// </summary>
        public const string SelectedTemplateStandardVariantPropertyName = "SelectedTemplateStandardVariant";

        /// <summary>
        /// The <see cref="SelectedTemplateStandardVariant" /> property's format string.
        /// </summary>
        private TemplateStandardVariant _selectedTemplateStandardVariant;

        /// <summary>
        /// The <see cref="SelectedPassFailDeterminer" /> property's name.
        /// </summary>
        public const string SelectedPassFailDeterminerPropertyName = "SelectedPassFailDeterminer";

        /// <summary>
        /// The <see cref="SelectedPassFailDeterminer" /> property's format string.
        /// </summary>
        private PassFailDeterminerChoice _selectedPassFailDeterminer;

        /// <summary>
        /// The <see cref="SelectedPassFailResultUnit" /> property's name.
        /// </summary>
        public const string SelectedPassFailResultUnitPropertyName = "SelectedPassFailResultUnit";

        /// <summary>
        /// The <see cref="SelectedPassFailResultUnit" /> property's format string.
        /// </summary>
        private PassFailResultUnit _selectedPassFailResultUnit;

        /// <summary>
        /// The <see cref="PassFailDeterminerChoices" /> property's name.
        /// </summary>
        public const string PassFailDeterminerChoicesPropertyName = "PassFailDeterminerChoices";

        /// <summary>
        /// The <see cref="PassFailResultUnitChoices" /> property's name.
        /// </summary>
        public const string PassFailResultUnitChoicesPropertyName = "PassFailResultUnitChoices";

        /// <summary>
        /// The <see cref="PassFailResultRequiresFloorArea" /> property's name.
        /// </summary>
        public const string PassFailResultRequiresFloorAreaPropertyName = "PassFailResultRequiresFloorArea";

        /// <summary>
        /// The <see cref="PassFailResultRequiresFloorArea" /> property's format string.
        /// </summary>
        private bool _passFailResultRequiresFloorArea;

        /// <summary>
        /// The <see cref="PassFailResultRequiresVolume" /> property's name.
        /// </summary>
        public const string PassFailResultRequiresVolumePropertyName = "PassFailResultRequiresVolume";

        /// <summary>
        /// The <see cref="PassFailResultRequiresVolume" /> property's format string.
        /// </summary>
        private bool _passFailResultRequiresVolume;

        /// <summary>
        /// The <see cref="PassFailResultRequiresEnvelopeArea" /> property's name.
        /// </summary>
        public const string PassFailResultRequiresEnvelopeAreaPropertyName = "PassFailResultRequiresEnvelopeArea";

        /// <summary>
        /// The <see cref="PassFailResultRequiresEnvelopeArea" /> property's format string.
        /// </summary>
        private bool _passFailResultRequiresEnvelopeArea;

        /// <summary>
        /// The <see cref="PassFailDeterminerHeader" /> property's name.
        /// </summary>
        public const string PassFailDeterminerHeaderPropertyName = "PassFailDeterminerHeader";

        /// <summary>
        /// A plain auto property: bound views are not notified when it changes.
        /// </summary>
        public bool IsPassFailComplianceRequired { get; set; } = false;

        /// <summary>
        /// The <see cref="PassFailParametersTitleText" /> property's name.
        /// </summary>
        public const string PassFailParametersTitleTextPropertyName = "PassFailParametersTitleText";

        /// <summary>
        /// The <see cref="ConditionedFloorArea" /> property's name.
        /// </summary>
        public const string ConditionedFloorAreaPropertyName = "ConditionedFloorArea";

        /// <summary>
        /// The <see cref="ConditionedFloorAreaHeader" /> property's name.
        /// </summary>
        public const string ConditionedFloorAreaHeaderPropertyName = "ConditionedFloorAreaHeader";

        /// <summary>
        /// The <see cref="TestedAreaVolume" /> property's name.
        /// </summary>
        public const string TestedAreaVolumePropertyName = "TestedAreaVolume";

        /// <summary>
        /// The <see cref="TestedAreaVolumeHeader" /> property's name.
        /// </summary>
        public const string TestedAreaVolumeHeaderPropertyName = "TestedAreaVolumeHeader";

        /// <summary>
        /// The <see cref="TestedEnvelopeArea" /> property's name.
        /// </summary>
        public const string TestedEnvelopeAreaPropertyName = "TestedEnvelopeArea";

        /// <summary>
        /// The <see cref="TestedEnvelopeAreaHeader" /> property's name.
        /// </summary>
        public const string TestedEnvelopeAreaHeaderPropertyName = "TestedEnvelopeAreaHeader";

        /// <summary>
        /// The <see cref="AirPermeabilityHeader" /> property's name.
        /// </summary>
        public const string AirPermeabilityHeaderPropertyName = "AirPermeabilityHeader";

        /// <summary>
        /// The <see cref="TestPassMaxAmount" /> property's name.
        /// </summary>
        public const string TestPassMaxAmountPropertyName = "TestPassMaxAmount";

        /// <summary>
        /// The <see cref="TestPassCheckAmount" /> property's name.
        /// </summary>
        public const string TestPassCheckAmountPropertyName = "TestPassCheckAmount";

        /// <summary>
        /// The <see cref="NewTestHasPassFailCriteria" /> property's name.
        /// </summary>
        public const string NewTestHasPassFailCriteriaPropertyName = "NewTestHasPassFailCriteria";

        /// <summary>
        /// The <see cref="NewTestHasPassFailCriteria" /> property's format string.
        /// </summary>
        private bool _newTestHasPassFailCriteria;

        /// <summary>
        /// The <see cref="SelectedClimateZone" /> property's name.
        /// </summary>
        public const string SelectedClimateZonePropertyName = "SelectedClimateZone";

        /// <summary>
        /// The <see cref="SelectedGaugeLocation" /> property's name.
        /// </summary>
        public const string SelectedGaugeLocationPropertyName = "SelectedGaugeLocation";

        /// <summary>
        /// The <see cref="SelectedGaugeLocation" /> property's format string.
        /// </summary>
        private DisplayGaugeLocation _selectedGaugeLocation;

        /// <summary>
        /// The <see cref="TestFanInstallLocation" /> property's name.
        /// </summary>
        public const string TestFanInstallLocationPropertyName = "TestFanInstallLocation";

        /// <summary>
        /// The <see cref="TestFanInstallLocation" /> property's format string.
        /// </summary>
        private DisplayTestFanLocation _testFanInstallLocation;

        /// <summary>
        /// The <see cref="NumberOfStories" /> property's name.
        /// </summary>
        public const string NumberOfStoriesPropertyName = "NumberOfStories";

        /// <summary>
        /// The <see cref="TestPressurizationType" /> property's name.
        /// </summary>
        public const string TestPressurizationTypePropertyName = "TestPressurizationType";

        /// <summary>
        /// The <see cref="TestPressurizationType" /> property's format string.
        /// </summary>
        private DisplayTestPressurizationType _testPressurizationType;

        /// <summary>
        /// The <see cref="ShowTestDirection" /> property's format string.
        /// </summary>
        private bool _showTestDirection;

        /// <summary>
        /// The <see cref="CondenserCoolingCapacity" /> property's name.
        /// </summary>
        public const string CondenserCoolingCapacityPropertyName = "CondenserCoolingCapacity";

        /// <summary>
        /// The <see cref="HeatingCapacity" /> property's name.
        /// </summary>
        public const string HeatingCapacityPropertyName = "HeatingCapacity";

        /// <summary>
        /// The <see cref="MeasuredAhuAirFlow" /> property's name.
        /// </summary>
        public const string MeasuredAhuAirFlowPropertyName = "MeasuredAhuAirFlow";

        /// <summary>
        /// The <see cref="DuctLeakageFactor" /> property's name.
        /// </summary>
        public const string DuctLeakageFactorPropertyName = "DuctLeakageFactor";

        /// <summary>
        /// The <see cref="DuctLeakageAllowed" /> property's name.
        /// </summary>
        public const string DuctLeakageAllowedPropertyName = "DuctLeakageAllowed";

        /// <summary>
        /// The <see cref="DuctTestCondition" /> property's name.
        /// </summary>
        public const string DuctTestConditionPropertyName = "DuctTestCondition";

        /// <summary>
        /// The <see cref="DuctTestCondition" /> property's format string.
        /// </summary>
        private string _ductTestCondition;

        /// <summary>
        /// The <see cref="DuctTestMethod" /> property's name.
        /// </summary>
        public const string DuctTestMethodPropertyName = "DuctTestMethod";

        /// <summary>
        /// The <see cref="DuctTestMethod" /> property's format string.
        /// </summary>
        private string _ductTestMethod;

        /// <summary>
        /// The <see cref="DuctTestAirflowMethod" /> property's name.
        /// </summary>
        public const string DuctTestAirflowMethodPropertyName = "DuctTestAirflowMethod";

        /// <summary>
        /// The <see cref="DuctTestAirflowMethod" /> property's format string.
        /// </summary>
        private string _ductTestAirflowMethod;

        /// <summary>
        /// The <see cref="DuctTestComplianceCategory" /> property's name.
        /// </summary>
        public const string DuctTestComplianceCategoryPropertyName = "DuctTestComplianceCategory";

        /// <summary>
        /// The <see cref="DuctTestComplianceCategory" /> property's format string.
        /// </summary>
        private string _ductTestComplianceCategory;

        /// <summary>
        /// The <see cref="Title24BuildingType" /> property's name.
        /// </summary>
        public const string Title24BuildingTypePropertyName = "Title24BuildingType";

        /// <summary>
        /// The <see cref="Title24BuildingType" /> property's format string.
        /// </summary>
        private string _title24BuildingType;

        /// <summary>
        /// The <see cref="Title24CodeStandard" /> property's name.
        /// </summary>
        public const string Title24CodeStandardPropertyName = "Title24CodeStandard";

        /// <summary>
        /// The <see cref="Title24CodeStandard" /> property's format string.
        /// </summary>
        private string _title24CodeStandard;

        /// <summary>
        /// The <see cref="AttmaBuildingUse" /> property's name.
        /// </summary>
        public const string AttmaBuildingUsePropertyName = "AttmaBuildingUse";

        /// <summary>
        /// The <see cref="AttmaBuildingUse" /> property's format string.
        /// </summary>
        private AttmaBuildingUse _attmaBuildingUse;

        /// <summary>
        /// Name constants for properties declared with the ATTMA fields. They must match the
        /// property names exactly, or notifications will not reach bindings.
        /// </summary>
        public const string AttmaLegalPlotNumberPropertyName = "AttmaLegalPlotNumber";
        public const string AttmaUniquePropertyIdPropertyName = "AttmaUniquePropertyId";

        /// <summary>
        /// The <see cref="AttmaTestMethod" /> property's name.
        /// </summary>
        public const string AttmaTestMethodPropertyName = "AttmaTestMethod";

        /// <summary>
        /// The <see cref="AttmaTestMethod" /> property's format string.
        /// </summary>
        private AttmaTestMethod _attmaTestMethod;

        /// <summary>
        /// The <see cref="ISOTestMethod" /> property's name.
        /// </summary>
        public const string ISOTestMethodPropertyName = "ISOTestMethod";

        /// <summary>
        /// The <see cref="ISOTestMethod" /> property's format string.
        /// </summary>
        private ISOTestMethod _iSOTestMethod;

        /// <summary>
        /// The <see cref="OverallBuildingMeasurementAccuracy" /> property's name.
        /// </summary>
        public const string OverallBuildingMeasurementAccuracyPropertyName = "OverallBuildingMeasurementAccuracy";

        /// <summary>
        /// The <see cref="BuildingEnvelopeAreaAccuracy" /> property's name.
        /// </summary>
        public const string BuildingEnvelopeAreaAccuracyyPropertyName = "BuildingEnvelopeAreaAccuracy";

        /// <summary>
        /// The <see cref="BuildingFloorAreaAccuracy" /> property's name.
        /// </summary>
        public const string BuildingFloorAreaAccuracyPropertyName = "BuildingFloorAreaAccuracy";

        /// <summary>
        /// The <see cref="BuildingVolumeAccuracy" /> property's name.
        /// </summary>
        public const string BuildingVolumeAccuracyPropertyName = "BuildingVolumeAccuracy";

        /// <summary>
        /// The <see cref="NewTestRequiresBuildingDimensions" /> property's name.
        /// </summary>
        public const string NewTestRequiresBuildingDimensionsPropertyName = "NewTestRequiresBuildingDimensions";

        /// <summary>
        /// The <see cref="NewTestRequiresBuildingDimensions" /> property's format string.
        /// </summary>
        private bool _newTestRequiresBuildingDimensions;

        /// <summary>
        /// Name of the <see cref="ChannelADisplayUnits"/> property.
        /// </summary>
        public const string ChannelADisplayUnitsPropertyName = "ChannelADisplayUnits";

        /// <summary>
        /// Name of the <see cref="ChannelBDisplayUnits"/> property.
        /// </summary>
        public const string ChannelBDisplayUnitsPropertyName = "ChannelBDisplayUnits";

        /// <summary>
        /// Not notified on change, so views will not refresh from it automatically.
        /// </summary>
        public Units PreviouslySetFlowPerAreaUnits { get; set; }

        #endregion //Fields

        #region Properties

        /// <summary>
        /// The navigation service used by the page commands.
        /// </summary>
        private readonly IRcloudNavigationService _navigationService;

        [JsonIgnore, XmlIgnore]
        public List<string> Title24BuildingTypes => _title24BuildingTypes;

        [JsonIgnore, XmlIgnore]
        public ObservableCollection<string> DuctTestConditionList => _ductTestConditionList;

        [JsonIgnore, XmlIgnore]
        public List<string> DuctTestComplianceCategoryList => _ductTestComplianceCategoryList;

        [JsonIgnore, XmlIgnore]
        public List<string> DuctTestAirFlowMethodList => _ductTestAirFlowMethodList;

        [JsonIgnore, XmlIgnore]
        public List<string> DuctTestMethodList => _ductTestMethodList;

        [JsonIgnore, XmlIgnore]
        public List<string> Title24CodeStandards => _title24CodeStandards;

        [JsonIgnore, XmlIgnore]
        public List<ClimateZone> ClimateZones => _climateZones;

        [JsonIgnore, XmlIgnore]
        public List<AttmaBuildingUse> AttmaBuildingUses => _attmaBuildingUses;

        [JsonIgnore, XmlIgnore]
        public List<AttmaTestMethod> AttmaTestMethods => _attmaTestMethods;

        [JsonIgnore, XmlIgnore]
        public List<ISOTestMethod> ISOTestMethods => _isoTestMethods;

        [JsonIgnore, XmlIgnore]
        public List<DisplayGaugeLocation> GaugeLocations => _gaugeLocations;

        [JsonIgnore, XmlIgnore]
        public List<DisplayTestFanLocation> FanLocations => _fanLocations;

        /// <summary>
        /// Unlike the neighbouring lists, this has no JsonIgnore or XmlIgnore, so the validation
        /// errors are included when the view model is serialized.
        /// </summary>
        public ObservableCollection<string> ComplianceValidationErrors => _complianceValidationErrors;

        [JsonIgnore, XmlIgnore]
        public List<DisplayTestPressurizationType> TestPressurizationTypes => _testPressurizationTypes;

        /// <summary>
        /// Read through App.AppStrings on every access, so it reflects whatever string set is
        /// loaded at that moment.
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public TestStrings VMStrings => App.AppStrings.AutoTest;

        [JsonIgnore, XmlIgnore]
        public ButtonAndDialogStrings DialogStrings => App.AppStrings.ButtonsAndDialogs;

        [JsonIgnore, XmlIgnore]
        public ErrorStrings ErrorStrings => App.AppStrings.Errors;

        [JsonIgnore, XmlIgnore]
        public TemplateStrings TemplateStrings => App.AppStrings.Template;

        [JsonIgnore, XmlIgnore]
        public TestSetupStrings TestSetupStrings => App.AppStrings.TestSetup;

        /// <summary>
        /// Resolved from the locator on each access, not cached in this instance.
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public TestLocationViewModel TestLocationVM => App.Locator.TestLocation;

        /// <summary>
        /// The AutoTestTemplate property
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public RcloudTestTemplate AutoTestTemplate
        {
            get => _autoTestTemplate;
            // There is no equality check, so assigning the same template again still runs
            // AutoTestTemplateChanged and raises the notification. The change handler runs before
            // the notification is queued, so listeners see the state it sets up.
            set
            {
                _autoTestTemplate = value;
                AutoTestTemplateChanged(value);
                // CheckBeginInvokeOnUI runs at once when already on the UI thread; otherwise it
                // posts the call. Off the UI thread, listeners may be told after this setter has
                // returned.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(AutoTestTemplatePropertyName);
                });
            }
        }

    /// <summary>
    /// The <see cref="SelectedTemplateEnclosureType" /> property's format string.
    /// </summary>
    [JsonIgnore, XmlIgnore]
        public TemplateEnclosureType SelectedTemplateEnclosureType
        {
            get =>  _selectedTemplateEnclosureType;
            set
            {
                // The equality check stops repeat notifications when the same enclosure type is
                // assigned again.
                if (_selectedTemplateEnclosureType == value)
                {
                    return;
                }
                _selectedTemplateEnclosureType = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(SelectedTemplateEnclosureTypePropertyName);
                });
            }
        }

        /// <summary>
        /// The <see cref="SelectedTemplateStandard" /> property's format string.
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public TemplateStandard SelectedTemplateStandard
        {
            get => _selectedTemplateStandard;
            set
            {
                if (_selectedTemplateStandard == value)
                {
                    return;
                }
                _selectedTemplateStandard = value;
                // The change handler runs before the notification is queued, so anything it
                // updates is ready when the view reacts.
                SelectedTemplateStandardChanged(_selectedTemplateStandard);
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(SelectedTemplateStandardPropertyName);
                });
            }
        }

        /// <summary>
        /// The <see cref="SelectedTemplateStandardVariant" /> property's format string.
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public TemplateStandardVariant SelectedTemplateStandardVariant
        {
            get => _selectedTemplateStandardVariant;
            set
            {
                if (_selectedTemplateStandardVariant == value)
                {
                    return;
                }
                _selectedTemplateStandardVariant = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(SelectedTemplateStandardVariantPropertyName);
                });
            }
        }

        /// <summary>
        /// The <see cref="SelectedPassFailDeterminer" /> property's format string.
        /// </summary>
        public PassFailDeterminerChoice SelectedPassFailDeterminer
        {
            get => _selectedPassFailDeterminer;
            set
            {
                if (_selectedPassFailDeterminer == value)
                {
                    return;
                }
                _selectedPassFailDeterminer = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(SelectedPassFailDeterminerPropertyName);
                });
            }
        }

        /// <summary>
        /// The <see cref="SelectedPassFailResultUnit" /> property's format string.
        /// </summary>
        public PassFailResultUnit SelectedPassFailResultUnit
        {
            get => _selectedPassFailResultUnit;
            set
            {
                if (_selectedPassFailResultUnit == value)
                {
                    return;
                }
                _selectedPassFailResultUnit = value;
                // The change handler runs before the notification. Unlike the dispatched setters,
                // the notification here is raised directly on the calling thread.
                SelectedPassFailResultUnitChanged(value);
                // Raised synchronously, so this setter should be called from the UI thread when
                // views are bound to it.
                RaisePropertyChanged(SelectedPassFailResultUnitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="PassFailDeterminerChoices" /> property's format string.
        /// </summary>
        public List<PassFailDeterminerChoice> PassFailDeterminerChoices
        {
            get => _passFailDeterminerChoices;
            set
            {
                if (_passFailDeterminerChoices == value)
                {
                    return;
                }
                _passFailDeterminerChoices = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(PassFailDeterminerChoicesPropertyName);
                });
            }
        }

        /// <summary>
        /// The <see cref="PassFailResultUnitChoices" /> property's format string.
        /// </summary>
        public List<PassFailResultUnit> PassFailResultUnitChoices
        {
            get => _passFailResultUnitChoices;
            set
            {
                if (_passFailResultUnitChoices == value)
                {
                    return;
                }
                _passFailResultUnitChoices = value;
                // Raised directly, not through the dispatcher, so the setter should run on the UI
                // thread.
                RaisePropertyChanged(PassFailResultUnitChoicesPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="PassFailResultRequiresFloorArea" /> property's format string.
        /// </summary>
        public bool PassFailResultRequiresFloorArea
        {
            get => _passFailResultRequiresFloorArea;
            set
            {
                if (_passFailResultRequiresFloorArea == value)
                {
                    return;
                }
                _passFailResultRequiresFloorArea = value;
                RaisePropertyChanged(PassFailResultRequiresFloorAreaPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="PassFailResultRequiresVolume" /> property's format string.
        /// </summary>
        public bool PassFailResultRequiresVolume
        {
            get => _passFailResultRequiresVolume;
            set
            {
                if (_passFailResultRequiresVolume == value)
                {
                    return;
                }
                _passFailResultRequiresVolume = value;
                RaisePropertyChanged(PassFailResultRequiresVolumePropertyName);
            }
        }

        /// <summary>
        /// The <see cref="PassFailResultRequiresEnvelopeArea" /> property's format string.
        /// </summary>
        public bool PassFailResultRequiresEnvelopeArea
        {
            get => _passFailResultRequiresEnvelopeArea;
            set
            {
                if (_passFailResultRequiresEnvelopeArea == value)
                {
                    return;
                }
                _passFailResultRequiresEnvelopeArea = value;
                RaisePropertyChanged(PassFailResultRequiresEnvelopeAreaPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="PassFailDeterminerHeader" /> property's format string.
        /// </summary>
        public string PassFailDeterminerHeader
        {
            get => _passFailDeterminerHeader;
            set
            {
                if (_passFailDeterminerHeader == value)
                {
                    return;
                }
                _passFailDeterminerHeader = value;
                RaisePropertyChanged(PassFailDeterminerHeaderPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="PassFailParametersTitleText" /> property's format string.
        /// </summary>
        public string PassFailParametersTitleText
        {
            get => _passFailParametersTitleText;
            set
            {
                if (_passFailParametersTitleText == value)
                {
                    return;
                }
                _passFailParametersTitleText = value;
                RaisePropertyChanged(PassFailParametersTitleTextPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="ConditionedFloorArea" /> property's format string.
        /// </summary>
        public string ConditionedFloorArea
        {
            get => _conditionedFloorArea;
            set
            {
                // Strings are compared by value, so retyping the same text triggers no
                // recalculation.
                if (_conditionedFloorArea == value)
                {
                    return;
                }
                _conditionedFloorArea = value;
                // The notification goes out before the recalculation, so bound views update even
                // when no duct leakage is calculated.
                RaisePropertyChanged(ConditionedFloorAreaPropertyName);

                // Recalculates only for a duct enclosure on a Title 24 template. With no template
                // or another enclosure type, the floor area is stored and nothing else changes.
                if (this.AutoTestTemplate != null && this.AutoTestTemplate.EnclosureType == EnclosureType.Duct && AutoTestTemplate.IsTitle24Template())
                {
                    // The factor is recomputed before the allowed amount, so the allowed amount
                    // uses the factor derived from the new floor area.
                    CalculateTitle24DuctLeakageFactor();
                    CalculateTitle24DuctLeakageAllowed();
                }
            }
        }

        /// <summary>
        /// The <see cref="ConditionedFloorAreaHeader" /> property's format string.
        /// </summary>
        public string ConditionedFloorAreaHeader
        {
            get => _conditionedFloorAreaHeader;
            set
            {
                if (_conditionedFloorAreaHeader == value)
                {
                    return;
                }
                _conditionedFloorAreaHeader = value;
                RaisePropertyChanged(ConditionedFloorAreaHeaderPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="TestedAreaVolume" /> property's format string.
        /// </summary>
        public string TestedAreaVolume
        {
            get => _testedAreaVolume;
            set
            {
                if (_testedAreaVolume == value)
                {
                    return;
                }
                _testedAreaVolume = value;
                RaisePropertyChanged(TestedAreaVolumePropertyName);
            }
        }

        /// <summary>
        /// The <see cref="TestedAreaVolumeHeader" /> property's format string.
        /// </summary>
        public string TestedAreaVolumeHeader
        {
            get => _testedAreaVolumeHeader;
            set
            {
                if (_testedAreaVolumeHeader == value)
                {
                    return;
                }
                _testedAreaVolumeHeader = value;
                RaisePropertyChanged(TestedAreaVolumeHeaderPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="TestedEnvelopeArea" /> property's format string.
        /// </summary>
        public string TestedEnvelopeArea
        {
            get => _testedEnvelopeArea;
            set
            {
                if (_testedEnvelopeArea == value)
                {
                    return;
                }
                _testedEnvelopeArea = value;
                RaisePropertyChanged(TestedEnvelopeAreaPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="TestedEnvelopeAreaHeader" /> property's format string.
        /// </summary>
        public string TestedEnvelopeAreaHeader
        {
            get => _testedEnvelopeAreaHeader;
            set
            {
                if (_testedEnvelopeAreaHeader == value)
                {
                    return;
                }
                _testedEnvelopeAreaHeader = value;
                RaisePropertyChanged(TestedEnvelopeAreaHeaderPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="AirPermeabilityHeader" /> property's format string.
        /// </summary>
        public string AirPermeabilityHeader
        {
            get => _airPermeabilityHeader;
            set
            {
                if (_airPermeabilityHeader == value)
                {
                    return;
                }
                _airPermeabilityHeader = value;
                RaisePropertyChanged(AirPermeabilityHeaderPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="TestPassMaxAmount" /> property's format string.
        /// </summary>
        public string TestPassMaxAmount
        {
            get => _testPassMaxAmount;
            set
            {
                if (_testPassMaxAmount == value)
                {
                    return;
                }
                _testPassMaxAmount = value;

                // Dispatched to the UI thread, because this value may be set from background work.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(TestPassMaxAmountPropertyName);
                });
            }
        }

        /// <summary>
        /// The <see cref="TestPassCheckAmount" /> property's format string.
        /// </summary>
        public string TestPassCheckAmount
        {
            get => _testPassCheckAmount;
            set
            {
                if (_testPassCheckAmount == value)
                {
                    return;
                }
                _testPassCheckAmount = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(TestPassCheckAmountPropertyName);
                });
            }
        }

        /// <summary>
        /// The <see cref="NewTestHasPassFailCriteria" /> property's format string.
        /// </summary>
        public bool NewTestHasPassFailCriteria
        {
            get => _newTestHasPassFailCriteria;
            set
            {
                // Setting the same value returns early, so no redundant UI notification is queued.
                if (_newTestHasPassFailCriteria == value)
                {
                    return;
                }
                _newTestHasPassFailCriteria = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(NewTestHasPassFailCriteriaPropertyName);
                });
            }
        }

        /// <summary>
        /// The <see cref="SelectedClimateZone" /> property's format string.
        /// </summary>
        public ClimateZone SelectedClimateZone
        {
            get => _selectedClimateZone;
            set
            {
                if (_selectedClimateZone == value)
                {
                    return;
                }
                _selectedClimateZone = value;
                // Unlike most setters here, the notification is raised before the change handler
                // runs. Listeners therefore see the new zone before any state the handler derives
                // from it.
                RaisePropertyChanged(SelectedClimateZonePropertyName);
                // Runs only when the zone actually changes. Assigning the same instance returns
                // early above.
                SelectedClimateZoneChanged(value);
            }
        }

        /// <summary>
        /// The <see cref="SelectedGaugeLocation" /> property's format string.
        /// </summary>
        public DisplayGaugeLocation SelectedGaugeLocation
        {
            get => _selectedGaugeLocation;
            set
            {
                if (_selectedGaugeLocation == value)
                {
                    return;
                }
                // Notified directly on the calling thread, unlike the fan location, which is
                // dispatched.
                _selectedGaugeLocation = value;
                RaisePropertyChanged(SelectedGaugeLocationPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="TestFanInstallLocation" /> property's format string.
        /// </summary>
        public DisplayTestFanLocation TestFanInstallLocation
        {
            get => _testFanInstallLocation;
            set
            {
                if (_testFanInstallLocation == value)
                {
                    return;
                }
                // Dispatched to the UI thread, so it may be set from a background thread.
                _testFanInstallLocation = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(TestFanInstallLocationPropertyName);
                });
            }
        }

        /// <summary>
        /// The <see cref="NumberOfStories" /> property's format string.
        /// </summary>
        public int? NumberOfStories
        {
            get => _numberOfStories;
            set
            {
                // There is no equality check, so every assignment raises a notification, even when
                // the value is the same or null.
                _numberOfStories = value;
                RaisePropertyChanged(NumberOfStoriesPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="TestPressurizationType" /> property's format string.
        /// </summary>
        public DisplayTestPressurizationType TestPressurizationType
        {
            get => _testPressurizationType;
            set
            {
                // There is no equality check, so every assignment, including the same value,
                // queues a UI notification.
                _testPressurizationType = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(TestPressurizationTypePropertyName);
                });
            }
        }

        /// <summary>
        /// The <see cref="ShowTestDirection" /> property's format string.
        /// </summary>
        public bool ShowTestDirection
        {
            get => _showTestDirection;
            set
            {
                if (_showTestDirection == value)
                {
                    return;
                }
                _showTestDirection = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Uses nameof because this property has no name constant.
                    RaisePropertyChanged(nameof(ShowTestDirection));
                });
            }
        }

        /// <summary>
        /// The <see cref="CondenserCoolingCapacity" /> property's format string.
        /// </summary>
        public string CondenserCoolingCapacity
        {
            get => _condenserCoolingCapacity;
            set
            {
                if (_condenserCoolingCapacity == value)
                {
                    return;
                }
                _condenserCoolingCapacity = value;
                RaisePropertyChanged(CondenserCoolingCapacityPropertyName);
                // Called for every change of capacity, with no template check in this setter. Any
                // guard for non-Title-24 or non-duct templates has to live inside the calculation.
                CalculateTitle24DuctLeakageAllowed();
            }
        }

        /// <summary>
        /// The <see cref="HeatingCapacity" /> property's format string.
        /// </summary>
        public string HeatingCapacity
        {
            get => _heatingCapacity;
            set
            {
                if (_heatingCapacity == value)
                {
                    return;
                }
                _heatingCapacity = value;
                RaisePropertyChanged(HeatingCapacityPropertyName);
                // Recalculates the allowed leakage from the new heating capacity, with no template
                // check in this setter.
                CalculateTitle24DuctLeakageAllowed();
            }
        }

        /// <summary>
        /// The <see cref="MeasuredAhuAirFlow" /> property's format string.
        /// </summary>
        public string MeasuredAhuAirFlow
        {
            get => _measuredAhuAirFlow;
            set
            {
                if (_measuredAhuAirFlow == value)
                {
                    return;
                }
                _measuredAhuAirFlow = value;
                RaisePropertyChanged(MeasuredAhuAirFlowPropertyName);
                // Recalculates the allowed leakage from the new airflow, with no template check in
                // this setter.
                CalculateTitle24DuctLeakageAllowed();
            }
        }

        /// <summary>
        /// The <see cref="DuctLeakageFactor" /> property's format string.
        /// </summary>
        public string DuctLeakageFactor
        {
            get => _ductLeakageFactor;
            set
            {
                if (_ductLeakageFactor == value)
                {
                    return;
                }
                _ductLeakageFactor = value;
                RaisePropertyChanged(DuctLeakageFactorPropertyName);
                // A new factor changes the allowed leakage, so it is recalculated here. If the
                // factor calculation assigns this property, this setter also triggers the allowed
                // calculation, and the equality check stops repeats when the value is unchanged.
                CalculateTitle24DuctLeakageAllowed();
            }
        }

        /// <summary>
        /// The <see cref="DuctLeakageAllowed" /> property's format string.
        /// </summary>
        public string DuctLeakageAllowed
        {
            get => _ductLeakageAllowed;
            set
            {
                if (_ductLeakageAllowed == value)
                {
                    return;
                }
                _ductLeakageAllowed = value;
                // Only notifies. Setting the allowed amount triggers no further calculation, which
                // ends the recalculation chain here.
                RaisePropertyChanged(DuctLeakageAllowedPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="DuctTestCondition" /> property's format string.
        /// </summary>
        public string DuctTestCondition
        {
            get => _ductTestCondition;
            set
            {
                if (_ductTestCondition == value)
                {
                    return;
                }
                _ductTestCondition = value;
                RaisePropertyChanged(DuctTestConditionPropertyName);
                // The test condition feeds the leakage factor. The allowed amount follows only if
                // the factor calculation changes DuctLeakageFactor.
                CalculateTitle24DuctLeakageFactor();
            }
        }

        /// <summary>
        /// The <see cref="DuctTestMethod" /> property's format string.
        /// </summary>
        public string DuctTestMethod
        {
            get => _ductTestMethod;
            set
            {
                if (_ductTestMethod == value)
                {
                    return;
                }
                _ductTestMethod = value;
                RaisePropertyChanged(DuctTestMethodPropertyName);
                // The test method feeds the leakage factor, not the allowed amount directly.
                CalculateTitle24DuctLeakageFactor();
            }
        }

        /// <summary>
        /// The <see cref="DuctTestAirflowMethod" /> property's format string.
        /// </summary>
        public string DuctTestAirflowMethod
        {
            get => _ductTestAirflowMethod;
            set
            {
                if (_ductTestAirflowMethod == value)
                {
                    return;
                }
                _ductTestAirflowMethod = value;
                RaisePropertyChanged(DuctTestAirflowMethodPropertyName);
                // The airflow method feeds the allowed amount directly, not the factor.
                CalculateTitle24DuctLeakageAllowed();
            }
        }

        /// <summary>
        /// The <see cref="DuctTestComplianceCategory" /> property's format string.
        /// </summary>
        public string DuctTestComplianceCategory
        {
            get => _ductTestComplianceCategory;
            set
            {
                if (_ductTestComplianceCategory == value)
                {
                    return;
                }
                // The notification is raised before the handler and the recalculation, so the view
                // shows the new category first.
                _ductTestComplianceCategory = value;
                RaisePropertyChanged(DuctTestComplianceCategoryPropertyName);
                // The category handler runs before the factor is recalculated, so the factor uses
                // whatever state the handler sets.
                DuctTestComplianceCategoryChanged(value);
                CalculateTitle24DuctLeakageFactor();
            }
        }

        /// <summary>
        /// The <see cref="Title24BuildingType" /> property's format string.
        /// </summary>
        public string Title24BuildingType
        {
            get => _title24BuildingType;
            set
            {
                if (_title24BuildingType == value)
                {
                    return;
                }
                // The same order applies as for the compliance category: notify, then handler,
                // then factor.
                _title24BuildingType = value;
                RaisePropertyChanged(Title24BuildingTypePropertyName);
                // The building type handler runs before the factor is recalculated, so the factor
                // sees its changes.
                Title24BuildingTypeChanged(value);
                CalculateTitle24DuctLeakageFactor();
            }
        }

        /// <summary>
        /// The <see cref="Title24CodeStandard" /> property's format string.
        /// </summary>
        public string Title24CodeStandard
        {
            get => _title24CodeStandard;
            set
            {
                if (_title24CodeStandard == value)
                {
                    return;
                }
                _title24CodeStandard = value;
                RaisePropertyChanged(Title24CodeStandardPropertyName);
                // The code standard feeds the leakage factor.
                CalculateTitle24DuctLeakageFactor();
            }
        }

        /// <summary>
        /// The <see cref="AttmaBuildingUse" /> property's format string.
        /// </summary>
        public AttmaBuildingUse AttmaBuildingUse
        {
            get => _attmaBuildingUse;
            set
            {
                if (_attmaBuildingUse == value)
                {
                    return;
                }
                // Only notifies. The building use does not feed any leakage calculation in this
                // setter.
                _attmaBuildingUse = value;
                RaisePropertyChanged(AttmaBuildingUsePropertyName);
            }
        }

        #endregion //Properties
    }
}
