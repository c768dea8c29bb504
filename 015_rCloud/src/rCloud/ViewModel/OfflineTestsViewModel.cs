/*
 * Lists the fan tests saved on the device while offline, deletes or uploads them, and lets the
 * user correct the location of tests that failed automatic upload before uploading each one by
 * hand. LoadAllUserOfflineTestsAsync reads pending tests from UserDataManager, LoadOfflineTests
 * fills OfflineTests, and LoadTestsToBrowse sorts them into the category groups.
 * UploadOfflineTestsAsync moves non-corrupt failures into ManualUploadTests. Selecting one of
 * those starts an address lookup; SelectFoundLocation and ValidateDataFields fill and check the
 * Location* fields that UploadSelectedManualUploadTestAsync writes back before submitting. Two
 * flags, TestUploadInProgress and AddressLookupInProgress, drive IsBusy and UploadEnabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Essentials;
using BingMapsVerification;
using CommonCalcApp;
using DialogService;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MvvmLightAppCompat.Threading;
using Newtonsoft.Json;
using PeldaRel;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Model;
using rCloud.Services;
using rCloud.StringClasses;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;
using static rCloudMobile.Droid.App;
using static System.Environment;

namespace rCloud.ViewModel
{
    /// <summary>
    /// One class serves both the browse view and the manual-upload view. The group objects, their
    /// names and the building-type list are static, so every construction replaces them for all
    /// instances at once.
    /// </summary>
    public class OfflineTestsViewModel : ViewModelBase
    {
        /// <summary>
        /// Used as the prefix of the debug log line written by UploadOfflineTestsAsync.
        /// </summary>
        private const string CLASSNAME = "OfflineTestsViewModel";

        /// <summary>
        /// Fallback group list that InitializeTestGroups loads into FanTestCategoryGroups when
        /// filling it throws.
        /// </summary>
        private readonly List<LocalTestTypeGroup> _allGroups = new List<LocalTestTypeGroup>
        {
            _spGroup,
            _multiGroup,
            _ductGroup,
            _repeatedGroup,
            _unknownGroup
        };

        /// <summary>
        /// Flat list of every pending test from the last load; UploadAllAsync hands this whole
        /// collection to UploadOfflineTestsAsync.
        /// </summary>
        private readonly ObservableCollection<LocalFanTest> _offlineTests = new ObservableCollection<LocalFanTest>();

        /// <summary>
        /// Tests whose automatic upload failed without being flagged corrupt.
        /// UploadOfflineTestsAsync rebuilds it, and a successful manual upload removes the matching
        /// entry by OfflineId.
        /// </summary>
        private readonly ObservableCollection<LocalFanTest> _manualUploadTests = new ObservableCollection<LocalFanTest>();

        /// <summary>
        /// Read by both the delete and the upload-selected paths. LoadOfflineTests clears this list
        /// in place rather than replacing it, so code holding a reference sees it emptied.
        /// </summary>
        private List<LocalFanTest> _selectedOfflineTests = new List<LocalFanTest>();
        /// <summary>
        /// Bound collection of category groups; InitializeTestGroups adds the five groups once and
        /// later only empties them.
        /// </summary>
        private readonly ObservableCollection<LocalTestTypeGroup> _fanTestCategoryGroups = new ObservableCollection<LocalTestTypeGroup>();
        private ISelsatoGeoCodingAndWeatherService _locationService;
        private IRcloudMobileServiceClient _azureService;
        private IRcloudNavigationService _navigationService;
        /// <summary>
        /// The location text fields start as empty strings rather than null, so the first
        /// validation parses "" and simply fails instead of dereferencing null.
        /// </summary>
        private string _locationAddress1 = "";
        private string _locationAddress2 = "";
        private string _locationSuiteNumber = "";
        private string _locationCity = "";
        private string _locationState = "";
        private string _locationZip = "";
        private string _locationCountry = "";
        private string _locationPhone = "";
        private string _locationFloorArea = "";
        private string _locationEnvelopeSurfaceArea = "";
        private string _locationVolume = "";
        private int _locationBuildingTypeID = 1;
        private string _locationElevation = "";
        private string _locationYearBuilt = "";
        /// <summary>
        /// Shows how many candidate addresses the last lookup returned, or that none could be
        /// verified.
        /// </summary>
        private string _addressValidationResponse = "";

        /// <summary>
        /// Raised through OnStartShowPopup so the view can show the validation-error popup with
        /// ValidationText.
        /// </summary>
        public event EventHandler<PopupEventArgs> StartShowPopup;

        /// <summary>
        /// The string properties are excluded from JSON and XML serialization and simply forward to
        /// the shared localized string sets.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public OfflineTestStrings VMStrings => AppStrings.OfflineTests;

        [JsonIgnore]
        [XmlIgnore]
        public ButtonAndDialogStrings DialogStrings => AppStrings.ButtonsAndDialogs;

        [JsonIgnore]
        [XmlIgnore]
        public ErrorStrings ErrorStrings => AppStrings.Errors;

        /// <summary>
        /// All commands are assigned in the constructor; the async ones wrap their Task-returning
        /// methods in async lambdas.
        /// </summary>
        public RelayCommand UploadOfflineTestCommand { get; set; }

        public RelayCommand AddressSearchCommand { get; set; }

        public RelayCommand AttemptUploadCommand { get; set; }

        /// <summary>
        /// The list argument is not used; the command uploads whatever SelectedOfflineTests holds.
        /// </summary>
        public RelayCommand<IList<LocalFanTest>> UploadSelectedTestsCommand { get; set; }

        public RelayCommand<IList<LocalFanTest>> DeleteSelectedTestsCommand { get; set; }

        public RelayCommand GoBackCommand { get; set; }

        /// <summary>
        /// Filled from localized strings in the constructor. LoadTestsToBrowse finds each group by
        /// comparing against these names, so a group whose name no longer matches receives no
        /// tests.
        /// </summary>
        private static string SPGROUPNAME;
        private static string MPGROUPNAME;
        private static string RSPGROUPNAME;
        private static string DTGROUPNAME;
        private static string UNKNOWNGROUPNAME;
        private static LocalTestTypeGroup _spGroup;
        private static LocalTestTypeGroup _multiGroup;
        private static LocalTestTypeGroup _ductGroup;
        private static LocalTestTypeGroup _repeatedGroup;
        private static LocalTestTypeGroup _unknownGroup;
        /// <summary>
        /// Three entries, in the order stand-alone, attached, manufactured home, rebuilt on each
        /// construction.
        /// </summary>
        private static List<string> _buildingTypes;

        public List<string> BuildingTypes => _buildingTypes;

        public ObservableCollection<LocalFanTest> OfflineTests => _offlineTests;

        public ObservableCollection<LocalFanTest> ManualUploadTests => _manualUploadTests;

        public const string SelectedOfflineTestsPropertyName = "SelectedOfflineTests";

        /// <summary>
        /// Equality here is by list reference, so setting the same list again raises no change
        /// notification even if its contents changed.
        /// </summary>
        public List<LocalFanTest> SelectedOfflineTests
        {
            get => _selectedOfflineTests;

            set
            {
                if (_selectedOfflineTests == value)
                {
                    return;
                }

                _selectedOfflineTests = value;
                // Change notification is routed through DispatcherHelper so bindings are updated
                // on the UI thread even when the setter runs from a background continuation.
                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(SelectedOfflineTestsPropertyName);
                    });
            }
        }

        public ObservableCollection<LocalTestTypeGroup> FanTestCategoryGroups => _fanTestCategoryGroups;

        public const string LocationAddress1PropertyName = "LocationAddress1";

        /// <summary>
        /// Like most location setters: skip unchanged values, rerun ValidateDataFields so
        /// IsDataValidated and ValidationText follow every edit, then notify on the UI thread.
        /// </summary>
        public string LocationAddress1
        {
            get => _locationAddress1;

            set
            {
                if (_locationAddress1 == value)
                {
                    return;
                }

                _locationAddress1 = value;
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                 {
                     RaisePropertyChanged(LocationAddress1PropertyName);
                 });
            }
        }

        public const string LocationAddress2PropertyName = "LocationAddress2";

        /// <summary>
        /// Address2 is not part of any validation rule, so this setter only stores the value and
        /// notifies.
        /// </summary>
        public string LocationAddress2
        {
            get => _locationAddress2;

            set
            {
                if (_locationAddress2 == value)
                {
                    return;
                }

                _locationAddress2 = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                  {
                      RaisePropertyChanged(LocationAddress2PropertyName);
                  });
            }
        }

        public const string LocationSuiteNumberPropertyName = "LocationSuiteNumber";

        /// <summary>
        /// Suite number is passed to the address lookup but never validated, so no validation rerun
        /// here.
        /// </summary>
        public string LocationSuiteNumber
        {
            get => _locationSuiteNumber;

            set
            {
                if (_locationSuiteNumber == value)
                {
                    return;
                }

                _locationSuiteNumber = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                  {
                      RaisePropertyChanged(LocationSuiteNumberPropertyName);
                  });
            }
        }

        public const string LocationCityPropertyName = "LocationCity";

        public string LocationCity
        {
            get => _locationCity;

            set
            {
                if (_locationCity == value)
                {
                    return;
                }

                _locationCity = value;
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                 {
                     RaisePropertyChanged(LocationCityPropertyName);
                 });
            }
        }

        public const string LocationStatePropertyName = "LocationState";

        public string LocationState
        {
            get => _locationState;

            set
            {
                if (_locationState == value)
                {
                    return;
                }

                _locationState = value;
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                 {
                     RaisePropertyChanged(LocationStatePropertyName);
                 });
            }
        }

        public const string LocationZipPropertyName = "LocationZip";

        public string LocationZip
        {
            get => _locationZip;

            set
            {
                if (_locationZip == value)
                {
                    return;
                }

                _locationZip = value;
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                 {
                     RaisePropertyChanged(LocationZipPropertyName);
                 });
            }
        }

        public const string LocationCountryPropertyName = "LocationCountry";

        public string LocationCountry
        {
            get => _locationCountry;

            set
            {
                if (_locationCountry == value)
                {
                    return;
                }

                _locationCountry = value;
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                 {
                     RaisePropertyChanged(LocationCountryPropertyName);
                 });
            }
        }

        /// <summary>
        /// Editing the phone reruns full validation even though the rules only look at address,
        /// area, volume and elevation fields.
        /// </summary>
        public const string LocationPhonePropertyName = "LocationPhone";

        public string LocationPhone
        {
            get => _locationPhone;

            set
            {
                if (_locationPhone == value)
                {
                    return;
                }

                _locationPhone = value;
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(LocationPhonePropertyName);
                });
            }
        }

        public const string LocationFloorAreaPropertyName = "LocationFloorArea";

        public string LocationFloorArea
        {
            get => _locationFloorArea;

            set
            {
                if (_locationFloorArea == value)
                {
                    return;
                }

                _locationFloorArea = value;
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                  {
                      RaisePropertyChanged(LocationFloorAreaPropertyName);
                  });
            }
        }

        public const string LocationEnvelopeSurfaceAreaPropertyName = "LocationEnvelopeSurfaceArea";

        public string LocationEnvelopeSurfaceArea
        {
            get => _locationEnvelopeSurfaceArea;

            set
            {
                if (_locationEnvelopeSurfaceArea == value)
                {
                    return;
                }

                _locationEnvelopeSurfaceArea = value;
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                  {
                      RaisePropertyChanged(LocationEnvelopeSurfaceAreaPropertyName);
                  });
            }
        }

        public const string LocationVolumePropertyName = "LocationVolume";

        public string LocationVolume
        {
            get => _locationVolume;

            set
            {
                if (_locationVolume == value)
                {
                    return;
                }

                _locationVolume = value;
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                   {
                       RaisePropertyChanged(LocationVolumePropertyName);
                   });
            }
        }

        public const string LocationBuildingTypeIDPropertyName = "LocationBuildingTypeID";

        /// <summary>
        /// Building type is stored as an integer index and reruns validation like the text fields.
        /// </summary>
        public int LocationBuildingTypeID
        {
            get => _locationBuildingTypeID;

            set
            {
                if (_locationBuildingTypeID == value)
                {
                    return;
                }

                _locationBuildingTypeID = value;
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                         {
                             RaisePropertyChanged(LocationBuildingTypeIDPropertyName);
                         });
            }
        }

        public const string LocationElevationPropertyName = "LocationElevation";

        public string LocationElevation
        {
            get => _locationElevation;

            set
            {
                if (_locationElevation == value)
                {
                    return;
                }

                _locationElevation = value;
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                   {
                       RaisePropertyChanged(LocationElevationPropertyName);
                   });
            }
        }

        public const string LocationYearBuiltPropertyName = "LocationYearBuilt";

        /// <summary>
        /// Year built is optional: upload turns empty or unparsable text into null, so it takes no
        /// part in validation.
        /// </summary>
        public string LocationYearBuilt
        {
            get => _locationYearBuilt;

            set
            {
                if (_locationYearBuilt == value)
                {
                    return;
                }

                _locationYearBuilt = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                  {
                      RaisePropertyChanged(LocationYearBuiltPropertyName);
                  });
            }
        }

        public const string AddressValidationResponsePropertyName = "AddressValidationResponse";

        /// <summary>
        /// Message text only; it plays no part in validation.
        /// </summary>
        public string AddressValidationResponse
        {
            get => _addressValidationResponse;

            set
            {
                if (_addressValidationResponse == value)
                {
                    return;
                }

                _addressValidationResponse = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
               {
                   RaisePropertyChanged(AddressValidationResponsePropertyName);
               });
            }
        }

        public const string SelectedManualUploadTestPropertyName = "SelectedManualUploadTest";
        private LocalFanTest _selectedManualUploadTest = null;

        /// <summary>
        /// No equality check: assigning the same test again reruns the lookup and field reload in
        /// SelectedManualUploadTestChangedAsync.
        /// </summary>
        public LocalFanTest SelectedManualUploadTest
        {
            get => _selectedManualUploadTest;

            set
            {
                _selectedManualUploadTest = value;
                // The returned task is not awaited, so the setter returns and notifies while the
                // lookup may still be running.
                SelectedManualUploadTestChangedAsync(value);
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(SelectedManualUploadTestPropertyName);
                });
            }
        }

        public const string SelectedFoundLocationPropertyName = "SelectedFoundLocation";
        private FoundLocation _selectedFoundLocation = null;

        /// <summary>
        /// Holds the lookup result currently applied to the form; online, non-new-construction
        /// tests need one for ValidateLocationFields to pass.
        /// </summary>
        public FoundLocation SelectedFoundLocation
        {
            get => _selectedFoundLocation;

            set
            {
                if (_selectedFoundLocation == value)
                {
                    return;
                }

                _selectedFoundLocation = value;
                // The Location* fields are refilled before the change notification, so the form
                // already shows the chosen address when the binding updates.
                SelectFoundLocation(value);
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                 {
                     RaisePropertyChanged(SelectedFoundLocationPropertyName);
                 });
            }
        }

        public const string IsAddressValidatedPropertyName = "IsAddressValidated";
        private bool _isAddressValidated = false;

        public bool IsAddressValidated
        {
            get => _isAddressValidated;

            set
            {
                if (_isAddressValidated == value)
                {
                    return;
                }

                _isAddressValidated = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                   {
                       RaisePropertyChanged(IsAddressValidatedPropertyName);
                   });
            }
        }

        public const string IsDataValidatedPropertyName = "IsDataValidated";
        private bool _isDataValidated = false;

        /// <summary>
        /// Overall result of ValidateDataFields; UploadSelectedManualUploadTestAsync refuses to
        /// submit while it is false.
        /// </summary>
        public bool IsDataValidated
        {
            get => _isDataValidated;

            set
            {
                if (_isDataValidated == value)
                {
                    return;
                }

                _isDataValidated = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                  {
                      RaisePropertyChanged(IsDataValidatedPropertyName);
                  });
            }
        }

        public const string ValidationTextPropertyName = "ValidationText";
        private string _validationText = "";

        /// <summary>
        /// Several checks write this in sequence, so the message from the last failing check is the
        /// one that remains.
        /// </summary>
        public string ValidationText
        {
            get => _validationText;

            set
            {
                if (_validationText == value)
                {
                    return;
                }

                _validationText = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                 {
                     RaisePropertyChanged(ValidationTextPropertyName);
                 });
            }
        }

        public const string TestUploadInProgressPropertyName = "TestUploadInProgress";
        private bool _testUploadInProgress = false;

        /// <summary>
        /// Changing this flag recomputes UploadEnabled and IsBusy before notifying, so buttons
        /// disable while an upload runs.
        /// </summary>
        [JsonIgnore]
        public bool TestUploadInProgress
        {
            get => _testUploadInProgress;

            set
            {
                if (_testUploadInProgress == value)
                {
                    return;
                }

                _testUploadInProgress = value;
                CheckIsUploadEnabled();
                CheckIsBusy();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                   {
                       RaisePropertyChanged(TestUploadInProgressPropertyName);
                   });
            }
        }

        public const string LocationIsNewConstructionPropertyName = "LocationIsNewConstruction";
        private bool _locationIsNewConstruction;

        /// <summary>
        /// New-construction tests skip the found-location requirement and are validated on the
        /// typed address alone.
        /// </summary>
        public bool LocationIsNewConstruction
        {
            get => _locationIsNewConstruction;

            set
            {
                if (_locationIsNewConstruction == value)
                {
                    return;
                }

                _locationIsNewConstruction = value;
                if (value)
                {
                    // With no manual test selected the null-conditional yields null, and null > 0
                    // is false, so nothing is cleared.
                    if (SelectedManualUploadTest?.FoundLocations.Count > 0)
                    {
                        SelectedManualUploadTest.ClearFoundLocations();
                        // Going through the setter calls SelectFoundLocation(null), which reloads
                        // the form from the stored test location.
                        SelectedFoundLocation = null;
                    }
                }

                // Validation reruns because switching this flag changes which rule
                // ValidateLocationFields applies.
                ValidateDataFields();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                  {
                      RaisePropertyChanged(LocationIsNewConstructionPropertyName);
                  });
            }
        }

        public const string AddressLookupInProgressPropertyName = "AddressLookupInProgress";
        private bool _addressLookupInProgress;

        [JsonIgnore]
        public bool AddressLookupInProgress
        {
            get => _addressLookupInProgress;

            set
            {
                if (_addressLookupInProgress == value)
                {
                    return;
                }

                _addressLookupInProgress = value;
                CheckIsBusy();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        RaisePropertyChanged(AddressLookupInProgressPropertyName);
                    });
            }
        }

        /// <summary>
        /// Plain property with no change notification; it is written into the test as
        /// VerifiedAddress on upload.
        /// </summary>
        public string LocationVerifiedAddress { get; set; }

        public const string UploadEnabledPropertyName = "UploadEnabled";
        private bool _uploadEnabled = false;

        /// <summary>
        /// Computed by CheckIsUploadEnabled and checked again at the start of both upload paths.
        /// </summary>
        public bool UploadEnabled
        {
            get => _uploadEnabled;

            set
            {
                if (_uploadEnabled == value)
                {
                    return;
                }

                _uploadEnabled = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                   {
                       RaisePropertyChanged(UploadEnabledPropertyName);
                   });
            }
        }

        public const string IsBusyPropertyName = "IsBusy";
        private bool _isBusy = false;

        /// <summary>
        /// IsBusy notifies directly instead of through the dispatcher; CheckIsBusy is what sets it,
        /// and it does so on the UI thread.
        /// </summary>
        [JsonIgnore]
        public bool IsBusy
        {
            get => _isBusy;

            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                RaisePropertyChanged(IsBusyPropertyName);
            }
        }

        public const string FloorAreaHeaderTextPropertyName = "FloorAreaHeaderText";
        private string _floorAreaHeaderText = "";

        /// <summary>
        /// The header strings for floor area, elevation, volume and envelope area carry unit labels
        /// and are set once by InitUnitStrings.
        /// </summary>
        public string FloorAreaHeaderText
        {
            get => _floorAreaHeaderText;

            set
            {
                if (_floorAreaHeaderText == value)
                {
                    return;
                }

                _floorAreaHeaderText = value;
                RaisePropertyChanged(FloorAreaHeaderTextPropertyName);
            }
        }

        public const string ElevationHeaderTextPropertyName = "ElevationHeaderText";
        private string _elevationHeaderText = "";

        public string ElevationHeaderText
        {
            get => _elevationHeaderText;

            set
            {
                if (_elevationHeaderText == value)
                {
                    return;
                }

                _elevationHeaderText = value;
                RaisePropertyChanged(ElevationHeaderTextPropertyName);
            }
        }

        public const string VolumeHeaderTextPropertyName = "VolumeHeaderText";
        private string _volumeHeaderText = "";

        public string VolumeHeaderText
        {
            get => _volumeHeaderText;

            set
            {
                if (_volumeHeaderText == value)
                {
                    return;
                }

                _volumeHeaderText = value;
                RaisePropertyChanged(VolumeHeaderTextPropertyName);
            }
        }

        public const string EnvelopeSurfaceAreaTextPropertyName = "EnvelopeSurfaceAreaText";
        private string _envelopeSurfaceAreaText = "";

        public string EnvelopeSurfaceAreaText
        {
            get => _envelopeSurfaceAreaText;

            set
            {
                if (_envelopeSurfaceAreaText == value)
                {
                    return;
                }

                _envelopeSurfaceAreaText = value;
                RaisePropertyChanged(EnvelopeSurfaceAreaTextPropertyName);
            }
        }

        /// <summary>
        /// The service references are stored for navigation, address lookup and the service client;
        /// UserDataManager is used statically for storage and upload.
        /// </summary>
        public OfflineTestsViewModel(ISelsatoGeoCodingAndWeatherService locationService, IRcloudMobileServiceClient azureService, IRcloudNavigationService navService)
        {
            _azureService = azureService;
            _locationService = locationService;
            _navigationService = navService;

            // Built from VMStrings, so the localized strings must be available before the view
            // model is created.
            _buildingTypes = new List<string>
            {
                VMStrings.StandAlone,
                VMStrings.Attached,
                VMStrings.MfgHome
            };

            // Header unit labels use the native unit set, not the user's current unit set.
            InitUnitStrings();

            // Names are assigned before the groups are created because each group takes its name
            // at construction.
            SPGROUPNAME = VMStrings.SinglePointTests;
            MPGROUPNAME = VMStrings.MultiPointTests;
            RSPGROUPNAME = VMStrings.RepeatedSinglePointTests;
            DTGROUPNAME = VMStrings.DuctTests;
            UNKNOWNGROUPNAME = VMStrings.Unknown;
            _spGroup = new LocalTestTypeGroup(SPGROUPNAME);
            _multiGroup = new LocalTestTypeGroup(MPGROUPNAME);
            _ductGroup = new LocalTestTypeGroup(DTGROUPNAME);
            _repeatedGroup = new LocalTestTypeGroup(RSPGROUPNAME);
            _unknownGroup = new LocalTestTypeGroup(UNKNOWNGROUPNAME);

            // Each async lambda awaits its task, so exceptions surface inside the command handler
            // rather than going unobserved.
            UploadOfflineTestCommand = new RelayCommand(async () => { await UploadSelectedManualUploadTestAsync(); });
            AddressSearchCommand = new RelayCommand(async () => { await LocationAddressSearchAsync(); });
            AttemptUploadCommand = new RelayCommand(async () => { await UploadAllAsync(); });
            // Both list commands ignore their argument and act on SelectedOfflineTests.
            UploadSelectedTestsCommand = new RelayCommand<IList<LocalFanTest>>(async (obj) => { await UploadSelectedOfflineTestsAsync(); });
            DeleteSelectedTestsCommand = new RelayCommand<IList<LocalFanTest>>(async (obj) => { await DeleteSelectedTestsAsync(); });
            GoBackCommand = new RelayCommand(GoBack);

            // Any change in online status recomputes UploadEnabled; the message contents are not
            // read.
            Messenger.Default.Register<OnlineStatusMessage>(this, (action) =>
            {
                CheckIsUploadEnabled();
            });
        }

        /// <summary>
        /// Returns to the main page with doSync false, so leaving this screen does not start a
        /// sync.
        /// </summary>
        internal void GoBack()
        {
            _navigationService.NavigateToMainPage(new MainPageSyncArgs(doSync: false));
        }

        /// <summary>
        /// IsBusy is true while either an upload or an address lookup runs, e.g. lookup finished
        /// but upload still running still gives true.
        /// </summary>
        private void CheckIsBusy()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                IsBusy = TestUploadInProgress || AddressLookupInProgress;
            });
        }

        /// <summary>
        /// Groups are prepared first so LoadTestsToBrowse has groups to add to; the returned task
        /// completes after the reload finishes.
        /// </summary>
        internal Task OnNavigateToBrowseViewAsync()
        {
            InitializeTestGroups();
            return LoadAllUserOfflineTestsAsync();
        }

        /// <summary>
        /// Resets every list and the selected manual test on the UI thread, then repopulates
        /// OfflineTests and the category groups from tests.
        /// </summary>
        internal void LoadOfflineTests(IEnumerable<LocalFanTest> tests)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
             {
                 SelectedOfflineTests.Clear();
                 ManualUploadTests.Clear();
                 // Assigning null triggers SelectedManualUploadTestChangedAsync, which blanks
                 // every Location* field and the validation response.
                 SelectedManualUploadTest = null;
                 OfflineTests.Clear();
                 foreach (LocalTestTypeGroup group in FanTestCategoryGroups)
                 {
                     group.FanTests.Clear();
                 }

                 foreach (LocalFanTest fantest in tests)
                 {
                     OfflineTests.Add(fantest);
                 }
             });

            // Runs after the reset is dispatched; on the UI thread the reset has already run
            // inline.
            LoadTestsToBrowse(tests);
        }

        /// <summary>
        /// Refreshes the form for a newly selected manual test: looks up its address when possible,
        /// then chooses which source fills the fields.
        /// </summary>
        private async Task SelectedManualUploadTestChangedAsync(LocalFanTest selectedManualUploadTest)
        {
            // A lookup runs only for a real test, not marked new construction, while the app is
            // online; otherwise the stored location is used.
            if (selectedManualUploadTest != null && !selectedManualUploadTest.Test.TestLocation.IsNewConstruction && rCloudMobile.Droid.App.IsOnline)
            {
                // ConfigureAwait(false) lets the rest run off the UI thread; the property setters
                // below marshal their notifications back through DispatcherHelper.
                await LookupLocalFanTestAddressAsync(selectedManualUploadTest).ConfigureAwait(false);
            }

            // A null selection clears the form to empty strings and false rather than leaving the
            // previous test's values.
            if (selectedManualUploadTest == null)
            {
                LocationAddress1 = "";
                LocationAddress2 = "";
                LocationSuiteNumber = "";
                LocationCity = "";
                LocationElevation = "";
                LocationFloorArea = "";
                LocationEnvelopeSurfaceArea = "";
                LocationState = "";
                LocationVolume = "";
                LocationYearBuilt = "";
                LocationZip = "";
                LocationCountry = "";
                LocationVerifiedAddress = null;
                LocationIsNewConstruction = false;

                AddressValidationResponse = "";
                return;
            }
            else if (selectedManualUploadTest.FoundLocations.Count > 0)
            {
                // One result gets its own message; otherwise the count is formatted into the
                // plural message, e.g. 3 results give the three-addresses text.
                if (selectedManualUploadTest.FoundLocations.Count == 1)
                {
                    AddressValidationResponse = VMStrings.OneAddressFound;
                }
                else
                {
                    AddressValidationResponse = VMStrings.OneParameter.NAddressesFound(selectedManualUploadTest.FoundLocations.Count.ToString());
                }

                // Keeps the current SelectedFoundLocation if it belongs to this test; otherwise
                // fills the form from the first result. SelectFoundLocation is called directly, so
                // SelectedFoundLocation itself is left unchanged.
                if ((SelectedFoundLocation == null) || (!selectedManualUploadTest.FoundLocations.Contains(SelectedFoundLocation)))
                {
                    SelectFoundLocation(selectedManualUploadTest.FoundLocations[0]);
                }
            }
            else
            {
                // No lookup results: the form shows the location as stored with the test, numbers
                // converted with ToString.
                LocationVerifiedAddress = selectedManualUploadTest.Test.TestLocation.VerifiedAddress;
                LocationAddress1 = selectedManualUploadTest.Test.TestLocation.Address1;
                LocationAddress2 = selectedManualUploadTest.Test.TestLocation.Address2;
                LocationSuiteNumber = selectedManualUploadTest.Test.TestLocation.SuiteNumber;
                LocationCity = selectedManualUploadTest.Test.TestLocation.City;
                LocationElevation = selectedManualUploadTest.Test.TestLocation.Elevation.ToString();
                LocationFloorArea = selectedManualUploadTest.Test.TestLocation.SquareFootage.ToString();
                LocationEnvelopeSurfaceArea = selectedManualUploadTest.Test.TestLocation.EnvelopeArea.ToString();
                LocationState = selectedManualUploadTest.Test.TestLocation.State;
                LocationVolume = selectedManualUploadTest.Test.TestLocation.Volume.ToString();
                LocationYearBuilt = selectedManualUploadTest.Test.TestLocation.YearBuilt.ToString();
                LocationZip = selectedManualUploadTest.Test.TestLocation.Zip;
                LocationCountry = selectedManualUploadTest.Test.TestLocation.Country;
                LocationIsNewConstruction = selectedManualUploadTest.Test.TestLocation.IsNewConstruction;
            }
        }

        /// <summary>
        /// Asks for confirmation, deletes each selected test with its photos, reloads the lists,
        /// and confirms only when every deletion succeeded.
        /// </summary>
        internal async Task DeleteSelectedTestsAsync()
        {
            // This is the same list instance LoadOfflineTests later clears, not a copy.
            var testsToDelete = SelectedOfflineTests;
            var userInput = await ShowMessageAsync(VMStrings.AreYouSureDeleteTests, VMStrings.DeleteSelectedTests, new DialogCommand(DialogStrings.Yes), new DialogCommand(DialogStrings.No));
            // Only an explicit No cancels; any other answer from the dialog goes on to delete.
            if (userInput == DialogStrings.No)
            {
                return;
            }

            // The count is taken before the reload, because the reload empties this same list.
            var totalCount = testsToDelete.Count;
            var deletedCount = 0;
            foreach (var test in testsToDelete)
            {
                if (await UserDataManager.DeletePendingTestAndPhotosAsync(new PendingUploadTest(test)))
                {
                    deletedCount++;
                }
            }

            // Reloads even after partial failure so the lists show what is still stored.
            await LoadAllUserOfflineTestsAsync();
            // With 4 selected and 3 deleted no confirmation is shown; the remaining test reappears
            // in the reloaded list.
            if (totalCount == deletedCount)
            {
                await ShowMessageAsync(VMStrings.TestDeleted, "");
            }
        }

        /// <summary>
        /// Merges a lookup result with the selected test's stored location; a non-null argument
        /// requires a selected manual test, since its fields are read unconditionally.
        /// </summary>
        private void SelectFoundLocation(FoundLocation foundLocation)
        {
            if (foundLocation != null)
            {
                // An empty address line from the lookup falls back to the stored Address1 so the
                // required field stays filled.
                if (!string.IsNullOrEmpty(foundLocation.Location.Address.AddressLine))
                {
                    LocationAddress1 = foundLocation.Location.Address.AddressLine;
                }
                else
                {
                    LocationAddress1 = SelectedManualUploadTest.Test.TestLocation.Address1;
                }

                // Address2 and suite number always come from the stored test, since the lookup
                // result does not supply them here.
                LocationAddress2 = SelectedManualUploadTest.Test.TestLocation.Address2;
                LocationSuiteNumber = SelectedManualUploadTest.Test.TestLocation.SuiteNumber;
                LocationCity = foundLocation.Location.Address.Locality;
                LocationElevation = foundLocation.Elevation.ToString();
                LocationState = foundLocation.Location.Address.AdminDistrict;
                LocationZip = foundLocation.Location.Address.PostalCode;
                LocationCountry = foundLocation.Location.Address.CountryRegion;
                LocationVerifiedAddress = foundLocation.Location.Address.FormattedAddress;

                // Volume always comes from the stored test; the lookup result has no volume.
                LocationVolume = SelectedManualUploadTest.Test.TestLocation.Volume.ToString();
                // Lookup values count only when positive: a result with SquareFootage 0 and a
                // stored 1800 shows 1800, while a result of 2100 shows 2100.
                if (foundLocation.SquareFootage > 0)
                {
                    LocationFloorArea = foundLocation.SquareFootage.ToString();
                }
                else
                {
                    LocationFloorArea = SelectedManualUploadTest.Test.TestLocation.SquareFootage.ToString();
                }

                if (foundLocation.EnvelopeSquareArea > 0)
                {
                    LocationEnvelopeSurfaceArea = foundLocation.EnvelopeSquareArea.ToString();
                }
                else
                {
                    LocationEnvelopeSurfaceArea = SelectedManualUploadTest.Test.TestLocation.EnvelopeArea.ToString();
                }

                if (foundLocation.YearBuilt > 0)
                {
                    LocationYearBuilt = foundLocation.YearBuilt.ToString();
                }
                else
                {
                    LocationYearBuilt = SelectedManualUploadTest.Test.TestLocation.YearBuilt.ToString();
                }

                // A test without its own picture shows the lookup's map image instead.
                if (SelectedManualUploadTest.Test.Picture == null)
                {
                    SelectedManualUploadTest.ImagePath = foundLocation.ImageUri;
                }

                // Coordinates are read as index 0 for latitude and index 1 for longitude, and are
                // written straight into the test location, not into a form field.
                if (foundLocation.Location.Point != null)
                {
                    SelectedManualUploadTest.Test.TestLocation.Lat = foundLocation.Location.Point.Coordinates[0];
                    SelectedManualUploadTest.Test.TestLocation.Long = foundLocation.Location.Point.Coordinates[1];
                }

                // Blank image URIs become ""; otherwise everything from the first "&key" onward is
                // dropped before storing, and a URI without it is stored as is.
                SelectedManualUploadTest.Test.TestLocation.MapImageUrl = string.IsNullOrWhiteSpace(foundLocation.ImageUri) ? "" : foundLocation.ImageUri.IndexOf("&key") < 0 ? foundLocation.ImageUri : foundLocation.ImageUri.Substring(0, foundLocation.ImageUri.IndexOf("&key"));
            }
            else if (SelectedManualUploadTest != null)
            {
                // Clearing the found location restores every form field from the stored test
                // location.
                LocationAddress1 = SelectedManualUploadTest.Test.TestLocation.Address1;
                LocationAddress2 = SelectedManualUploadTest.Test.TestLocation.Address2;
                LocationSuiteNumber = SelectedManualUploadTest.Test.TestLocation.SuiteNumber;
                LocationCity = SelectedManualUploadTest.Test.TestLocation.City;
                LocationElevation = SelectedManualUploadTest.Test.TestLocation.Elevation.ToString();
                LocationFloorArea = SelectedManualUploadTest.Test.TestLocation.SquareFootage.ToString();
                LocationEnvelopeSurfaceArea = SelectedManualUploadTest.Test.TestLocation.EnvelopeArea.ToString();
                LocationState = SelectedManualUploadTest.Test.TestLocation.State;
                LocationVolume = SelectedManualUploadTest.Test.TestLocation.Volume.ToString();
                LocationYearBuilt = SelectedManualUploadTest.Test.TestLocation.YearBuilt.ToString();
                LocationZip = SelectedManualUploadTest.Test.TestLocation.Zip;
                LocationCountry = SelectedManualUploadTest.Test.TestLocation.Country;
                LocationVerifiedAddress = SelectedManualUploadTest.Test.TestLocation.VerifiedAddress;
            }
        }

        /// <summary>
        /// Upload is enabled only while online and with no upload in progress; all other states
        /// disable it.
        /// </summary>
        private void CheckIsUploadEnabled()
        {
            if (!IsOnline || TestUploadInProgress)
            {
                UploadEnabled = false;
            }
            else
            {
                UploadEnabled = true;
            }
        }

        /// <summary>
        /// Raises StartShowPopup only when a handler is attached.
        /// </summary>
        private void OnStartShowPopup(PopupEventArgsTarget target)
        {
            StartShowPopup?.Invoke(this, new PopupEventArgs(target));
        }

        /// <summary>
        /// Uploads the given tests in one batch, sorts the failures, offers deletion of corrupt
        /// ones, and sends the user to manual upload when usable failures remain.
        /// </summary>
        private async Task UploadOfflineTestsAsync(IList<LocalFanTest> offlineTests)
        {
            LogDebugMessage($"{CLASSNAME}.UploadOfflineTestsAsync(offlineTests.Count:{offlineTests.Count})");

            // Offline is the only guard that tells the user why nothing happened.
            if (!IsOnline)
            {
                await ShowMessageAsync(VMStrings.CantUploadWhileOffline, VMStrings.RcloudIsOffline);
                return;
            }

            // Silently does nothing while this view model or the main view model is busy or
            // already uploading pending tests.
            if (!UploadEnabled || IsBusy || Locator.Main.IsBusy || Locator.Main.IsUploadingPendingTest || offlineTests == null)
            {
                return;
            }

            // Setting the flag disables upload and raises IsBusy before any network work starts.
            TestUploadInProgress = true;
            List<PendingUploadTest> pendingTests = new List<PendingUploadTest>();
            for (int i = 0; i < offlineTests.Count; i++)
            {
                pendingTests.Add(new PendingUploadTest(offlineTests[i]));
            }

            // The returned list holds only the tests that failed; successfully uploaded ones are
            // not in it.
            List<LocalFanTest> uploadFailedTests = await UserDataManager.TryUploadPendingTestsAsync(pendingTests);
            // ManualUploadTests is rebuilt from this batch alone, dropping failures from earlier
            // runs.
            ManualUploadTests.Clear();
            bool testsIsCorrupt = false;
            foreach (LocalFanTest test in uploadFailedTests)
            {
                if (!test.IsDataCorrupt)
                {
                    ManualUploadTests.Add(test);
                }
                else
                {
                    testsIsCorrupt = true;
                }
            }

            // Corrupt tests are never offered for manual upload; the user may delete them instead.
            if (testsIsCorrupt)
            {
                string userInput = "";
                // With exactly one failed test that carries an exception message, that message is
                // shown in the prompt; otherwise a generic text covers all corrupt tests.
                if (uploadFailedTests.Count == 1 && !string.IsNullOrWhiteSpace(uploadFailedTests[0].ExceptionMessage))
                {
                    userInput = await ShowMessageAsync(VMStrings.TestHasCorruptData + " " + uploadFailedTests[0].ExceptionMessage + NewLine + NewLine + " " + VMStrings.DeleteCorruptedTestData,
                        DialogStrings.Error, new DialogCommand(DialogStrings.Yes), new DialogCommand(DialogStrings.No));
                }
                else
                {
                    userInput = await ShowMessageAsync(VMStrings.OneOrMoreTestsHaveCorruptData + NewLine + NewLine + " " + VMStrings.DeleteCorruptedTestData,
                        DialogStrings.Error, new DialogCommand(DialogStrings.Yes), new DialogCommand(DialogStrings.No));
                }

                if (userInput == DialogStrings.Yes)
                {
                    // Only corrupt tests are deleted; failed tests that can still be fixed stay
                    // stored, walked from last to first.
                    List<LocalFanTest> corruptTests = uploadFailedTests.Where(t => t.IsDataCorrupt).ToList();
                    for (var count = corruptTests.Count - 1; count >= 0; count--)
                    {
                        await UserDataManager.DeletePendingTestAndPhotosAsync(new PendingUploadTest(corruptTests[count]));
                    }
                }
            }

            // Tests that can still be fixed by hand lead to the offer to open the manual-upload
            // view.
            if (ManualUploadTests.Count > 0)
            {
                // The number shown is the count of all failed tests, corrupt ones included: 3
                // failures with 1 corrupt shows 3.
                if (await ShowMessageAsync(string.Format(VMStrings.NumTestsCouldntUploadAutomatically, uploadFailedTests.Count),
                    DialogStrings.Done, new DialogCommand(DialogStrings.OK), new DialogCommand(DialogStrings.Cancel)) == DialogStrings.OK)
                {
                    // Navigation is dispatched to the UI thread; the list is not reloaded on this
                    // path.
                    DispatcherHelper.CheckBeginInvokeOnUI(() => { _navigationService.NavigateTo("OfflineTestsUpload"); });
                }
                else
                {
                    await LoadAllUserOfflineTestsAsync();
                }
            }
            else
            {
                await LoadAllUserOfflineTestsAsync();
            }

            // Reached after the dialogs finish, so the busy state lasts until the user has
            // answered.
            TestUploadInProgress = false;
        }

        /// <summary>
        /// Uploads the whole OfflineTests collection; an empty list returns without a message.
        /// </summary>
        internal async Task UploadAllAsync()
        {
            LogDebugMessage($"OfflineTestsViewModel.UploadAllAsync()");
            if (OfflineTests == null || OfflineTests.Count < 1)
            {
                return;
            }

            await UploadOfflineTestsAsync(OfflineTests);
        }

        /// <summary>
        /// Uploads only the selected tests; an empty or null selection returns without a message.
        /// </summary>
        internal async Task UploadSelectedOfflineTestsAsync()
        {
            LogDebugMessage($"OfflineTestsViewModel.UploadSelectedOfflineTestsAsync()");
            if (SelectedOfflineTests == null || SelectedOfflineTests.Count < 1)
            {
                return;
            }

            await UploadOfflineTestsAsync(SelectedOfflineTests);
        }

        /// <summary>
        /// Validates the form, writes it into the selected manual test and submits that single
        /// test. Returns true only when the result includes the Online flag.
        /// </summary>
        internal async Task<bool> UploadSelectedManualUploadTestAsync()
        {
            LogDebugMessage($"OfflineTestsViewModel.UploadSelectedManualUploadTestAsync()");
            if (!IsOnline)
            {
                await ShowMessageAsync(VMStrings.CantUploadWhileOffline, VMStrings.RcloudIsOffline);
                return false;
            }

            if (!UploadEnabled || IsBusy || Locator.Main.IsBusy || Locator.Main.IsUploadingPendingTest || SelectedManualUploadTest == null)
            {
                return false;
            }

            // Required address fields are checked before the busy flag is set, so a missing field
            // shows the popup without disabling the view.
            if (string.IsNullOrWhiteSpace(LocationAddress1) || string.IsNullOrWhiteSpace(LocationCity)
                        || string.IsNullOrWhiteSpace(LocationState) || string.IsNullOrWhiteSpace(LocationZip) || string.IsNullOrWhiteSpace(LocationCountry))
            {
                ValidationText = VMStrings.AddressCityStateEtcRequired;
                OnStartShowPopup(PopupEventArgsTarget.OfflineTestValidationErrors);
                return false;
            }

            // The flag is set before validation and cleared again if validation fails.
            TestUploadInProgress = true;
            // Rerun here because the online or found-location state may have changed since the
            // last edit.
            ValidateDataFields();

            if (!IsDataValidated)
            {
                TestUploadInProgress = false;
                return false;
            }

            // Form values are written back into the test itself, so they persist in the pending
            // test even if the upload then fails.
            SelectedManualUploadTest.Test.TestLocation.Address1 = LocationAddress1;
            SelectedManualUploadTest.Test.TestLocation.City = LocationCity;
            SelectedManualUploadTest.Test.TestLocation.State = LocationState;
            SelectedManualUploadTest.Test.TestLocation.Zip = LocationZip;
            SelectedManualUploadTest.Test.TestLocation.Country = LocationCountry;
            SelectedManualUploadTest.Test.TestLocation.IsNewConstruction = LocationIsNewConstruction;
            SelectedManualUploadTest.Test.TestLocation.VerifiedAddress = LocationVerifiedAddress;
            SelectedManualUploadTest.Test.TestLocation.Address2 = LocationAddress2;
            SelectedManualUploadTest.Test.TestLocation.SuiteNumber = LocationSuiteNumber;
            // These parses cannot fail here, because validation already required floor area and
            // volume to parse as positive integers and elevation to parse; "1,500" becomes 1500
            // with comma grouping.
            SelectedManualUploadTest.Test.TestLocation.SquareFootage = int.Parse(LocationFloorArea, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, TranslationManager.CurrentCulture.NumberFormat);
            SelectedManualUploadTest.Test.TestLocation.Volume = int.Parse(LocationVolume, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, TranslationManager.CurrentCulture.NumberFormat);
            SelectedManualUploadTest.Test.TestLocation.Elevation = int.Parse(LocationElevation, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, TranslationManager.CurrentCulture.NumberFormat);
            // Envelope area uses TryParse: unparsable text leaves the stored envelope area
            // unchanged.
            if (int.TryParse(LocationEnvelopeSurfaceArea, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, TranslationManager.CurrentCulture.NumberFormat, out int envelopeAreaParsed))
            {
                SelectedManualUploadTest.Test.TestLocation.EnvelopeArea = envelopeAreaParsed;
            }

            // Empty text clears year built; otherwise the parsed year is stored, or null when the
            // text does not parse.
            if (!string.IsNullOrEmpty(LocationYearBuilt))
            {
                SelectedManualUploadTest.Test.TestLocation.YearBuilt = int.TryParse(LocationYearBuilt, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, TranslationManager.CurrentCulture.NumberFormat, out int yearBuiltValue) ? yearBuiltValue : default(int?);
            }
            else
            {
                SelectedManualUploadTest.Test.TestLocation.YearBuilt = null;
            }

            // Final year-built value: "1985" gives 1985, while "" or "n/a" gives null.
            SelectedManualUploadTest.Test.TestLocation.YearBuilt = string.IsNullOrEmpty(LocationYearBuilt) || !int.TryParse(LocationYearBuilt, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, TranslationManager.CurrentCulture.NumberFormat, out int yearBuiltParsed) ? default(int?) : yearBuiltParsed;

            DataSaveResult submitResult = null;
            var submitMsg = "";
            var submitHeader = "";
            var navigateToBrowse = false;
            // Set again in case the flag was cleared between validation and submission.
            TestUploadInProgress = true;
            try
            {
                // Submits the edited test as a pending upload.
                submitResult = await UserDataManager.UploadPendingTestAsync(new PendingUploadTest(SelectedManualUploadTest));
            }
            catch (Exception ex)
            {
                // A thrown error becomes a result with no flags, so it takes the failure branch
                // below.
                submitMsg = string.Format(VMStrings.TestDataNotSavedMessage, ex.Message);
                submitHeader = DialogStrings.Error;
                submitResult = new DataSaveResult(EnumDataSaveResult.None, "");
                TestUploadInProgress = false;
            }

            // Success means the Online flag is set; any result without it, including None, counts
            // as not saved.
            var submitSuccess = submitResult.SaveResult.ContainsFlag(EnumDataSaveResult.Online);
            if (submitSuccess)
            {
                submitMsg = VMStrings.TestDataSavedToCloud;
                submitHeader = DialogStrings.Success;
                // Matches by OfflineId because the selected test may not be the same object held
                // in ManualUploadTests.
                var manualtest = ManualUploadTests.FirstOrDefault(t => t.Test.OfflineId == SelectedManualUploadTest.Test.OfflineId);
                if (manualtest != null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() => { ManualUploadTests.Remove(manualtest); });
                }

                // With no manual tests left, the selection is cleared and the browse view is
                // opened after the dialog.
                if (ManualUploadTests.Count <= 0)
                {
                    SelectedManualUploadTest = null;
                    navigateToBrowse = true;
                }
            }
            else
            {
                submitMsg = VMStrings.SomethingWrongCheckConnectionTryAgain;
                submitHeader = VMStrings.TestDataNotSaved;
            }

            // The message is awaited before the flag is cleared, so the view stays busy until it
            // is dismissed.
            await ShowMessageAsync(submitMsg, submitHeader);
            TestUploadInProgress = false;

            // Navigation happens only after the dialog closes and the busy flag is cleared.
            if (navigateToBrowse)
            {
                _navigationService.NavigateTo("OfflineTestsBrowse");
            }

            return submitSuccess;
        }

        /// <summary>
        /// Requires a selected manual test, whose found locations are replaced with the results of
        /// this lookup.
        /// </summary>
        private async Task LookupAddressAsync(string address, string city, string state, string zipcode, string country, string suiteNumber, string address2)
        {
            // A second lookup while one is running is dropped, not queued.
            if (AddressLookupInProgress)
            {
                return;
            }

            AddressLookupInProgress = true;

            // Old results are cleared first so a failed lookup does not leave earlier candidates
            // visible.
            SelectedManualUploadTest.ClearFoundLocations();

            // Passes all seven address parts and a medium confidence level to the location
            // service.
            var foundLocations = await _locationService.FindLocationsByAddressAsync(address, city, state, zipcode, country, suiteNumber, address2, BingMapsResponseConfidence.Medium, true);
            // Each result is converted to the current unit set before being added on the UI
            // thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                foreach (FoundLocation foundLocation in foundLocations)
                {
                    var unitConvertedLocation = new UnitConvertedFoundLocation(foundLocation, UnitsManager.CurrentUnitSet);
                    SelectedManualUploadTest.AddFoundLocation(unitConvertedLocation);
                }
            });

            // Results report their count and select the first candidate, which fills the form
            // through the SelectedFoundLocation setter.
            if (SelectedManualUploadTest.FoundLocations.Count > 0)
            {
                if (SelectedManualUploadTest.FoundLocations.Count == 1)
                {
                    AddressValidationResponse = VMStrings.OneAddressFound;
                }
                else
                {
                    AddressValidationResponse = VMStrings.OneParameter.NAddressesFound(SelectedManualUploadTest.FoundLocations.Count.ToString());
                }

                SelectedFoundLocation = SelectedManualUploadTest.FoundLocations[0];
            }
            else
            {
                // Nothing found: validation reruns so IsDataValidated reflects the missing
                // candidate, then the could-not-verify message is shown.
                ValidateDataFields();
                AddressValidationResponse = VMStrings.AddressCouldntBeVerified;
            }

            AddressLookupInProgress = false;

            // Sent on the UI thread so listeners can refresh their views of the found locations.
            DispatcherHelper.CheckBeginInvokeOnUI(() => Messenger.Default.Send(new FoundLocationsCollectionChangedMessage()));
        }

        /// <summary>
        /// Looks up the address stored in a test; a test with no test data or location is skipped.
        /// </summary>
        private async Task LookupLocalFanTestAddressAsync(LocalFanTest localTest)
        {
            if (localTest == null || localTest.Test == null || localTest.Test.TestLocation == null)
            {
                return;
            }

            await LookupAddressAsync(localTest.Test.TestLocation.Address1, localTest.Test.TestLocation.City, localTest.Test.TestLocation.State,
                localTest.Test.TestLocation.Zip, localTest.Test.TestLocation.Country, localTest.Test.TestLocation.SuiteNumber,
                localTest.Test.TestLocation.Address2);
        }

        /// <summary>
        /// Manual search from the form: requires the five address fields but not the numeric ones
        /// before calling the lookup.
        /// </summary>
        internal async Task LocationAddressSearchAsync()
        {
            ValidateDataFields();

            // IsAddressValidated was just refreshed by ValidateDataFields, so this checks the
            // current field values.
            if (!IsAddressValidated)
            {
                ValidationText = VMStrings.AddressCityStateEtcRequired;
                OnStartShowPopup(PopupEventArgsTarget.OfflineTestValidationErrors);
                return;
            }

            await LookupAddressAsync(LocationAddress1, LocationCity, LocationState, LocationZip, LocationCountry, LocationSuiteNumber, LocationAddress2);
        }

        /// <summary>
        /// Computes IsDataValidated and ValidationText from the location rules plus elevation.
        /// Elevation must parse as an integer; with the flags used, "1,200" passes while "-5" or
        /// "12.5" do not.
        /// </summary>
        public void ValidateDataFields()
        {
            //Check Location Part of New Test Form
            var isLocationSectionValid = ValidateLocationFields();

            if (!isLocationSectionValid)
            {
                ValidationText = ErrorStrings.AddressError;
            }

            // A failed parse short-circuits the OR, so the Length check never runs on null text.
            if (!int.TryParse(LocationElevation, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, TranslationManager.CurrentCulture.NumberFormat, out int elevParse) || LocationElevation.Length == 0)
            {
                ValidationText = ErrorStrings.ElevationError;
                IsDataValidated = false;

                return;
            }

            // Example: online, floor "1,500", volume "0" and elevation "300" make the location
            // check fail, so ValidationText ends as the address error, overwriting the volume
            // error, and IsDataValidated is false.
            IsDataValidated = isLocationSectionValid;

            if (IsDataValidated)
            {
                IsDataValidated = true;
                ValidationText = "";
            }
            else
            {
                IsDataValidated = false;
            }
        }

        /// <summary>
        /// Runs the address and numeric checks and returns the rule for the current mode, setting
        /// IsAddressValidated and ValidationText along the way.
        /// </summary>
        private bool ValidateLocationFields()
        {
            bool isValid = false;
            // The typed address can stand in for a verified one only while offline; online this is
            // always false.
            var addressFieldsFilledOut = !IsOnline && !string.IsNullOrWhiteSpace(LocationAddress1) && !string.IsNullOrWhiteSpace(LocationCity)
                && !string.IsNullOrWhiteSpace(LocationState) && !string.IsNullOrWhiteSpace(LocationZip) && !string.IsNullOrWhiteSpace(LocationCountry);
            // Tracks the five required address fields alone, independent of mode, for the search
            // command and the new-construction rule.
            if (!string.IsNullOrWhiteSpace(LocationAddress1) && !string.IsNullOrWhiteSpace(LocationCity)
                 && !string.IsNullOrWhiteSpace(LocationState) && !string.IsNullOrWhiteSpace(LocationZip) && !string.IsNullOrWhiteSpace(LocationCountry))
            {
                IsAddressValidated = true;
            }
            else
            {
                IsAddressValidated = false;
                ValidationText = VMStrings.AddressCityStateEtcRequired;
            }

            // All three numeric fields use the current culture's grouping and decimal separators;
            // a parse failure sets the value to false.
            var squareFootageValid = int.TryParse(LocationFloorArea, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, TranslationManager.CurrentCulture.NumberFormat, out int squareFootageParsed);
            var volumeValid = int.TryParse(LocationVolume, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, TranslationManager.CurrentCulture.NumberFormat, out int volumeParsed);
            var envelopeSurfaceAreaValid = int.TryParse(LocationEnvelopeSurfaceArea, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, TranslationManager.CurrentCulture.NumberFormat, out int envelopeSurfaceAreaParsed);
            // Floor area must be a positive integer: "0" or "" fail, "2,000" passes with comma
            // grouping.
            var squareFootagesValid = squareFootageValid && LocationFloorArea.Length > 0 && squareFootageParsed > 0;
            if (!squareFootagesValid)
            {
                ValidationText = ErrorStrings.SquareFootageError;
            }

            // Envelope area only sets the message; it is not part of dataFieldsValid below.
            if (!(envelopeSurfaceAreaValid && LocationEnvelopeSurfaceArea.Length > 0 && envelopeSurfaceAreaParsed > 0))
            {
                ValidationText = ErrorStrings.EnvelopeSurfaceAreaError;
            }

            var volumesValid = volumeValid && LocationVolume.Length > 0 && volumeParsed > 0;
            if (!volumesValid)
            {
                ValidationText = ErrorStrings.VolumeError;
            }

            // Floor area and volume are the numeric fields that decide validity.
            var dataFieldsValid = squareFootagesValid && volumesValid;
            // Three modes: new construction needs the typed address; online needs a selected found
            // location; offline needs the typed address. All three also need valid floor area and
            // volume.
            if (LocationIsNewConstruction)
            {
                isValid = IsAddressValidated && dataFieldsValid;
            }
            else if (IsOnline)
            {
                isValid = SelectedFoundLocation != null && dataFieldsValid;
            }
            else
            {
                isValid = addressFieldsFilledOut && dataFieldsValid;
            }

            return isValid;
        }

        /// <summary>
        /// Ensures the five groups are present, in the order single-point, multi-point, duct,
        /// repeated single-point, unknown, with empty test lists.
        /// </summary>
        private void InitializeTestGroups()
        {
            try
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        // First use adds the groups; later calls keep them and only clear their
                        // tests.
                        if (FanTestCategoryGroups.Count == 0)
                        {
                            FanTestCategoryGroups.Add(_spGroup);
                            FanTestCategoryGroups.Add(_multiGroup);
                            FanTestCategoryGroups.Add(_ductGroup);
                            FanTestCategoryGroups.Add(_repeatedGroup);
                            FanTestCategoryGroups.Add(_unknownGroup);
                        }
                        else
                        {
                            foreach (LocalTestTypeGroup group in FanTestCategoryGroups)
                            {
                                group.FanTests.Clear();
                            }
                        }
                    });
            }
            catch (Exception ex)
            {
                // Reached only if the work throws on the calling thread; the groups are reset from
                // _allGroups and the collection change is announced.
                LogDebugMessage($"OfflineTestsViewModel.InitializeTestGroups - Exception: {ex.ToString()}");
                FanTestCategoryGroups.Clear();
                foreach (LocalTestTypeGroup group in _allGroups)
                {
                    FanTestCategoryGroups.Add(group);
                }

                RaisePropertyChanged("FanTestCategoryGroups");
            }
        }

        /// <summary>
        /// Sorts tests into the category groups; an empty or null sequence returns early and skips
        /// the UploadEnabled refresh.
        /// </summary>
        private void LoadTestsToBrowse(IEnumerable<LocalFanTest> offlineTests)
        {
            if (offlineTests == null || offlineTests.Count() == 0)
            {
                return;
            }

            // Clears the groups again so repeated loads never duplicate tests.
            InitializeTestGroups();

            foreach (LocalFanTest fantest in offlineTests)
            {
                // Checks run in order, so the first match wins: a multi-point test also marked as
                // a duct test goes to the multi-point group. Tests matching nothing go to
                // single-point.
                if (fantest.Test?.TestType == null)
                {
                    var unknownGroup = FanTestCategoryGroups.FirstOrDefault(g => g.Name == UNKNOWNGROUPNAME);
                    if (unknownGroup != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            unknownGroup.FanTests.Add(fantest);
                        });
                    }
                }
                else if (fantest.Test.TestType.TestPointsType == "MultiPoint")
                {
                    var multiGroup = FanTestCategoryGroups.FirstOrDefault(g => g.Name == MPGROUPNAME);
                    if (multiGroup != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            multiGroup.FanTests.Add(fantest);
                        });
                    }
                }
                else if (fantest.Test.TestType.TestPointsType == "RepeatedSinglePoint")
                {
                    var repeatedGroup = FanTestCategoryGroups.FirstOrDefault(g => g.Name == RSPGROUPNAME);
                    if (repeatedGroup != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            repeatedGroup.FanTests.Add(fantest);
                        });
                    }
                }
                else if (fantest.Test.TestType.IsDuctTest)
                {
                    var ductGroup = FanTestCategoryGroups.FirstOrDefault(g => g.Name == DTGROUPNAME);
                    if (ductGroup != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ductGroup.FanTests.Add(fantest);
                        });
                    }
                }
                else
                {
                    var spGroup = FanTestCategoryGroups.FirstOrDefault(g => g.Name == SPGROUPNAME);
                    if (spGroup != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            spGroup.FanTests.Add(fantest);
                        });
                    }
                }
            }

            // Rechecked after loading so the upload buttons reflect the current online and busy
            // state.
            CheckIsUploadEnabled();
        }

        /// <summary>
        /// Reads all pending tests from storage and feeds them, oldest first, into
        /// LoadOfflineTests.
        /// </summary>
        private async Task LoadAllUserOfflineTestsAsync()
        {
            List<PendingUploadTest> tests = await UserDataManager.GetTestsPendingInsertAsync();
            List<LocalFanTest> testList = new List<LocalFanTest>();

            // Sorting by TestDate ascending only matters for two or more tests; one test needs no
            // ordering.
            if (tests != null && tests.Count > 1)
            {
                tests = tests.OrderBy(t => t.Test.TestDate).ToList();
            }

            var TestCategory = new FanTestCategory(VMStrings.OfflineTests);
            if (tests.Count > 0)
            {
                foreach (var test in tests)
                {
                    // Each stored pending test is wrapped with its file name so later deletes and
                    // uploads can locate it.
                    testList.Add(new LocalFanTest().CreateLocalFanTest(test.Test, test.FileName, false));
                }
            }

            // An empty result still goes through LoadOfflineTests, which clears all lists.
            LoadOfflineTests(testList);
        }

        /// <summary>
        /// Builds the four header labels from the native unit set's display names.
        /// </summary>
        private void InitUnitStrings()
        {
            ElevationHeaderText = VMStrings.OneParameter.ElevationUnits(UnitsManager.RCloudNativeUnits.LinearUnit.Display);
            FloorAreaHeaderText = VMStrings.OneParameter.FloorAreaUnits(UnitsManager.RCloudNativeUnits.SquareInputUnit.Display);
            VolumeHeaderText = VMStrings.OneParameter.VolumeUnits(UnitsManager.RCloudNativeUnits.CubicUnit.Display);
            EnvelopeSurfaceAreaText = VMStrings.OneParameter.EnvelopeAreaUnits(UnitsManager.RCloudNativeUnits.SquareInputUnit.Display);
        }

        internal void SelectedUnitsChanged(CommonCalcApp.UnitSet originalUnits, CommonCalcApp.UnitSet targetUnits)
        {
        }

        /// <summary>
        /// Raises the change notification directly, without going through DispatcherHelper.
        /// </summary>
        private void RaiseLocationIsNewConstructionChanged()
        {
            RaisePropertyChanged(LocationIsNewConstructionPropertyName);
        }
    }
}
