/*
 * Holds the state and navigation for setting up a new automated test. Field initializers and the
 * constructor set default selections and fill the option lists shown on the setup pages; the lists
 * cover Title 24 duct-test settings, climate zones, gauge locations, ATTMA building uses and
 * methods, ISO methods, fan locations and pressurization types. The constructor also binds relay
 * commands to the navigation methods and subscribes to template-change messages. The navigation
 * methods pass page keys to the injected navigation service. GoToTestView picks a test page from
 * the current template, and GoToTestLocationPage goes on only after compliance validation passes,
 * otherwise raising a popup request.
 */
using DM32SDK;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloud.Model;
using System;
using System.Collections.Generic;
using rCloud.Common;
using System.Collections.ObjectModel;
using RalraRio.Enums;
using rCloud.Services;
using AutoTestManagement;

namespace rCloud.ViewModel
{
    public partial class TestSetupViewModel : ViewModelBase
    {
        #region Member Variables


        double _percentMax = 100;

        /// <summary>
        /// Readonly only fixes the reference after construction; the constructor replaces this
        /// empty instance with a populated one, so anything holding the initializer's collection
        /// would miss the items.
        /// </summary>
        readonly ObservableCollection<string> _ductTestConditionList = new ObservableCollection<string>();
        /// <summary>
        /// The reference never changes after construction, so bindings to it stay valid while its
        /// items are added or cleared.
        /// </summary>
        readonly ObservableCollection<string> _complianceValidationErrors = new ObservableCollection<string>();

        /// <summary>
        /// Field initializers run before the constructor body, so this default is read from the
        /// app's static template data as soon as the view model is created.
        /// </summary>
        TemplateEnclosureType _selectedTemplateEnclosureType = rCloudMobile.Droid.App.TemplateData.TemplateTestTypes.BlowerDoor;

        /// <summary>
        /// Starts paired with the blower door enclosure default above, so the initial enclosure and
        /// standard selections match.
        /// </summary>
        TemplateStandard _selectedTemplateStandard = rCloudMobile.Droid.App.TemplateData.TemplateStandards.RESNETChapter8BlowerDoor;

        List<PassFailDeterminerChoice> _passFailDeterminerChoices = new List<PassFailDeterminerChoice>();

        List<PassFailResultUnit> _passFailResultUnitChoices = new List<PassFailResultUnit>();

        string _passFailDeterminerHeader = "";
        string _passFailParametersTitleText = "";

        string _conditionedFloorArea = string.Empty;
        string _conditionedFloorAreaHeader = string.Empty;
        string _testedAreaVolume = string.Empty;
        string _testedAreaVolumeHeader = "";
        string _testedEnvelopeArea = "";
        string _testedEnvelopeAreaHeader = "";
        string _airPermeabilityHeader = "";
        string _testPassMaxAmount = "";
        string _testPassCheckAmount = "";

        /// <summary>
        /// This placeholder (Undefined, labelled N/A) is overwritten in the constructor by the
        /// first entry of the climate zone list, so it is never what a fully constructed instance
        /// shows.
        /// </summary>
        ClimateZone _selectedClimateZone = new ClimateZone(EnumClimateZone.Undefined, rCloudMobile.Droid.App.AppStrings.AutoTest.NAWithSlash);

        /// <summary>
        /// Nullable so the field can hold no value; it starts at one story.
        /// </summary>
        int? _numberOfStories = 1;
        string _condenserCoolingCapacity = string.Empty;
        string _heatingCapacity = string.Empty;
        string _measuredAhuAirFlow = string.Empty;
        /// <summary>
        /// Both duct-leakage display strings start as N/A.
        /// </summary>
        string _ductLeakageFactor = "N/A";
        string _ductLeakageAllowed = "N/A";

        string _attmaLegalPlotNumber = "";

        string _attmaUniquePropertyId = "";

        string _overallBuildingMeasurementAccuracy = "";

        string _buildingEnvelopeAreaAccuracy = string.Empty;

        string _buildingFloorAreaAccuracy = string.Empty;

        string _buildingVolumeAccuracy = string.Empty;

        string _channelADisplayUnits = "";

        string _channelBDisplayUnits = "";



        #endregion


        #region Properties

        /// <summary>
        /// Every setter in this region follows one pattern: it returns early when the new value
        /// equals the stored one, so PropertyChanged fires only on a real change and bindings that
        /// write back the same value cause no extra notification.
        /// </summary>
        public string AttmaLegalPlotNumber
        {
            get
            {
                return _attmaLegalPlotNumber;
            }
            set
            {
                if (_attmaLegalPlotNumber == value)
                {
                    return;
                }

                _attmaLegalPlotNumber = value;
                RaisePropertyChanged(AttmaLegalPlotNumberPropertyName);
            }
        }

        public string AttmaUniquePropertyId
        {
            get
            {
                return _attmaUniquePropertyId;
            }
            set
            {
                if (_attmaUniquePropertyId == value)
                {
                    return;
                }

                _attmaUniquePropertyId = value;
                RaisePropertyChanged(AttmaUniquePropertyIdPropertyName);
            }
        }

        /// <summary>
        /// Equality here uses whatever == means for AttmaTestMethod. For a class without an
        /// operator overload that is reference identity, so a distinct object with the same method
        /// still raises PropertyChanged.
        /// </summary>
        public AttmaTestMethod AttmaTestMethod
        {
            get
            {
                return _attmaTestMethod;
            }
            set
            {
                if (_attmaTestMethod == value)
                {
                    return;
                }

                _attmaTestMethod = value;
                RaisePropertyChanged(AttmaTestMethodPropertyName);
            }
        }

        public ISOTestMethod ISOTestMethod
        {
            get
            {
                return _iSOTestMethod;
            }
            set
            {
                if (_iSOTestMethod == value)
                {
                    return;
                }

                _iSOTestMethod = value;
                RaisePropertyChanged(ISOTestMethodPropertyName);
            }
        }

        public string OverallBuildingMeasurementAccuracy
        {
            get
            {
                return _overallBuildingMeasurementAccuracy;
            }
            set
            {
                if (_overallBuildingMeasurementAccuracy == value)
                {
                    return;
                }

                _overallBuildingMeasurementAccuracy = value;
                RaisePropertyChanged(OverallBuildingMeasurementAccuracyPropertyName);
            }
        }

        public string BuildingEnvelopeAreaAccuracy
        {
            get
            {
                return _buildingEnvelopeAreaAccuracy;
            }
            set
            {
                if (_buildingEnvelopeAreaAccuracy == value)
                {
                    return;
                }

                _buildingEnvelopeAreaAccuracy = value;
                // The property-name constant is used exactly as named; the notification reaches
                // listeners only if that constant holds the text "BuildingEnvelopeAreaAccuracy".
                RaisePropertyChanged(BuildingEnvelopeAreaAccuracyyPropertyName);
            }
        }

        public string BuildingFloorAreaAccuracy
        {
            get
            {
                return _buildingFloorAreaAccuracy;
            }
            set
            {
                if (_buildingFloorAreaAccuracy == value)
                {
                    return;
                }

                _buildingFloorAreaAccuracy = value;
                RaisePropertyChanged(BuildingFloorAreaAccuracyPropertyName);
            }
        }

        public string BuildingVolumeAccuracy
        {
            get
            {
                return _buildingVolumeAccuracy;
            }
            set
            {
                if (_buildingVolumeAccuracy == value)
                {
                    return;
                }

                _buildingVolumeAccuracy = value;
                RaisePropertyChanged(BuildingVolumeAccuracyPropertyName);
            }
        }

        /// <summary>
        /// Unlike the string properties, this flag starts at the default for bool, false, unless it
        /// is set elsewhere.
        /// </summary>
        public bool NewTestRequiresBuildingDimensions
        {
            get
            {
                return _newTestRequiresBuildingDimensions;
            }
            set
            {
                if (_newTestRequiresBuildingDimensions == value)
                {
                    return;
                }

                _newTestRequiresBuildingDimensions = value;
                RaisePropertyChanged(NewTestRequiresBuildingDimensionsPropertyName);
            }
        }

        public string ChannelADisplayUnits
        {
            get
            {
                return _channelADisplayUnits;
            }
            set
            {
                if (_channelADisplayUnits == value)
                {
                    return;
                }

                _channelADisplayUnits = value;
                RaisePropertyChanged(ChannelADisplayUnitsPropertyName);
            }
        }

        public string ChannelBDisplayUnits
        {
            get
            {
                return _channelBDisplayUnits;
            }
            set
            {
                if (_channelBDisplayUnits == value)
                {
                    return;
                }

                _channelBDisplayUnits = value;
                RaisePropertyChanged(ChannelBDisplayUnitsPropertyName);
            }
        }

        #endregion

        /// <summary>
        /// The navigation service is stored first because every navigation command built below
        /// calls through it when executed.
        /// </summary>
        public TestSetupViewModel(IRcloudNavigationService navigationService)
        {
            _navigationService = navigationService;

            // Execute on the command starts the async dialog method and returns once that method
            // first yields. The rest of the dialog flow runs later, without the caller waiting for
            // it.
            ConfirmCancelTestCommand = new RelayCommand(async () => await ShowConfirmCancelTestDialogAsync());
            GoToNewTestSelectEnclosurePageCommand = new RelayCommand(GoToNewTestSelectEnclosurePage);
            GoToNewTestSelectStandardPageCommand = new RelayCommand(GoToNewTestSelectStandardPage);
            GoToNewTestSelectVariantPageCommand = new RelayCommand(GoToNewTestSelectStandardVariantPage);
            GoToNewTestSelectTestPointsPageCommand = new RelayCommand(GoToNewTestSelectTestPointsPage);
            GoToTestLocationPageCommand = new RelayCommand(GoToTestLocationPage);
            GoToTestViewCommand = new RelayCommand(GoToTestView);
            TemplateSelectionCompleteCommand = new RelayCommand(TemplateSelectionComplete);


            // Like the confirm command, this wraps an async method, so cancellation finishes after
            // Execute has returned.
            CancelTestCommand = new RelayCommand(async () => await CancelTestAsync());

            // Index 0 is SingleFamily, which becomes the default Title 24 building type further
            // down.
            _title24BuildingTypes = new List<string>
            {
                VMStrings.SingleFamily,
                VMStrings.MultiFamily
            };

            // Replaces the collection created by the field initializer; this assignment is allowed
            // on a readonly field only inside a constructor.
            _ductTestConditionList = new ObservableCollection<string>
            {
                VMStrings.Title24.TestFinal,
                VMStrings.Title24.TestRoughInAHU,
                VMStrings.Title24.TestRoughInNoAHU
            };

            _ductTestComplianceCategoryList = new List<string>
            {
                VMStrings.New,
                VMStrings.Title24.Replacement,
                VMStrings.Title24.Alteration
            };

            // The default airflow method is first, matching the default duct-test airflow method
            // assigned below.
            _ductTestAirFlowMethodList = new List<string>
            {
                VMStrings.Title24.DefaultAirflowMethod,
                VMStrings.Title24.CoolingSystemMethod,
                VMStrings.Title24.HeatingSystemMethod,
                VMStrings.Title24.MeasuredAirflowMethod
            };

            _ductTestMethodList = new List<string>
            {
                VMStrings.Title24.TotalLeakage
            };

            _title24CodeStandards = new List<string>
            {
                VMStrings.TwentyThirteen,
                VMStrings.TwentySixteen
            };

            // Zones One to Eight in order, each labelled with its digit; index 0 (zone One) is
            // used as the starting selection.
            _climateZones = new List<ClimateZone>
            {
                new ClimateZone(EnumClimateZone.One, "1"),
                new ClimateZone(EnumClimateZone.Two, "2"),
                new ClimateZone(EnumClimateZone.Three, "3"),
                new ClimateZone(EnumClimateZone.Four, "4"),
                new ClimateZone(EnumClimateZone.Five, "5"),
                new ClimateZone(EnumClimateZone.Six, "6"),
                new ClimateZone(EnumClimateZone.Seven, "7"),
                new ClimateZone(EnumClimateZone.Eight, "8"),
            };

            _gaugeLocations = new List<DisplayGaugeLocation>
            {
                new DisplayGaugeLocation(EnumGaugeLocation.Inside, VMStrings.Inside),
                new DisplayGaugeLocation(EnumGaugeLocation.Outside, VMStrings.Outside),
            };

            _attmaBuildingUses = new List<AttmaBuildingUse>
            {
                new AttmaBuildingUse(EnumBuildingUse.Commercial, VMStrings.Commercial),
                new AttmaBuildingUse(EnumBuildingUse.Residential, VMStrings.Residential),
            };

            _attmaTestMethods = new List<AttmaTestMethod>
            {
                new AttmaTestMethod(EnumATTMATestMethod.MethodA, VMStrings.MethodA),
                new AttmaTestMethod(EnumATTMATestMethod.MethodB, VMStrings.MethodB),
                new AttmaTestMethod(EnumATTMATestMethod.MethodC, VMStrings.MethodC),
            };

            _isoTestMethods = new List<ISOTestMethod>
            {
                new ISOTestMethod(EnumISOTestMethod.Method1, VMStrings.Method1),
                new ISOTestMethod(EnumISOTestMethod.Method2, VMStrings.Method2),
                new ISOTestMethod(EnumISOTestMethod.Method3, VMStrings.Method3),
            };

            // Unspecified comes first, so a new test starts with no fan location chosen.
            _fanLocations = new List<DisplayTestFanLocation>
            {
                new DisplayTestFanLocation(EnumTestFanLocation.Unspecified, TestSetupStrings.Unspecified),
                new DisplayTestFanLocation(EnumTestFanLocation.FrontDoor, TestSetupStrings.FrontDoor),
                new DisplayTestFanLocation(EnumTestFanLocation.BackDoor, TestSetupStrings.BackDoor),
                new DisplayTestFanLocation(EnumTestFanLocation.GarageDoor, TestSetupStrings.GarageDoor),
                new DisplayTestFanLocation(EnumTestFanLocation.Window, TestSetupStrings.Window),
                new DisplayTestFanLocation(EnumTestFanLocation.Other, TestSetupStrings.Other),
            };

            _testPressurizationTypes = new List<DisplayTestPressurizationType>
            {
                new DisplayTestPressurizationType(EnumTestPressurizationType.Depressurize, TestSetupStrings.Depressurize),
                new DisplayTestPressurizationType(EnumTestPressurizationType.Pressurize, TestSetupStrings.Pressurize),
            };

            // Defaults are written to backing fields rather than through properties, so no change
            // notifications fire while the view model is still being built.
            _ductTestCondition = VMStrings.Title24.TestFinal;
            _ductTestMethod = VMStrings.Title24.TotalLeakage;
            _ductTestAirflowMethod = VMStrings.Title24.DefaultAirflowMethod;
            _ductTestComplianceCategory = VMStrings.New;
            // Reads index 0 of the list built above, giving SingleFamily; the list must be filled
            // before this line or indexing would throw.
            _title24BuildingType = _title24BuildingTypes[0];
            _title24CodeStandard = VMStrings.TwentyThirteen;
            // This replaces the Undefined placeholder from the field initializer with zone One.
            _selectedClimateZone = _climateZones[0];
            // Called by hand because the field assignment above runs no setter code; it receives
            // zone One.
            SelectedClimateZoneChanged(_selectedClimateZone);
            _selectedGaugeLocation = _gaugeLocations[0];

            // ATTMA defaults are the first entries: Commercial use and Method A.
            _attmaBuildingUse = _attmaBuildingUses[0];
            _attmaTestMethod = _attmaTestMethods[0];

            // Fan location starts at Unspecified and pressurization at Depressurize, the first
            // entries of their lists.
            _testFanInstallLocation = _fanLocations[0];
            _testPressurizationType = _testPressurizationTypes[0];

            // Registration comes after all lists and defaults are set, so a template-change
            // message handled from now on finds them filled. Each such message sent through the
            // default messenger is passed to AutoTestTemplateChangedMessageReceived.
            Messenger.Default.Register<AutoTestTemplateChangedMessage>(this, (msg) => { AutoTestTemplateChangedMessageReceived(msg); });
            // Display-unit strings are set up before the validation fields that depend on the unit
            // set.
            InitDisplayUnitStrings();
            // Uses the unit set that is current when the view model is constructed; a later unit
            // change is not picked up by this call.
            SetUnitDependentValidationFields(DataManagement.UnitsManager.CurrentUnitSet);
        }

        void OnStartShowPopup(PopupEventArgsTarget target)
        {
            // The null-conditional call makes this a no-op when no view has subscribed, so no
            // popup appears and no exception is thrown.
            StartShowPopup?.Invoke(this, new PopupEventArgs(target));
        }

        internal void GoToNewTestSelectEnclosurePage()
        {
            // The string key is what the navigation service resolves to a page, so renaming a page
            // means changing this literal to match.
            _navigationService.NavigateTo("NewTestTemplateEnclosures");
        }

        internal void GoToNewTestSelectStandardPage()
        {
            _navigationService.NavigateTo("NewTestTemplateStandards");
        }

        internal void GoToNewTestSelectStandardVariantPage()
        {
            _navigationService.NavigateTo("NewTestTemplateVariants");
        }

        internal void GoToNewTestSelectTestPointsPage()
        {
            _navigationService.NavigateTo("NewTestTemplatePoints");
        }

        /// <summary>
        /// Chooses the test page from the current template and does nothing when no case matches.
        /// </summary>
        internal void GoToTestView()
        {
            string viewName = "";

            // The enclosure check runs first, so an exhaust-fan template always opens
            // ExhaustFanTest. For example, ExhaustFan with MultiPoint goes to ExhaustFanTest, not
            // MultiPointAutoTest.
            if (AutoTestTemplate.EnclosureType == EnclosureType.ExhaustFan)
            {
                viewName = "ExhaustFanTest";
            }
            else if (AutoTestTemplate.TestPointsType == TestPoints.SinglePoint)
            {
                // Only non-exhaust-fan templates reach the test-point checks, which map each
                // points type to its own page.
                viewName = "SinglePointAutoTest";
            }
            else if (AutoTestTemplate.TestPointsType == TestPoints.MultiPoint)
            {
                viewName = "MultiPointAutoTest";
            }
            else if (AutoTestTemplate.TestPointsType == TestPoints.RepeatedSinglePoint)
            {
                viewName = "RepeatedSinglePointAutoTest";
            }

            // An empty name means neither the enclosure nor any listed test-point type matched;
            // navigation is skipped rather than called with an empty key.
            if (!string.IsNullOrEmpty(viewName))
            {
                _navigationService.NavigateTo(viewName);
            }
        }

        internal void GoToTestLocationPage()
        {
            // Validation gates navigation: on failure the view is asked to show the template
            // validation errors popup and the method stops.
            if (!IsComplianceDataValidated())
            {
                OnStartShowPopup(PopupEventArgsTarget.TemplateValidationErrors);
                return;
            }

            // Passes control to the test-location view model from the app locator, which handles
            // the navigation itself.
            rCloudMobile.Droid.App.Locator.TestLocation.GoToTestLocationPage();
        }

    }
}
