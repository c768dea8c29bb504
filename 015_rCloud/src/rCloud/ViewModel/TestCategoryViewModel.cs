/*
 * Shows the fan tests recorded at one test location, sorted into five groups by test kind and
 * exposed as a bindable list of groups. LoadTestCategory sets the header properties, cancels any
 * running load, clears the groups and starts a background task. That task reads the location's
 * tests, builds FanTest objects and posts them to the UI thread, where they are sorted into the
 * groups. All loads share one cancellation token source, guarded by a lock, and each posted step
 * rechecks its own token so that a replaced load leaves no groups behind. Commands open a test,
 * start a new test at the location, show the location on a map, filter the visible groups or go
 * back, and an online-status message restarts the load when connectivity returns.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using rCloud.StringClasses;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;

using CommonCalcApp;

using rCloud.Common;
using rCloud.Model;
using rCloud.Services;
using rCloud.DataManagement;

using rCloudMobile.Droid;

using rCloudServiceClient;
using PeldaRel;

using BingMapsVerification;
using ExternalLauncherService.Droid;
using MvvmLightAppCompat.Threading;
#endregion

namespace rCloud.ViewModel
{
    /// <summary>
    /// Holds the same five group objects for its whole lifetime; a load changes only their contents
    /// and which of them appear in FanTestCategoryGroups.
    /// </summary>
    public class TestCategoryViewModel : ViewModelBase, IDisposable
    {
        #region Class Variables
        private const string CLASSNAME = "TestCategoryViewModel";

        private readonly IRcloudNavigationService _navigationService;
        private readonly ISelsatoGeoCodingAndWeatherService _locationService;
        private readonly IRcloudMobileServiceClient _azureService;

        /// <summary>
        /// Positions passed to AddOrInsert when ShowAllTests restores a group; they follow the
        /// order in which LoadCategoryTestGroups adds groups: single-point, multi-point, duct,
        /// repeated, exhaust.
        /// </summary>
        private const int SPGROUPINDEX = 0;
        private const int MPGROUPINDEX = 1;
        private const int DTGROUPINDEX = 2;
        private const int RSPGROUPINDEX = 3;
        private const int EFTGROUPINDEX = 4;

        internal readonly TestTypeGroup SpGroup;
        internal readonly TestTypeGroup MultiGroup;
        internal readonly TestTypeGroup DuctGroup;
        internal readonly TestTypeGroup RepeatedGroup;
        internal readonly TestTypeGroup ExhaustFanTestGroup;

        /// <summary>
        /// Every group, shown or not; UnloadCategoryTests clears through this list, and the map
        /// search reads tests from it even when the view shows only one group.
        /// </summary>
        internal readonly List<TestTypeGroup> AllGroups = new List<TestTypeGroup>();

        private readonly object _initGroupsLocker = new object();
        private readonly object _testLoadLocker = new object();

        /// <summary>
        /// Admits one online-status message at a time, so that two messages cannot interleave the
        /// comparison with _isOnline and its update.
        /// </summary>
        private readonly SemaphoreSlim _onlineStatusSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Replaced on every load; each load checks the token it was started with, so cancelling
        /// the current source stops only that load.
        /// </summary>
        private CancellationTokenSource _loadingCts = new CancellationTokenSource();

        /// <summary>
        /// Last connectivity state seen; a reload happens only on a change from offline to online.
        /// </summary>
        private bool _isOnline;
        #endregion

        #region Constructors
        public TestCategoryViewModel(IRcloudNavigationService navigationService, ISelsatoGeoCodingAndWeatherService locationService, IRcloudMobileServiceClient mobileService)
        {
            _navigationService = navigationService;

            _locationService = locationService;

            _azureService = mobileService;

            // Seeding from the app's current state means that a first message reporting online
            // does not reload tests already loaded while online.
            _isOnline = App.IsOnline;

            // Writes the header text fields directly, before any view binds, using the current
            // unit set.
            InitUnitStrings();

            SpGroup = new TestTypeGroup(VMStrings.SinglePointTests);
            MultiGroup = new TestTypeGroup(VMStrings.MultiPointTests);
            DuctGroup = new TestTypeGroup(VMStrings.DuctTests);
            RepeatedGroup = new TestTypeGroup(VMStrings.RepeatedSinglePointTests);
            ExhaustFanTestGroup = new TestTypeGroup(VMStrings.ExhaustFanTests);

            NewTestFromLocationCommand = new RelayCommand(async () => await NewTestFromLocationAsync());

            LaunchLocationMapCommand = new RelayCommand(async () => await LaunchTestLocationMap());

            GoToFanTestCommand = new RelayCommand<FanTest>(async (FanTest fantest) => await GoToFanTestAsync(fantest));

            ShowAllTestsCommand = new RelayCommand(ShowAllTests);
            ToggleFanTestGroupViewCommand = new RelayCommand<string>(name => ToggleFanTestGroupView(name));

            GoBackCommand = new RelayCommand(GoBack);

            // Registered with this instance as recipient; Dispose unregisters it.
            Messenger.Default.Register<OnlineStatusMessage>(this, async (msg) => await OnlineStatusChanged(msg));

            // This order is the order in which the map search and UnloadCategoryTests walk the
            // groups; it does not set the display order.
            AllGroups.Add(SpGroup);
            AllGroups.Add(MultiGroup);
            AllGroups.Add(DuctGroup);
            AllGroups.Add(RepeatedGroup);
            AllGroups.Add(ExhaustFanTestGroup);
        }
        #endregion

        #region Commands
        public RelayCommand NewTestFromLocationCommand { get; set; }
        public RelayCommand LaunchLocationMapCommand { get; set; }
        public RelayCommand<FanTest> GoToFanTestCommand { get; set; }
        public RelayCommand ShowAllTestsCommand { get; set; }
        public RelayCommand<string> ToggleFanTestGroupViewCommand { get; set; }
        public RelayCommand GoBackCommand { get; set; }
        #endregion

        #region Local Variables
        #region UI Strings
        /// <summary>
        /// Read from the app strings on each access, so a language change shows on the next read;
        /// both serializers skip it.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public TestCategoryStrings VMStrings => App.AppStrings.TestCategory;

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        private readonly ObservableCollection<TestTypeGroup> _fanTestCategoryGroups = new ObservableCollection<TestTypeGroup>();
        /// <summary>
        /// The groups currently visible, a subset of AllGroups holding the same objects, so
        /// clearing a group's tests also empties it here.
        /// </summary>
        public ObservableCollection<TestTypeGroup> FanTestCategoryGroups
        {
            get { return _fanTestCategoryGroups; }
        }

        #region Header Text
        private string _categoryTitle = "";
        public const string CategoryTitlePropertyName = "CategoryTitle";
        /// <summary>
        /// As with the other properties, the setter raises change notification only when the value
        /// differs, and raises it on the calling thread.
        /// </summary>
        public string CategoryTitle
        {
            get { return _categoryTitle; }
            set
            {
                if (_categoryTitle == value)
                {
                    return;
                }
                _categoryTitle = value;
                RaisePropertyChanged(CategoryTitlePropertyName);
            }
        }

        public const string LocationImageUriPropertyName = "LocationImageUri";
        private Uri _locationImageUri = null;
        public Uri LocationImageUri
        {
            get { return _locationImageUri; }
            set
            {
                if (_locationImageUri == value)
                {
                    return;
                }
                _locationImageUri = value;
                RaisePropertyChanged(LocationImageUriPropertyName);
            }
        }

        public const string CategoryLocationPropertyName = "CategoryLocation";
        private UnitConvertedTestLocation _categoryLocation = null;
        public UnitConvertedTestLocation CategoryLocation
        {
            get { return _categoryLocation; }
            set
            {
                if (_categoryLocation == value)
                {
                    return;
                }
                _categoryLocation = value;
                RaisePropertyChanged(CategoryLocationPropertyName);
            }
        }
        #endregion

        #region Actions In Progress
        public const string DeletingTestPropertyName = "DeletingTest";
        private bool _deletingTest;
        public bool DeletingTest
        {
            get { return _deletingTest; }
            set
            {
                if (_deletingTest == value)
                {
                    return;
                }
                _deletingTest = value;
                RaisePropertyChanged(DeletingTestPropertyName);
            }
        }

        public const string LoadingTestsPropertyName = "LoadingTests";
        private bool _loadingTests;
        public bool LoadingTests
        {
            // Unlike the other properties, this one posts its notification to the UI thread,
            // because the background loading task sets it from a worker thread.
            get { return _loadingTests; }
            set
            {
                if (_loadingTests != value)
                {
                    _loadingTests = value;
                    DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(LoadingTestsPropertyName));
                }
            }
        }
        #endregion

        #region Unit System based strings
        /// <summary>
        /// Default text shown until InitUnitStrings replaces it with text that names the current
        /// units.
        /// </summary>
        private string _floorAreaHeaderText = "Floor area";
        public const string FloorAreaHeaderTextPropertyName = "FloorAreaHeaderText";
        public string FloorAreaHeaderText
        {
            get { return _floorAreaHeaderText; }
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

        private string _elevationHeaderText = "Elevation";
        public const string ElevationHeaderTextPropertyName = "ElevationHeaderText";
        public string ElevationHeaderText
        {
            get { return _elevationHeaderText; }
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

        private string _volumeHeaderText = "Volume";
        public const string VolumeHeaderTextPropertyName = "VolumeHeaderText";
        public string VolumeHeaderText
        {
            get { return _volumeHeaderText; }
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
        #endregion
        #endregion
        #endregion

        #region Instance(Dynamic) Methods
        /// <summary>
        /// Runs the same sequence as LoadTestCategory but keeps the current title, location and
        /// image; used when connectivity returns.
        /// </summary>
        private void BackgroundReloadTests()
        {
            // The lock makes the unload and the swap to a fresh token one step, so two reloads
            // cannot interleave. The old token source is cancelled before it is replaced, so a
            // load already running does not post its groups.
            lock (_testLoadLocker)
            {
                _loadingCts?.Cancel();
                UnloadCategoryTests();

                _loadingCts = new CancellationTokenSource();
                BackgroundLoadCategoryTests(_loadingCts.Token);
            }
        }

        /// <summary>
        /// Cancels the running load and clears the groups before leaving, so a load still in flight
        /// posts no groups to a page that is no longer shown.
        /// </summary>
        internal void GoBack()
        {
            _loadingCts?.Cancel();
 
            UnloadCategoryTests();
            
            _navigationService.NavigateToMainPage();
        }

        /// <summary>
        /// Example: while offline, an online message arrives and the tests reload; a second online
        /// message finds _isOnline already true and does nothing; an offline message only records
        /// the state.
        /// </summary>
        private async Task OnlineStatusChanged(OnlineStatusMessage msg)
        {
            await _onlineStatusSemaphore.WaitAsync();

            try
            {
                if (msg.IsOnline && !_isOnline)
                {
                    BackgroundReloadTests();
                }

                _isOnline = msg.IsOnline;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown; the finally block still releases the
                // semaphore.
                App.LogDebugMessage($"{CLASSNAME}.OnlineStatusChanged - EXCEPTION: {ex.Message}");
            }
            finally
            {
                // Released in finally so that one failed reload cannot block every later message.
                _onlineStatusSemaphore.Release();
            }
        }

        /// <summary>
        /// Does nothing for a null test. It sets up FanTestViewModel with the chosen test before
        /// navigating, so the test view opens with its data already set; any failure is logged and
        /// the navigation is skipped.
        /// </summary>
        internal async Task GoToFanTestAsync(FanTest fanTest)
        {
            App.LogDebugMessage($"{CLASSNAME}.GoToFanTestAsync({fanTest?.Title})");

            try
            {
                if (fanTest != null)
                {
                    // A test without its own location takes the category's location, converted to
                    // the service model type.
                    if (fanTest.Test.TestLocation == null)
                    {
                        fanTest.Test.TestLocation = (rCloudServiceClient.DataModel.TestLocation)CategoryLocation;
                    }

                    FanTestViewModel fanTestVm = App.Locator.FanTestVM;

                    // The loading flag covers the wait while the test view model is set up.
                    LoadingTests = true;
                    await fanTestVm.SetCurrentFanTestAsync(fanTest);
                    LoadingTests = false;

                    _navigationService.NavigateTo("FanTestView");
                }
            }
            catch (Exception ex)
            {
                App.LogAppException(ex);
            }
        }

        //Sets the selected category and starts the async test loading process
        internal void LoadTestCategory(FanTestLocationCategory category)
        {
            App.LogDebugMessage($"{CLASSNAME}.LoadTestCategory({category.Title})");

            // The header properties are set first because the background task reads
            // CategoryLocation and LocationImageUri when it runs.
            CategoryTitle = category.Title;
            // Wraps the location in the current unit set so that its values display in the
            // selected units.
            CategoryLocation = new UnitConvertedTestLocation(category.Location, UnitsManager.CurrentUnitSet);
            LocationImageUri = category.ImagePath ?? null;

            // Same cancel, clear and restart sequence as BackgroundReloadTests, under the same
            // lock.
            lock (_testLoadLocker)
            {
                _loadingCts?.Cancel();
                UnloadCategoryTests();

                _loadingCts = new CancellationTokenSource();
                BackgroundLoadCategoryTests(_loadingCts.Token);
            }
        }

        /// <summary>
        /// Starts the load without awaiting it; the task reads CategoryLocation when it runs and
        /// does nothing if it is null at that moment.
        /// </summary>
        private void BackgroundLoadCategoryTests(CancellationToken cancellationToken)
        {
            Task.Run(async () =>
            {
                if (CategoryLocation != null)
                {
                    LoadingTests = true;

                    try
                    {
                    // Missing downloads are attempted only when no background data sync is
                    // running.
                    bool attemptMissingDownloads = !App.Locator.Main.BackgroundDataSyncInProgress;
                    var testsAtLocation = await UserDataManager.GetTestsAtTestLocationAsync(CategoryLocation.Id, attemptMissingDownloads);


                    List<FanTest> locationFanTests = new List<FanTest>();

                    foreach(var dbTest in testsAtLocation)
                    {
                        // Checked once per test, so a cancelled load stops before building more
                        // FanTest objects and posts no groups.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }

                        // Only tests that have a picture reference are checked for a local copy of
                        // the picture.
                        if (!string.IsNullOrWhiteSpace(dbTest.Picture))
                        {
                            await UserDataManager.CheckDownloadTestPictureAsync(dbTest);
                        }

                        // Each test is built with the category image path, or null when there is
                        // no image.
                        FanTest fanTest = await new FanTest().CreateFanTestAsync(dbTest, LocationImageUri?.OriginalString);

                        locationFanTests.Add(fanTest);
                    }

                    if (!cancellationToken.IsCancellationRequested)
                    {
                        // The groups are built on the UI thread because they are bound
                        // collections; the token is passed along because the load may be cancelled
                        // while this post waits in the queue.
                        DispatcherHelper.CheckBeginInvokeOnUI(() => LoadCategoryTestGroups(locationFanTests, cancellationToken));
                    }
                    }
                    catch (Exception ex)
                    {
                        App.LogAppException(ex);
                    }

                    // Posted whether the load succeeded, failed or was cancelled, so the indicator
                    // clears once the task ends.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        LoadingTests = false;
                    });
                }
            });
        }

        /// <summary>
        /// Runs before the new load starts, so any group fill from the cancelled load that is still
        /// queued on the UI thread will find its token cancelled and return without adding tests.
        /// </summary>
        private void UnloadCategoryTests()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                foreach (var group in AllGroups)
                {
                    group.FanTests.Clear();
                }
                FanTestCategoryGroups.Clear();
            });
        }

        /// <summary>
        /// Runs on the UI thread. The first matching rule decides the group: duct, then exhaust
        /// fan, then the multi-point and repeated single-point types, and anything else counts as
        /// single-point, so a test flagged as both duct and exhaust goes to the duct group.
        /// </summary>
        private void LoadCategoryTestGroups(List<FanTest> locationTests, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            App.LogDebugMessage(String.Format("{0}.LoadCategoryTestGroups({1} tests)", CLASSNAME, locationTests.Count));

            List<FanTest> ductFanTests = new List<FanTest>();
            List<FanTest> singleFanTests = new List<FanTest>();
            List<FanTest> multiFanTests = new List<FanTest>();
            List<FanTest> repeatedFanTests = new List<FanTest>();
            List<FanTest> exhaustFanTests = new List<FanTest>();

            foreach (var fantest in locationTests)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                if (fantest.Test.TestType.IsDuctTest)
                {
                    ductFanTests.Add(fantest);
                }
                else if (fantest.Test.TestType.IsExhaustFanTest)
                {
                    exhaustFanTests.Add(fantest);
                }
                else if (fantest.Test.TestType.TestPointsType == "MultiPoint")
                {
                    multiFanTests.Add(fantest);
                }
                else if (fantest.Test.TestType.TestPointsType == "RepeatedSinglePoint")
                {
                    repeatedFanTests.Add(fantest);
                }
                else
                {
                    singleFanTests.Add(fantest);
                }
            }

            // Cancellation is checked again before the shared groups are filled and before they
            // are shown, since a newer load fills these same group objects.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // SortFanTests appends, so the groups must already be empty; UnloadCategoryTests
            // clears them before every load.
            SortFanTests(DuctGroup, ductFanTests);
            SortFanTests(SpGroup, singleFanTests);
            SortFanTests(MultiGroup, multiFanTests);
            SortFanTests(RepeatedGroup, repeatedFanTests);
            SortFanTests(ExhaustFanTestGroup, exhaustFanTests);

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Only non-empty groups are shown, always in the order single-point, multi-point,
            // duct, repeated, exhaust.
            if (SpGroup.FanTests.Count > 0)
            {
                FanTestCategoryGroups.Add(SpGroup);
            }

            if (MultiGroup.FanTests.Count > 0)
            {
                FanTestCategoryGroups.Add(MultiGroup);
            }

            if (DuctGroup.FanTests.Count > 0)
            {
                FanTestCategoryGroups.Add(DuctGroup);
            }

            if (RepeatedGroup.FanTests.Count > 0)
            {
                FanTestCategoryGroups.Add(RepeatedGroup);
            }

            if (ExhaustFanTestGroup.FanTests.Count > 0)
            {
                FanTestCategoryGroups.Add(ExhaustFanTestGroup);
            }
        }

        /// <summary>
        /// Adds the tests newest first by TestDate: with dates A earlier than B earlier than C,
        /// input in the order A, C, B is added as C, B, A. A list of zero or one items is added as
        /// it is, and a null group or list adds nothing.
        /// </summary>
        private void SortFanTests(TestTypeGroup group, List<FanTest> fanTests)
        {
            if (group != null && fanTests != null)
            {
                List<FanTest> sortedSinglePointFantests = null;

                if (fanTests.Count > 1)
                {
                    sortedSinglePointFantests = fanTests.OrderByDescending(ft => ft.Test.TestDate).ToList();
                }
                else
                {
                    sortedSinglePointFantests = fanTests;
                }

                foreach (var fanTest in sortedSinglePointFantests)
                {
                    group.FanTests.Add(fanTest);
                }
            }
        }

        /// <summary>
        /// The location is captured before the await; when the main view model reports that the new
        /// test has started, CategoryLocation is cleared, so the map and new-test commands return
        /// early until a category is loaded again.
        /// </summary>
        private async Task NewTestFromLocationAsync()
        {
            if (CategoryLocation == null)
            {
                return;
            }

            var locationToAssignTest = CategoryLocation;

            if (await App.Locator.Main.StartNewTestFromLocationAsync(locationToAssignTest))
            {
                CategoryLocation = null;
            }
        }

        /// <summary>
        /// Takes coordinates from the first source that yields them: the location's own
        /// coordinates, then the average of the GPS-verified tests, then an address search. The
        /// source that succeeds also sets the map label.
        /// </summary>
        private async Task LaunchTestLocationMap()
        {
            // This device type gets an error message instead of a map.
            if (App.IsDM32XAndroid)
            {
                await App.ShowMessageAsync(App.AppStrings.ButtonsAndDialogs.Error, VMStrings.MapUnavailable);
                return;
            }

            if (CategoryLocation == null)
            {
                return;
            }

            double lat = 0;
            double lon = 0;
            string mapLabel = "";

            if (CategoryLocation.HasCoordinates)
            {
                lat = CategoryLocation.Lat.Value;
                lon = CategoryLocation.Long.Value;
                mapLabel = VMStrings.OneParameter.VerifiedLocationOfAddressX(CategoryLocation.DisplayAddress);
            }
            else
            {
                // Tests are read from every group, not only the visible ones.
                var fantests = AllGroups.SelectMany(g => g.FanTests);

                // A location with neither coordinates nor tests stops here without showing a
                // message.
                if (fantests != null && fantests.Count() > 0)
                {
                    double? fantestLat = fantests.Where(f => f.Test.GpsVerified).Select(t => t.Test.GpsLat).Average();
                    double? fantestLon = fantests.Where(f => f.Test.GpsVerified).Select(t => t.Test.GpsLon).Average();

                    // When the averages have no value, lat and lon stay 0 and the address search
                    // below runs.
                    if (fantestLat.HasValue && fantestLon.HasValue)
                    {
                        lat = fantestLat.Value;
                        lon = fantestLon.Value;
                        mapLabel = VMStrings.OneParameter.TechniciansVerifiedLocationForTestX(CategoryLocation.DisplayAddress);
                    } 
                }
                else
                {
                    return; //No fan tests so there's nothing to search for
                }
            }

            // A latitude and longitude of exactly 0 means that no earlier source gave coordinates.
            if (lat == 0 && lon == 0)
            {
                // Passes every address part and a high confidence level to the geocoding service.
                var foundLocations = await _locationService.FindLocationsByAddressAsync(CategoryLocation.Address1, CategoryLocation.City, CategoryLocation.State, CategoryLocation.Zip, CategoryLocation.Country, CategoryLocation.SuiteNumber, CategoryLocation.Address2, BingMapsResponseConfidence.High, true);

                if (foundLocations != null && foundLocations.Count > 0 && foundLocations[0].Location.Point != null)
                {
                    // Only the first result is used; Bing Maps points list latitude before
                    // longitude.
                    lat = foundLocations[0].Location.Point.Coordinates[0];
                    lon = foundLocations[0].Location.Point.Coordinates[1];
                    mapLabel = VMStrings.OneParameter.AddressSearchResultsForAddressX(CategoryLocation.DisplayAddress);
                }
            }

            if (lat == 0 && lon == 0)
            {
                // If the position is still 0,0 after the search, the user is told and no map
                // opens.
                await App.ShowMessageAsync(VMStrings.UnableToFindLocationOnMap, "");
                return;
            }

            ExternalLauncher.Current.LaunchMap(mapLabel, lat, lon);
        }

        /// <summary>
        /// On the UI thread, adds back each non-empty group that ToggleFanTestGroupView removed,
        /// each at its fixed index from the constants; groups already shown stay where they are.
        /// </summary>
        private void ShowAllTests()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (SpGroup.FanTests.Count > 0 && !FanTestCategoryGroups.Contains(SpGroup))
                {
                    FanTestCategoryGroups.AddOrInsert(SPGROUPINDEX, SpGroup);
                }

                if (MultiGroup.FanTests.Count > 0 && !FanTestCategoryGroups.Contains(MultiGroup))
                {
                    FanTestCategoryGroups.AddOrInsert(MPGROUPINDEX, MultiGroup);
                }

                if (DuctGroup.FanTests.Count > 0 && !FanTestCategoryGroups.Contains(DuctGroup))
                {
                    FanTestCategoryGroups.AddOrInsert(DTGROUPINDEX, DuctGroup);
                }

                if (RepeatedGroup.FanTests.Count > 0 && !FanTestCategoryGroups.Contains(RepeatedGroup))
                {
                    FanTestCategoryGroups.AddOrInsert(RSPGROUPINDEX, RepeatedGroup);
                }

                if (ExhaustFanTestGroup.FanTests.Count > 0 && !FanTestCategoryGroups.Contains(ExhaustFanTestGroup))
                {
                    FanTestCategoryGroups.AddOrInsert(EFTGROUPINDEX, ExhaustFanTestGroup);
                }
            });
        }

        /// <summary>
        /// Leaves only the group named groupName visible: the group is added if it is absent, and
        /// the loop then removes every other group. The loop runs backwards so that a removal does
        /// not shift items it has yet to visit. The name is compared with VMStrings, so
        /// ReloadStringProperties must keep the group names in step with the strings.
        /// </summary>
        private void ToggleFanTestGroupView(string groupName)
        {
            if (FanTestCategoryGroups.FirstOrDefault(g => g.Name == groupName) == null)
            {
                if (groupName == VMStrings.DuctTests)
                {
                    FanTestCategoryGroups.Add(DuctGroup);
                }
                else if (groupName == VMStrings.MultiPointTests)
                {
                    FanTestCategoryGroups.Add(MultiGroup);
                }
                else if (groupName == VMStrings.RepeatedSinglePointTests)
                {
                    FanTestCategoryGroups.Add(RepeatedGroup);
                }
                else if (groupName == VMStrings.ExhaustFanTests)
                {
                    FanTestCategoryGroups.Add(ExhaustFanTestGroup);
                }
                else //SinglePointTests
                {
                    FanTestCategoryGroups.Add(SpGroup);
                }
            }

            for (int i = FanTestCategoryGroups.Count - 1; i >= 0; i--)
            {
                if (FanTestCategoryGroups[i].Name != groupName)
                {
                    FanTestCategoryGroups.Remove(FanTestCategoryGroups[i]);
                }
            }
        }

        /// <summary>
        /// Sets the backing fields without change notification, which suits the constructor, where
        /// nothing is bound yet.
        /// </summary>
        internal void InitUnitStrings()
        {
            _elevationHeaderText = VMStrings.OneParameter.ElevationUnits(UnitsManager.CurrentUnitSet.LinearUnit.Display);
            _floorAreaHeaderText = VMStrings.OneParameter.FloorAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display);
            _volumeHeaderText = VMStrings.OneParameter.VolumeUnits(UnitsManager.CurrentUnitSet.CubicUnit.Display);
        }

        /// <summary>
        /// Updates the headers through the setters so that bound views refresh, and switches the
        /// shown location to the new units.
        /// </summary>
        internal void SelectedUnitsChanged(UnitSet targetUnits)
        {
            ElevationHeaderText = VMStrings.OneParameter.ElevationUnits(targetUnits.LinearUnit.Display);
            FloorAreaHeaderText = VMStrings.OneParameter.FloorAreaUnits(targetUnits.SquareInputUnit.Display);
            VolumeHeaderText = VMStrings.OneParameter.VolumeUnits(targetUnits.CubicUnit.Display);

            if (CategoryLocation != null)
            {
                CategoryLocation.SetUnits(targetUnits);
            }
        }

        /// <summary>
        /// Renames the groups from the current strings; ToggleFanTestGroupView finds groups by
        /// these names.
        /// </summary>
        public void ReloadStringProperties()
        {
            if (SpGroup != null)
            {
                SpGroup.Name = VMStrings.SinglePointTests;
            }

            if (MultiGroup != null)
            {
                MultiGroup.Name = VMStrings.MultiPointTests;
            }

            if (DuctGroup != null)
            {
                DuctGroup.Name = VMStrings.DuctTests;
            }

            if (RepeatedGroup != null)
            {
                RepeatedGroup.Name = VMStrings.RepeatedSinglePointTests;
            }

            if (ExhaustFanTestGroup != null)
            {
                ExhaustFanTestGroup.Name = VMStrings.ExhaustFanTests;
            }
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Only a call with disposing set to true frees the semaphore and stops messenger delivery;
        /// disposedValue turns any later call into a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _onlineStatusSemaphore.Dispose();

                    Messenger.Default.Unregister(this);
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// No finalizer is declared, so this call is the only path that releases the semaphore and
        /// the messenger registration.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
