using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using RalraRio.DTO;

namespace rCloudServiceClient
{
    using rCloudServiceClient.DataModel;

    /// <summary>
    /// Contract for the mobile service client; where a method takes dontSync, that flag selects
    /// whether the call also syncs with the service.
    /// </summary>
    public interface IRcloudMobileServiceClient
    {
        //new in 3.10 shared client PCL migration
        event EventHandler BackgroundSyncComplete;
        event EventHandler BackgroundSyncStarted;

        /// <summary>
        /// Identity of the signed-in user and the token issued at sign-in.
        /// </summary>
        string AuthenticatedUserId { get; }

        string AuthenticationTokenString { get; }

        string AppUrl { get; }

        Task ReinitializeLocalStoreAsync();

        void DisposeLocalStore();

        Task<bool> CheckClientConnectionAsync(string function);

        Task<List<DoorFan>> GetUserDoorFansAsync(bool dontSync);

        Task<DoorFan> GetUserDoorFanAsync(string doorFanId, bool dontSync);

        Task<UserPreference> GetUserPreferencesAsync(bool dontSync);

        Task<List<Test>> GetTechnicianTestsByTestLocationIdAsync(string testLocationId, bool dontSync);

        /// <summary>
        /// Looks up a stored test that matches the given one; TestMatchExists answers the same
        /// question as a yes or no.
        /// </summary>
        Task<Test> FindTestMatchAsync(Test test);

        Task<bool> TestMatchExists(Test test);

        Task<List<TestLocationStats>> GetUserTestLocationStatsAsync();

        Task<Technician> GetTechnicianAsync(string accountId);
        Task<List<SavedAddress>> GetUserSavedAddressesAsync(bool dontSync);

        Task<List<TestType>> GetAllTestTypesAsync();

        Task<List<StandardsAuthority>> GetAllStandardAuthoritiesAsync();

        Task<List<AuthorityId>> GetUserAuthorityIdsAsync(bool dontSync);

        Task<List<BuildingType>> GetAllBuildingTypes();

        void BackgroundSyncTestData();

        Task<FlowEPFan> FindCurrentFlowEPFanByFanSerialAsync(string fanSerial, int selsatoFanId, bool dontSync);

        Task<FlowEPFan> FindCurrentFactoryFlowEPFanByModelAsync(string fanModel);

        Task<bool> CustomFlowEPFanExistsForSerialAsync(string fanSerial, int selsatoFanId, bool dontSync);

        Task<bool> DoorFanExistsForModelAsync(string selsatoFanModel, bool dontSync);

        /// <summary>
        /// Returns tests held locally that have not yet synced with the service.
        /// </summary>
        Task<List<Test>> GetUnsyncedTestsAsync();

        Task<bool> CheckLocalTestsNeedSyncAsync();

        //insert query methods


        Task<FlowEPFan> FindCurrentExcaliburDataByFanSerialAsync(string fanSerial, int selsatoFanId, bool dontSync);
        Task<CheckForExcaliburDataDTO> CheckForExcaliburDataAsync(string serialNumber);

        Task<Test> LookupTestAsync(string testId, bool dontSync = false);
        Task<TestType> LookupTestTypeAsync(string testTypeId);
        Task<StandardsAuthority> LookupStandardsAuthorityAsync(string standardsAuthorityId);
        //create, delete, edit

        Task InsertTestAsync(Test test);

        Task InsertDoorFanAsync(DoorFan doorFan, bool dontSync);

        Task<bool> LogErrorReportAsync(ErrorReport error, bool dontSync);

        Task InsertSavedAddressAsync(SavedAddress address, bool dontSync);

        Task InsertFlowEPFanAsync(FlowEPFan flowEPFan, bool dontSync);

        Task UpdateDoorFanAsync(DoorFan doorFan, bool dontSync);

        Task UpdateUserPreferencesAsync(UserPreference prefs, bool dontSync);

        Task UpdateSavedAddressAsync(SavedAddress address, bool dontSync);

        Task<bool> DeleteDoorFanAsync(DoorFan doorFan, bool dontSync);

        Task<bool> DeleteSavedAddressAsync(SavedAddress address, bool dontSync);

        /// <summary>
        /// Takes only an Id and no dontSync flag, since it targets a test that has not been synced.
        /// </summary>
        Task DeleteUnsyncedTestAsync(string testId);

        Task<bool> DeleteFlowEPFanAsync(FlowEPFan flowEPFan, bool dontSync);

        /// <summary>
        /// Check whether the FlowEPFan is safe to delete:
        /// If it is a custom fan with no child tests, and no other custom copies, then it is safe to delete.
        ///
        /// </summary>
        /// <param name="flowEPFan"></param>
        /// <returns></returns>
        Task<bool> IsFlowEPFanSafeToDeleteAsync(FlowEPFan flowEPFan);

        /// <summary>
        /// Check if a custom fan has custom copies and if it does:
        /// 
        /// If there are more than one custom copy series in house.  
        /// Split the current custom copy into its own series 
        /// and re-insert all the survivors 
        /// Reset the serial number details as the flowEPFan is no longer a copy
        /// of the original.
        /// 
        /// Else do nothing
        /// </summary>
        /// <param name="flowEPFan"></param>
        /// <returns></returns>
        Task CheckDeleteFlowEPFanCopiesAsync(FlowEPFan flowEPFan, bool dontSync);

        #region Authentication Management

        Task<rCloudServiceUser> LoginUserAsync(string email, string password);

        void LogoutUser();

        Task SetServiceUserAsync(rCloudServiceUser user, bool refreshUserData = false);

        /// <summary>
        /// Sets the current user from an Id alone when there is no connection, so no token is
        /// checked.
        /// </summary>
        Task SetOfflineServiceUserAsync(string userId);

        /// <summary>
        /// One overload checks a full user record and the other checks only a token string.
        /// </summary>
        bool IsUserAuthenticationValid(rCloudServiceUser user);

        bool IsUserAuthenticationValid(string authenticationToken);

        bool IsUserLoggedIn { get; }

        #endregion

        #region Custom API Methods

        Task<TestLocation> FindVerifiedAddressMatchAsync(string verifiedAddress, string suiteNumber, string address2);

        Task<AppVersion> GetPublishedAppVersionAsync(string appSourceId, int appMajor, int appMinor, int appRevision, int appBuild);

        /// <summary>
        /// Gets the stream.  Use a using statement and close it when done
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        Task<Stream> GetExcaliburPdfForSerialNumberAsync(string serialNumber);


        Task<CheckForExcaliburDataDTO> CheckForGaugeCalibrationDataAsync(string serialNumber);

        /// <summary>
        /// Gets the stream.  Use a using statement and close it when done
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        Task<Stream> GetGaugeCalibrationPdfForSerialNumberAsync(string serialNumber);


        Task<bool> AddErrorReportAsync(ErrorReport errorReport);
        #endregion

        /// <summary>
        /// Cancels remote calls that are still running.
        /// </summary>
        void CancelRemoteOperations();

    }

    /// <summary>
    /// The underlying int values follow declaration order starting at Success = 0, so reordering
    /// members changes their numbers.
    /// </summary>
    public enum LoginServiceResponse : int
    {
        Success,
        NotActivated,
        NoRcloudAccount,
        TechnicianNotFound,
        ResponseTimeout,
        Unauthorized,
        ServiceUnavailable
    }
}
