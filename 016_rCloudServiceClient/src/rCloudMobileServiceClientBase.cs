#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using rCloudServiceClient.DataModel;
using rCloudServiceClient.Handlers;
using rCloudServiceClient.Utils;
using PrivoMex;
using IxlaNex;
using IxlaNex.Enum;
using StringHelpers = GallaLia.Utils;

#endregion

namespace rCloudServiceClient
{
    public partial class rCloudMobileServiceClientBase : IRcloudMobileServiceClient, IDisposable
    {
        #region Event Declarations

        /// <summary>
        /// Event triggered when a background sync is started.
        /// </summary>
        /// <remarks>
        /// This event can be registered for if it is required
        /// to raise an event when a background sync is started.
        /// </remarks>
        public event EventHandler BackgroundSyncStarted;
        /// <summary>
        /// Invokes any handlers registered for the <see cref="BackgroundSyncStarted"/> event.
        /// </summary>
        private void OnBackgroundSyncStarted()
        {
            // Raising the event with no handlers registered does nothing.
            BackgroundSyncStarted?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Event triggered when a background sync has completed.
        /// </summary>
        /// <remarks>
        /// This event can be registered for if it is required
        /// to raise an event when a background sync is completed.
        /// </remarks>
        public event EventHandler BackgroundSyncComplete;
        /// <summary>
        /// Invokes any handlers registered for the <see cref="BackgroundSyncComplete"/> event.
        /// </summary>
        private void OnBackgroundSyncComplete()
        {
            // Raising the event with no handlers registered does nothing.
            BackgroundSyncComplete?.Invoke(this, new EventArgs());
        }
        #endregion

        #region Delegates

        /// <summary>
        /// Delegate method to perform when authentication has expired. Typically
        /// this would display some UI to allow the user to re-enter their account
        /// credentials.
        /// </summary>
        public Func<Task<rCloudServiceUser>> AuthenticationExpiredDelegate
        {
            get { return this._authenticationExpiredDelegate; }
        }
  
        #endregion

        #region Properties

        private string _authenticationTokenString;
        /// <summary>
        /// The current authentication token string.
        /// </summary>
        public string AuthenticationTokenString
        {
            get { return this._authenticationTokenString; }

            // The token can only be set inside this class, so IsUserLoggedIn changes only through
            // it.
            private set
            {
                this._authenticationTokenString = value;
            }
        }

        private string _authenticatedUserId;
        /// <summary>
        /// Get teh Id of the currently authenticated user.
        /// </summary>
        public string AuthenticatedUserId
        {
            get { return _authenticatedUserId; }
            // Setting a new id goes through AuthenticatedUserIdChanged, which moves StorePath to a
            // file named after that id.
            private set
            {
                // Assigning the same id again is ignored, so the store path is rewritten only when
                // the id actually changes.
                if (_authenticatedUserId == value)
                    return;
                _authenticatedUserId = value;
                AuthenticatedUserIdChanged(value);
            }
        }

        /// <summary>
        /// Path to local store DB
        /// </summary>
        public string StorePath { get; set; }

        /// <summary>
        /// Check to see if the current rCloudMobileServiceClient instance has a session key.
        /// </summary>
        /// <returns>True if a session key exists (therefore a user is logged in), otherwise returns false.</returns>
        public bool IsUserLoggedIn
        {
            get
            {
                try
                {
                    // The value counts as logged in as soon as any non-empty token is present.
                    // Expiry is not checked here.
                    return !String.IsNullOrEmpty(this.AuthenticationTokenString);
                }
                catch
                {
                    return false;
                }
            }
        }

        private readonly object _errorTableLocker = new object();

        /// <summary>
        /// Stores the rCloud service client URI.
        /// </summary>
        public string AppUrl
        {
            // This is either the unscrambled live address or the override without trailing
            // slashes.
            get { return this.RCLOUDAPPURL; }
        }

        /// <summary>
        /// Stores the device OS version.
        /// </summary>
        public string DeviceOSVersion { get; set; }
        #endregion

        #region Timer/Semaphore variables
        private readonly Stopwatch _performanceTimer = new Stopwatch();

        /// <summary>
        /// AccuracyLevel Semaphore
        /// </summary>
        readonly SemaphoreSlim _accuracySemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// BaselineTarget Semaphore
        /// </summary>
        readonly SemaphoreSlim _baselineSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// BuildingType Semaphore
        /// </summary>
        readonly SemaphoreSlim _buildingSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Door fan Semaphore
        /// </summary>
        readonly SemaphoreSlim _doorfanSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Error Report Semaphore
        /// </summary>
        readonly SemaphoreSlim _errorreportSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// PressureTarget Semaphore
        /// </summary>
        readonly SemaphoreSlim _pressureSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Address Semaphore
        /// </summary>
        readonly SemaphoreSlim _addressSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Technician Semaphore
        /// </summary>
        readonly SemaphoreSlim _technicianSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Test Semaphore
        /// </summary>
        readonly SemaphoreSlim _testSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Location Semaphore
        /// </summary>
        readonly SemaphoreSlim _locationSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// TestType Semaphore
        /// </summary>
        readonly SemaphoreSlim _testTypeSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// User Preference Semaphore
        /// </summary>
        readonly SemaphoreSlim _preferenceSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Air Duct Test Semaphore
        /// </summary>
        readonly SemaphoreSlim _title24DuctTestSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Blower Door Test Semaphore
        /// </summary>
        readonly SemaphoreSlim _title24BlowerTestSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Standards Authority Semaphore
        /// </summary>
        readonly SemaphoreSlim _standardsAuthoritySemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Authority Id Semaphore
        /// </summary>
        readonly SemaphoreSlim _authorityIdSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// ATTMA Blower Door Test Semaphore
        /// </summary>
        readonly SemaphoreSlim _attmaBlowerTestSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Test Data Set
        /// </summary>
        readonly SemaphoreSlim _testDataSetSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Flow EP Fan Semaphore
        /// </summary>
        readonly SemaphoreSlim _flowEPFanSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Flow EP Range Semaphore
        /// </summary>
        readonly SemaphoreSlim _flowEPRangeSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// ISO9972 Blower Door Test Semaphore
        /// </summary>
        readonly SemaphoreSlim _iso9972BlowerTestSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Exhaust Fan Test Semaphore
        /// </summary>
        readonly SemaphoreSlim _exhaustFanTestDataSetSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Resnet 380 Blower Test Semaphore
        /// </summary>
        readonly SemaphoreSlim _resnet380BlowerTestSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Resnet 380 Duct Air Test Semaphore
        /// </summary>
        readonly SemaphoreSlim _resnet380DuctTestSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Resnet380_2019 Blower Test Semaphore
        /// </summary>
        readonly SemaphoreSlim _resnet380_2019BlowerTestSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Connect check Semaphore
        /// </summary>
        readonly SemaphoreSlim _connectionCheckSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Connect TEST Semaphore
        /// </summary>
        readonly SemaphoreSlim _connectTestSemaphore = new SemaphoreSlim(1, 1);
        #endregion

        #region Endpoints & Authentication Tokens

        /// <summary>
        /// Stores the <see cref="RCLOUDAPPURL"/> address of the service.
        /// The value of the field is decoded with an algorithm in the <see 
        /// cref="IxlaNex.SelsatoOnlineServiceAddresses">
        /// SelsatoOnlineServiceAddresses.Live.RCloudServiceAddress</see> constant.
        /// </summary>
        private readonly string RCLOUDAPPURL;

        /// <summary>
        /// Stores the <see cref="RCLOUDAPPKEY"/> unique identifier of the service.
        /// The value of the field is decoded with an algorithm in the <see 
        /// cref="IxlaNex.SelsatoOnlineServiceAddresses">
        /// SelsatoOnlineServiceAddresses.Live.RCloudServiceApplicationKey</see> constant.
        /// </summary>
        private readonly string RCLOUDAPPKEY;
        /// <summary>
        /// All route fields are assigned once in the constructor. Each holds an unscrambled route
        /// or, with the override set, the scrambled value as it stands.
        /// </summary>
        private readonly string FindExcaliburDataForSerialApiRoute;
        private readonly string ExcaliburCalibrationPdfApiRoute;
        private readonly string CheckExcaliburDataApiRoute;
        private readonly string GaugeCheckBySerialNumberApiRoute;
        private readonly string GaugeCalibrationBySerialNumberApiRoute;
        private readonly string AddErrorReportRoute;
        private readonly string GetTechnicianLocationsStatsApiRoute;
        private readonly string AccountLoginApiRoute;
        private readonly string AppVersionsApiRoute;
        private readonly string GetTestCountForFlowEPFanApiRoute;
        private readonly string GetTestCountForTechnicianApiRoute;
        private readonly string GetFactoryFlowEPFanCountApiRoute;

        /// <summary>
        /// Handler that adds the authentication token header to requests sent to the service.
        /// </summary>
        private readonly RcloudAuthTokenHeaderHandler _authHeaderHandler;

        /// <summary>
        /// Stores an instance of the Azure Service for AJAX Mobile to 
        /// be consumed by the rCloud service.
        /// </summary>
        private readonly MobileServiceClient _rCloudClient;
        /// <summary>
        /// This holds a single technician for reuse between calls.
        /// </summary>
        private Technician _cachedTechnician;
        private bool disposedValue;
        private System.Collections.Concurrent.ConcurrentDictionary<string, CancellationTokenSource> _tokenSourceDictionary;
        private readonly IDebugLogger _debugLogger;
        private readonly Func<Task<rCloudServiceUser>> _authenticationExpiredDelegate;
        private readonly Func<bool> _checkConnectionDelegate;
        private readonly Func<Task<bool>> _checkConnectionAsyncDelegate;

        /// <summary>
        /// Mobile service sync table for Accuracy Level
        /// </summary>
        private IMobileServiceSyncTable<AccuracyLevel> _accuracyTable;
        /// <summary>
        /// Mobile service sync table for BaselineTarget
        /// </summary>
        private IMobileServiceSyncTable<BaselineTarget> _baselineTable;
        /// <summary>
        /// Mobile service sync table for Building Type
        /// </summary>
        private IMobileServiceSyncTable<BuildingType> _buildingTable;
        /// <summary>
        /// Mobile service sync table for DoorFan
        /// </summary>
        private IMobileServiceSyncTable<DoorFan> _doorfanTable;
        /// <summary>
        /// Mobile service sync table for Error Report
        /// </summary>
        private IMobileServiceSyncTable<ErrorReport> _errorreportTable;
        /// <summary>
        /// Mobile service sync table for Pressure Target
        /// </summary>
        private IMobileServiceSyncTable<PressureTarget> _pressureTable;
        /// <summary>
        /// Mobile service sync table for Addresses
        /// </summary>
        private IMobileServiceSyncTable<SavedAddress> _addressTable;
        /// <summary>
        /// Mobile service sync table for Technicians
        /// </summary>
        private IMobileServiceSyncTable<Technician> _technicianTable;
        /// <summary>
        /// Mobile service sync table for Tests
        /// </summary>
        private IMobileServiceSyncTable<Test> _testTable;
        /// <summary>
        /// Mobile service sync table for Locations
        /// </summary>
        private IMobileServiceSyncTable<TestLocation> _locationTable;
        /// <summary>
        /// Mobile service sync table for Test Types
        /// </summary>
        private IMobileServiceSyncTable<TestType> _testTypeTable;
        /// <summary>
        /// Mobile service sync table for User Preferences
        /// </summary>
        private IMobileServiceSyncTable<UserPreference> _preferenceTable;
        /// <summary>
        /// Mobile service sync table for Air Duct Testing
        /// </summary>
        private IMobileServiceSyncTable<Title24DuctTest> _title24DuctTestTable;
        /// <summary>
        /// Mobile service sync table for Blower Door Testing
        /// </summary>
        private IMobileServiceSyncTable<Title24BlowerDoorTest> _title24BlowerDoorTestTable;
        /// <summary>
        /// Mobile service sync table for Standards Authority
        /// </summary>
        private IMobileServiceSyncTable<StandardsAuthority> _standardsAuthorityTable;
        /// <summary>
        /// Mobile service sync table for Authority Ids
        /// </summary>
        private IMobileServiceSyncTable<AuthorityId> _authorityIdTable;
        /// <summary>
        /// Mobile service sync table for ATTMA Blower Door Testing
        /// </summary>
        private IMobileServiceSyncTable<ATTMABlowerDoorTest> _attmaBlowerDoorTestTable;
        /// <summary>
        /// Mobile service sync table for test data set
        /// </summary>
        private IMobileServiceSyncTable<TestDataSet> _testDataSetTable;
        /// <summary>
        /// Mobile service sync table for Flow EP Fan
        /// </summary>
        private IMobileServiceSyncTable<FlowEPFan> _flowEPFanTable;
        /// <summary>
        /// Mobile service sync table for Flow EP Range
        /// </summary>
        private IMobileServiceSyncTable<FlowEPRange> _flowEPRangeTable;
        /// <summary>
        /// Mobile service sync table for ISO9972 Blower Door Testing
        /// </summary>
        private IMobileServiceSyncTable<ISO9972BlowerDoorTest> _iso9972BlowerDoorTestTable;
        /// <summary>
        /// Mobile service sync table for Exhaust Fan Testing
        /// </summary>
        private IMobileServiceSyncTable<ExhaustFanTestDataSet> _exhaustFanTestDataSetTable;
        /// <summary>
        /// Mobile service sync table for Resnet380 Blower Door Testing
        /// </summary>
        private IMobileServiceSyncTable<Resnet380BlowerDoorTest> _resnet380BlowerDoorTestTable;
        /// <summary>
        /// Mobile service sync table for Resnet380 Duct Air Testing
        /// </summary>
        private IMobileServiceSyncTable<Resnet380DuctTest> _resnet380DuctTestTable;
        /// <summary>
        /// Mobile service sync table for Resnet380_2019 Blower Door Testing
        /// </summary>
        private IMobileServiceSyncTable<Resnet380_2019BlowerDoorTest> _resnet380_2019BlowerDoorTestTable;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the rCloudMobileServiceClientBase class.
        /// </summary>
        /// <param name="authExpiredDelegate">A reference to a delegate method to be invoked when authentication has been
        /// expired.</param>
        /// <param name="retroString">Client Id - default parameter specified in MainPageViewModel that allows the URI to use either the MockAPI URL or Production URL</param>
        /// <param name="checkConnectionDelegate">A reference to a delegate method that can be
        /// used to test whether or not the device can connect to the service client URI.</param>
        /// <exception cref="ArgumentNullException"><c>authExpiredDelegate</c> is <c>null</c>.</exception>
        public rCloudMobileServiceClientBase(Func<Task<rCloudServiceUser>> authExpiredDelegate, string retroString,
            Func<bool> checkConnectionDelegate = null, Func<Task<bool>> checkConnectionAsyncDelegate = null, IDebugLogger logger = null)
        {
            // The delegate is checked before any other field is assigned, so a null delegate
            // leaves nothing partly built.
            if (authExpiredDelegate == null)
                throw new ArgumentNullException(nameof(authExpiredDelegate));

            // A missing logger is replaced with DefaultDebugLogger, so _debugLogger is never null
            // after construction.
            if (logger == null) _debugLogger = new DefaultDebugLogger();
            else _debugLogger = logger;

            // With the RCLOUD_SERVICE_URL setting the address comes from it, and each scrambled value
            // is kept as it stands as the name of its route; without it they are unscrambled.
            string serviceUrl = Environment.GetEnvironmentVariable("RCLOUD_SERVICE_URL");
            // With no override the scrambled value is unscrambled with retroString, and then
            // prefixLength leading characters are cut off. For example, with prefixLength 4, a
            // 10-character unscrambled value keeps its last 6 characters. If the result is shorter
            // than prefixLength, Remove throws ArgumentOutOfRangeException from the constructor.
            // With the override set, the scrambled value is returned unchanged and prefixLength is
            // ignored.
            string Unscramble(string scrambled, int prefixLength = 0) => string.IsNullOrEmpty(serviceUrl)
                ? StringHelpers.UnscrambleString(retroString, scrambled).Remove(0, prefixLength) : scrambled;

            // The override address loses every trailing slash, so a value ending in "//" ends in
            // neither. The unscrambled address is used exactly as produced. The environment
            // variable is read only once, at construction, so changing it later has no effect on
            // this instance.
            this.RCLOUDAPPURL = string.IsNullOrEmpty(serviceUrl) ? StringHelpers.UnscrambleString(retroString, SelsatoOnlineServiceAddresses.Live.RCloudServiceAddress) : serviceUrl.TrimEnd('/');
            this.RCLOUDAPPKEY = Unscramble(SelsatoOnlineServiceAddresses.Live.RCloudServiceApplicationKey);
            this.FindExcaliburDataForSerialApiRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.ExcaliburGetFlowEPForFanRoute, 4);
            this.ExcaliburCalibrationPdfApiRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.ExcaliburCalibrationBySerialNumberRoute, 4);
            this.CheckExcaliburDataApiRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.ExcaliburCheckBySerialNumberRoute, 4);
            this.GaugeCheckBySerialNumberApiRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.ExcaliburGaugeCheckBySerialNumberRoute, 4);
            this.GaugeCalibrationBySerialNumberApiRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.ExcaliburGaugeCalibrationBySerialNumberRoute, 4);
            this.AddErrorReportRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.AddErrorReportRouteNoPrefix);
            this.GetTechnicianLocationsStatsApiRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.GetTechnicianLocationsStats);
            this.AccountLoginApiRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.AccountLogin);
            this.GetTestCountForFlowEPFanApiRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.QueryGetTestCountForFlowEPFan);
            this.GetTestCountForTechnicianApiRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.QueryGetTestCountForTechnician);
            this.GetFactoryFlowEPFanCountApiRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.QueryGetFactoryDefaultFlowEPFans);
            this.AppVersionsApiRoute = Unscramble(SelsatoOnlineServiceAddresses.WebApiRoutes.AppVersionsPublished);

            this._authenticationExpiredDelegate = authExpiredDelegate;
            // RCLOUDAPPKEY must be assigned before this line because the handler receives its
            // value here. The handler also receives this instance before the constructor has
            // finished, so it must not rely on anything assigned after this point.
            this._authHeaderHandler = new RcloudAuthTokenHeaderHandler(this, RCLOUDAPPKEY, _debugLogger);
            // The client sends its requests through the auth handler, which adds the token header
            // to them.
            this._rCloudClient = new MobileServiceClient(RCLOUDAPPURL, _authHeaderHandler);

            // At most one connection delegate is stored. When both are supplied, the synchronous
            // one wins and the async one is dropped.
            if (checkConnectionDelegate != null)
                this._checkConnectionDelegate = checkConnectionDelegate;
            else if (checkConnectionAsyncDelegate != null)
                this._checkConnectionAsyncDelegate = checkConnectionAsyncDelegate;

            // This dictionary is created last, after the client, and is never null after
            // construction.
            this._tokenSourceDictionary = new System.Collections.Concurrent.ConcurrentDictionary<string, CancellationTokenSource>();
        }
        #endregion

        private void AuthenticatedUserIdChanged(string newValue)
        {
            // A null or empty StorePath gives no file name, so the path is left as it is. An empty
            // new id also leaves it untouched.
            string currentFileName = Path.GetFileName(StorePath);
            if (String.IsNullOrWhiteSpace(currentFileName) || String.IsNullOrEmpty(newValue))
                return;
            // The file name is replaced with the user id plus ".db". For example, a StorePath of
            // "data/old.db" with id "42" becomes "data/42.db". Each user therefore gets a separate
            // SQLite file.
            StorePath = StorePath.Replace(currentFileName, newValue + ".db");
        }

        /// <summary>
        /// Unlisted ids, including null, fall through and return the zero value of OSPlatform. The
        /// ids "1" and "2" both map to iOS.
        /// </summary>
        private OSPlatform GetOSPlatform(string appSourceId)
        {
            OSPlatform osPlatform = 0;
            switch (appSourceId)
            {
                case "1": osPlatform = OSPlatform.iOS; break;
                case "2": osPlatform = OSPlatform.iOS; break;
                case "3": osPlatform = OSPlatform.Android; break;
                case "5": osPlatform = OSPlatform.WindowsPhone; break;
            }
            return osPlatform;
        }

        /// <summary>
        /// Flag displaying whether or not the Endpoint is reachable from here.
        /// </summary>
        public bool ServiceReachable { get; private set; }

        /// <summary>
        /// Checks whether the service can be reached and starts a background sync
        /// when it has become reachable again with pending operations.
        /// </summary>
        /// <param name="function">Name of the caller, used for logging.</param>
        /// <returns>True if the service is reachable, otherwise false.</returns>
        public async Task<bool> CheckClientConnectionAsync(string function)
        {
            // Only one connection check runs at a time; concurrent callers wait here for the
            // current check to finish.
            await _connectionCheckSemaphore.WaitAsync();
            // This short random id is appended to every log line of this call, so interleaved
            // checks can be told apart.
            var id = Guid.NewGuid().ToString().Substring(0, 8);

            // The previous state is captured before testing so that the check at the end can
            // detect a change from unreachable to reachable.
            var wasReachable = this.ServiceReachable;
            var isReachable = false; 
            try
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(CheckClientConnectionAsync)}({function}) {id}");

                isReachable = await this.TestConnectionHTTPAsync(6000, id);

                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(CheckClientConnectionAsync)}() - {nameof(TestConnectionHTTPAsync)} returned: {isReachable}. {id}");
                // ServiceReachable changes only when the test completes. If the test throws, the
                // previous value is kept, while the method still returns false.
                this.ServiceReachable = isReachable;
                var message = isReachable ? "IS reachable" : "IS NOT reachable";
                LogDebugMessage(
                    $"{nameof(rCloudMobileServiceClientBase)}.{nameof(CheckClientConnectionAsync)} - Mobile service {message}. {id}");

            }
            catch (Exception exc)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(CheckClientConnectionAsync)} EXCEPTION: {exc.Message} {id}");
            }
            finally
            {
                // The semaphore is released only while it is held. This keeps the count from
                // exceeding its maximum of 1, since Release would otherwise throw
                // SemaphoreFullException.
                if (_connectionCheckSemaphore.CurrentCount < 1)
                {
                    _connectionCheckSemaphore.Release();
                }
            }

            // The reachable state is compared outside the semaphore, using the value captured
            // before the test. A background sync therefore starts only on a change from
            // unreachable to reachable while the sync context still has pending operations.
            // Repeated successful checks do not start further syncs.
            if (!wasReachable && isReachable && this._rCloudClient.SyncContext.PendingOperations > 0)
            {
                BackgroundSyncTestData();
            }

            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(CheckClientConnectionAsync)} - Finished. Returning {isReachable}. {id}");
            return isReachable;
        }

        #region SQLite Store
        /// <summary>
        /// This throws if called before the client exists, since the sync tables come from the
        /// client.
        /// </summary>
        private void CreateTables()
        {
            if (_rCloudClient == null)
            {
                throw new InvalidOperationException(
                    "_client cannot be null. Call CreateServiceClient first.");
            }

            this._accuracyTable = this._rCloudClient.GetSyncTable<AccuracyLevel>();
            this._baselineTable = this._rCloudClient.GetSyncTable<BaselineTarget>();
            this._buildingTable = this._rCloudClient.GetSyncTable<BuildingType>();
            this._doorfanTable = this._rCloudClient.GetSyncTable<DoorFan>();
            this._errorreportTable = this._rCloudClient.GetSyncTable<ErrorReport>();
            this._pressureTable = this._rCloudClient.GetSyncTable<PressureTarget>();
            this._addressTable = this._rCloudClient.GetSyncTable<SavedAddress>();
            this._technicianTable = this._rCloudClient.GetSyncTable<Technician>();
            this._testTable = this._rCloudClient.GetSyncTable<Test>();
            this._locationTable = this._rCloudClient.GetSyncTable<TestLocation>();
            this._testTypeTable = this._rCloudClient.GetSyncTable<TestType>();
            this._preferenceTable = this._rCloudClient.GetSyncTable<UserPreference>();
            this._title24DuctTestTable = this._rCloudClient.GetSyncTable<Title24DuctTest>();
            this._title24BlowerDoorTestTable = this._rCloudClient.GetSyncTable<Title24BlowerDoorTest>();
            this._standardsAuthorityTable = this._rCloudClient.GetSyncTable<StandardsAuthority>();
            this._authorityIdTable = this._rCloudClient.GetSyncTable<AuthorityId>();
            this._attmaBlowerDoorTestTable = this._rCloudClient.GetSyncTable<ATTMABlowerDoorTest>();
            this._testDataSetTable = this._rCloudClient.GetSyncTable<TestDataSet>();
            this._flowEPFanTable = this._rCloudClient.GetSyncTable<FlowEPFan>();
            this._flowEPRangeTable = this._rCloudClient.GetSyncTable<FlowEPRange>();
            this._iso9972BlowerDoorTestTable = this._rCloudClient.GetSyncTable<ISO9972BlowerDoorTest>();
            this._exhaustFanTestDataSetTable = this._rCloudClient.GetSyncTable<ExhaustFanTestDataSet>();
            this._resnet380BlowerDoorTestTable = this._rCloudClient.GetSyncTable<Resnet380BlowerDoorTest>();
            this._resnet380DuctTestTable = this._rCloudClient.GetSyncTable<Resnet380DuctTest>();
            this._resnet380_2019BlowerDoorTestTable = this._rCloudClient.GetSyncTable<Resnet380_2019BlowerDoorTest>();
        }
        /// <summary>
        /// Initializes the SQLite local store and optionally syncronizes it with the cloud.
        /// </summary>
        /// <param name="doSync">If true the local store will be sync'd with the cloud.</param>
        private async Task InitLocalStoreAsync(bool doSync)
        {
            // Login is required first because the user id sets the file name of the SQLite store.
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(InitLocalStoreAsync)}(doSync:{doSync})");
            //Make sure a user is logged in before the Initializing local SQLite store
            //  We need the Id to set the filename of the SQLite file
            if (String.IsNullOrEmpty(AuthenticatedUserId))
            {
                // The delegate is asked for a login only when no user id is known. A null result
                // leaves the tables and the store uncreated, and no sync is done.
                var user = await this.AuthenticationExpiredDelegate();
                if (user == null)
                {
                    //User cancelled login
                    return;
                }
            }
            
            // The sync tables are taken from the client before the store is built and initialized.
            // Every entity type listed there must also be defined on the store below.
            CreateTables();

            MobileServiceSQLiteStore store = null;
            var storePath = this.StorePath;
            try
            {
                // A failure to open the store is logged and rethrown, so the caller sees it and no
                // sync is attempted.
                store = new MobileServiceSQLiteStore(storePath);
            }
            catch (Exception exc)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(InitLocalStoreAsync)} - EXCEPTION: {exc.Message}");
                throw;
            }

            // This list must match the types in CreateTables. A type with a sync table but no
            // store definition cannot be used once the sync context is initialized.
            store.DefineTable<AccuracyLevel>();
            store.DefineTable<BaselineTarget>();
            store.DefineTable<BuildingType>();
            store.DefineTable<DoorFan>();
            store.DefineTable<ErrorReport>();
            store.DefineTable<PressureTarget>();
            store.DefineTable<SavedAddress>();
            store.DefineTable<Technician>();
            store.DefineTable<Test>();
            store.DefineTable<TestLocation>();
            store.DefineTable<TestType>();
            store.DefineTable<UserPreference>();
            store.DefineTable<Title24DuctTest>();
            store.DefineTable<Title24BlowerDoorTest>();
            store.DefineTable<StandardsAuthority>();
            store.DefineTable<AuthorityId>();
            store.DefineTable<ATTMABlowerDoorTest>();
            store.DefineTable<TestDataSet>();
            store.DefineTable<FlowEPFan>();
            store.DefineTable<FlowEPRange>();
            store.DefineTable<ISO9972BlowerDoorTest>();
            store.DefineTable<ExhaustFanTestDataSet>();
            store.DefineTable<Resnet380BlowerDoorTest>();
            store.DefineTable<Resnet380DuctTest>();
            store.DefineTable<Resnet380_2019BlowerDoorTest>();

            // A failure to initialize the sync context is only logged. Execution continues, and a
            // sync is still requested when doSync is true.
            try
            {
                var syncHandler = new MobileSyncHandler(_debugLogger); ;
                await this._rCloudClient.SyncContext.InitializeAsync(store, syncHandler).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception exc)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(InitLocalStoreAsync)}(doSync:{doSync}) - _rCloudClient.SyncContext.InitializeAsync EXCEPTION {exc.Message}");
            }

            // Request a backround sync of the local database if needed.
            if (doSync)
            {
                // The sync is awaited, so this method returns only after it completes.
                await this.SyncAsync();
            }
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(InitLocalStoreAsync)}(doSync:{doSync}) - Finished");
        }

        /// <summary>
        /// Disposes off the local store resources.
        /// </summary>
        public void DisposeLocalStore()
        {
            //Dispose the existing _rCloudClient' synccontext - This has to happen before deleting the SQLite file
            if (_rCloudClient != null && _rCloudClient.SyncContext.IsInitialized)
            {
                (_rCloudClient.SyncContext?.Store as IDisposable)?.Dispose();
            }

            // File.Exists returns false for a null or missing path, so nothing is deleted in that
            // case.
            if (File.Exists(this.StorePath))
                File.Delete(this.StorePath);
        }

        /// <summary>
        /// Reinitializes the local SQLite store and syncs with the remote database.
        /// </summary>
        /// <remarks>
        /// This method is called if the local store is initialized more than once.
        /// In most cases this would happen if a Login was done without calling Logout first.
        /// </remarks>
        public async Task ReinitializeLocalStoreAsync()
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(ReinitializeLocalStoreAsync)}() - Calling InitLocalStoreAsync(true)");
            await InitLocalStoreAsync(true);
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(ReinitializeLocalStoreAsync)} - Finished");
        }
        #endregion

        #region USER DATA (Offline)
        /// <summary>
        /// This only drops the table references; the local SQLite file and the sync context are
        /// left as they are. CreateTables must run again before the tables can be used.
        /// </summary>
        private void ClearUserData()
        {
            this._accuracyTable = null;
            this._baselineTable = null;
            this._buildingTable = null;
            this._doorfanTable = null;
            this._errorreportTable = null;
            this._pressureTable = null;
            this._addressTable = null;
            this._technicianTable = null;
            this._testTable = null;
            this._locationTable = null;
            this._testTypeTable = null;
            this._preferenceTable = null;
            this._title24DuctTestTable = null;
            this._title24BlowerDoorTestTable = null;
            this._standardsAuthorityTable = null;
            this._authorityIdTable = null;
            this._attmaBlowerDoorTestTable = null;
            this._testDataSetTable = null;
            this._flowEPFanTable = null;
            this._flowEPRangeTable = null;
            this._iso9972BlowerDoorTestTable = null;
            this._exhaustFanTestDataSetTable = null;
            this._resnet380BlowerDoorTestTable = null;
            this._resnet380DuctTestTable = null;
            this._resnet380_2019BlowerDoorTestTable = null;
        }
        #endregion
    }
}
