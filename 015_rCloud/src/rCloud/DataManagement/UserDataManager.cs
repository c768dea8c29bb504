namespace rCloud.DataManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Diagnostics;

    using AutoTest;
    using AutoTest.Droid;
    using BingMapsVerification;
    using CommonCalcApp;
    using DM32SDKBase;
    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Messaging;
    using LocalStorageAccess;
    using LocalStorageAccess.Droid;
    using Microsoft.WindowsAzure.MobileServices.Sync;
    using Newtonsoft.Json;
    using RalraRio.DTO;
    using PelneVia.Enums;
    using PeldaRel;
    using rCloud.Common;
    using rCloud.StringClasses;
    using rCloud.Displayable;
    using rCloud.Model;
    using rCloud.Services;
    using rCloud.ViewModel;
    using rCloudServiceClient;
    using rCloudServiceClient.DataModel;

    using Droid = rCloudMobile.Droid;

	/// <summary>
	/// Provides access to all data for the current user
	/// </summary>
	/// <remarks>
	/// Public methods on this class perform all access/manipulation of user-specific data
	/// </remarks>
	public sealed class UserDataManager : IDisposable
	{
		internal const string APPSTATEFILENAME = "appstate.dat";
        private const string CLASSNAME = "UserDataManager";

		private static readonly Test _corruptedDataTestPlaceHolder = new Test
		{
			LocationName = Droid.App.AppStrings.OfflineTests.Unknown,
			AccuracyLevel = new AccuracyLevel { Name = Droid.App.AppStrings.OfflineTests.Unknown },
			TestLocation = new TestLocation(),
			GaugeSerial = Droid.App.AppStrings.OfflineTests.Unknown,
			FanSerial = Droid.App.AppStrings.OfflineTests.Unknown,
			PendingId = Droid.App.AppStrings.OfflineTests.Unknown
		};

		private static ICrossFolderInfo _cachedUserFolder = null;

		private IRcloudMobileServiceClient _azureService = null;

		private static readonly UserDataManager instance = new UserDataManager();

		private readonly SemaphoreSlim _uploadPendingSemaphore = new SemaphoreSlim(1, 1);
		private readonly SemaphoreSlim _updatePendingSemaphore = new SemaphoreSlim(1, 1);
		
            
		private IRcloudMobileServiceClient AzureService
		{
			get
			{
				return _azureService ?? (_azureService = SimpleIoc.Default.GetService(typeof(IRcloudMobileServiceClient)) as IRcloudMobileServiceClient);
			}
		}
		private ISelsatoGeoCodingAndWeatherService LocationService
		{
			get
			{
				return SimpleIoc.Default.GetService(typeof(ISelsatoGeoCodingAndWeatherService)) as ISelsatoGeoCodingAndWeatherService;
			}
		}

		private rCloud.Services.IRcloudNavigationService NavService
		{
			get
			{
				return SimpleIoc.Default.GetService(typeof(rCloud.Services.IRcloudNavigationService)) as rCloud.Services.IRcloudNavigationService;
			}
		}

		private string _cachedUserFolderPath = string.Empty;
	    private UserPreference _cachedPreferences = null;
		private bool disposedValue;

		private UserDataManager()
		{
		}

		#region Public API

		/// <summary>
		/// Gets the Technician for the current user.
		/// </summary>
		/// <remarks>
		/// Call <see cref="SetTechnicianAsync(string)"/> to set the Technician for the current user
		/// </remarks>
		public Technician CurrentUserTechnician { get; internal set; }

		public string CurrentUserAccountId
		{
			get
			{
				return AppSettings.UserAccountId;
			}
		}

		public DataManagerStrings DataManagerStrings
		{
			get
			{
				return Droid.App.AppStrings.DataManagers;
			}
		}

		/// <summary>
		/// Gets the <see cref="UserDataManager"/>
		/// </summary>
		public static UserDataManager Instance
		{
			get
			{
				return instance;
			}
		}

		internal async Task CheckLocalDataStoreIntegrityAsync()
		{
            Droid.App.LogDebugMessage("UserDataManager.CheckLocalDataStoreIntegrityAsync()");

			// The check runs only once the service client has been created. Reading AzureService
			// earlier would resolve it through SimpleIoc as a side effect.
			if (SimpleIoc.Default.ContainsCreated<IRcloudMobileServiceClient>())
			{
				string serviceUrlSetting = AppSettings.MobileServiceUrl;
				string currentServiceUrl = AzureService.AppUrl;

				// ensure mobile service url saved to settings
				if (string.IsNullOrEmpty(AppSettings.MobileServiceUrl))
				{
                    Droid.App.LogDebugMessage("UserDataManager.CheckLocalDataStoreIntegrityAsync - AppSettings.MobileServiceUrl not set. Returning.");
					AppSettings.MobileServiceUrl = AzureService.AppUrl;
					return;
				}

				// log out and re-synch with service if mobile service url was reset
				if (serviceUrlSetting != currentServiceUrl)
				{
                    Droid.App.LogDebugMessage("UserDataManager.CheckLocalDataStoreIntegrityAsync - WARNING: serviceUrlSetting = " + serviceUrlSetting + ", but currentServiceUrl = " + currentServiceUrl + ". Reinitializing local data store and logging out.");

					try
					{
                        // The pending tests were queued against the old service, so they are
                        // discarded before the local store is rebuilt.
                        await PendingUploadsFileManager.DeleteAllPendingTestsAsync();

						// reset the local database - create new, because the original one has a different MobileServiceUrl setting
						AzureService.DisposeLocalStore(); // dispose of the existing store
						await AzureService.ReinitializeLocalStoreAsync(); // get a reference to the new, empty store

						// update the mobile service Url setting
						AppSettings.MobileServiceUrl = AzureService.AppUrl;

						// stop login process and log out
						await LoginManager.CancelLoginAsync(true);

						// redirect to startup page
                        if (NavService != null)
                        {
                            NavService.NavigateTo("SplashPage", (new SplashPageNavArgs(SplashPageLogin.NoAutoLogin)).Serialize());
                        }

                    await Droid.App.ShowMessageAsync(DataManagerStrings.FoundRepairedLocalData, DataManagerStrings.DataSyncError);
					}
					catch (Exception e)
					{
                        Droid.App.LogDebugMessage("UserDataManagerCheckLocalDataStoreIntegrity - " + e.Message);
					}

					// update the mobile service Url setting
					AppSettings.MobileServiceUrl = AzureService.AppUrl;
				}
			}
		}

		/// <summary>
		/// Gets the string URI path to the folder for the user's data
		/// </summary>
		/// <returns></returns>
		/// <remarks>
		/// <para>The existence of CurrentUserAccountId is checked before getting the folder path.</para>
		/// <para>This method creates a folder for the current user account id if one does not already exist.</para>
		/// </remarks>
		public static string TryGetUserFolderPath()
		{
			string folderPath = null;

			try
			{
				// Returns null when no account id is set or folder creation throws. Callers must
				// handle null, and Path.Combine throws on it.
				if (Instance != null && !string.IsNullOrEmpty(Instance.CurrentUserAccountId))
				{
					// return the cached designated user data folder path if it matches the current user
					if (Instance._cachedUserFolderPath.EndsWith(Instance.CurrentUserAccountId))
					{
						folderPath = Instance._cachedUserFolderPath;
					}
					else
					{
						folderPath = Path.Combine(FileHelpers.LocalStorageFolderPath, Instance.CurrentUserAccountId);

						// create the current user data folder if it doesn't exist already
						if (!Directory.Exists(folderPath))
						{
							Directory.CreateDirectory(folderPath);
						}

						// cache the path
						Instance._cachedUserFolderPath = folderPath;
					}
				}
				else
				{
                        Droid.App.LogDebugMessage("UserDataManager.TryGetUserFolderPath - Unable to get Instance.CurrentUserAccountId");
				}
			}
			catch (Exception e)
			{
                    Droid.App.LogDebugMessage("UserDataManager.TryGetUserFolderPath - Non-fatal exception: " + e.Message);
                    Droid.App.LogAppException(new Exception("Non-fatal exception in UserDataManager.TryGetUserFolder", e), false);
				return null;
			}

			return folderPath;
		}

		/// <summary>
		/// Gets the <see cref="ICrossFolderInfo"/> for the user's folder
		/// </summary>
		/// <returns>A <see cref="ICrossFolderInfo"/></returns>
		/// <remarks>This method creates a folder for the currently logged in user if one does not already exist.</remarks>
		public async static Task<ICrossFolderInfo> TryGetUserFolderAsync()
		{
            Droid.App.LogDebugMessage("UserDataManager.TryGetUserFolderAsync()");
			ICrossFolderInfo userFolder = null;

			// return the cached data folder object
			if (_cachedUserFolder != null)
			{
                Droid.App.LogDebugMessage("UserDataManager.TryGetUserFolderAsync - using cached user folder");
				return _cachedUserFolder;
			}

			var userFolderPath = TryGetUserFolderPath();

			if (!string.IsNullOrEmpty(userFolderPath))
			{
				// create the user folder if it doesn't exist
				if (!Directory.Exists(userFolderPath))
				{
					// check if root documents folder is missing, and create it if it is
					string documentsFolderPath = userFolderPath.Substring(0, userFolderPath.Length - (userFolderPath.Length - userFolderPath.LastIndexOf(Path.DirectorySeparatorChar)));
					if (!Directory.Exists(documentsFolderPath))
					{
						Directory.CreateDirectory(documentsFolderPath);
					}
				}
				else
				{
					// look up user folder
					userFolder = await FileHelpers.TryGetFolderFromPathAsync(userFolderPath);

					if (userFolder != null)
					{
						// save the designated user data folder object
						_cachedUserFolder = userFolder;
					}
				}
			}

			return userFolder;
		}

		public static string TryGetUserPhotoUploadsFolderPath()
		{
            Droid.App.LogDebugMessage("UserDataManager.TryGetUserPhotoUploadsFolderPath()");
			string photoUploadsFolderPath = null;

			try
			{
				if (!string.IsNullOrEmpty(Instance.CurrentUserAccountId))
				{
					var userFolderPath = TryGetUserFolderPath();

					if (!string.IsNullOrEmpty(userFolderPath))
					{
						photoUploadsFolderPath = Path.Combine(userFolderPath, "Photo Uploads");

						if (!Directory.Exists(photoUploadsFolderPath))
						{
							Directory.CreateDirectory(photoUploadsFolderPath);
						}
					}
				}
			}
			catch (Exception e)
			{
                    Droid.App.LogDebugMessage("UserDataManager.TryGetUserPhotoUploadsFolderPath - Non-fatal exception: " + e.Message);
                    Droid.App.LogAppException(new Exception("Non-fatal exception in UserDataManager.TryGetUserPhotoUploadsFolderPath", e), false);
			}

            Droid.App.LogDebugMessage("UserDataManager.TryGetUserPhotoUploadsFolderPath - Finished");
			return photoUploadsFolderPath;
		}

		public async static Task<ICrossFileInfo> TryGetUserLocalDatabaseAsync()
		{
            Droid.App.LogDebugMessage("UserDataManager.TryGetUserLocalDatabase()");
			ICrossFileInfo localDbFile = null;

			try
			{
                // The database file sits beside the user folder, named after the account id with a
                // .db extension. With an empty account id this becomes ".db".
                var dbfile = Path.Combine(FileHelpers.LocalStorageFolderPath, Instance.CurrentUserAccountId + ".db");

                if (File.Exists(dbfile))
                {
                    localDbFile = await FileHelpers.TryGetFileFromPathAsync(dbfile);
                }
			}
			catch (Exception e)
			{
                Droid.App.LogDebugMessage("UserDataManager.TryGetUserLocalDatabase - Non-fatal exception: " + e.Message);
                Droid.App.LogAppException(new Exception("Non-fatal exception in UserDataManager.GetUserLocalDatabaseAsync", e), false);
			}

            Droid.App.LogDebugMessage("UserDataManager.TryGetUserLocalDatabase - Finished.");
			return localDbFile;
		}

		public static async Task<ICrossFolderInfo> TryGetTempFolderAsync()
		{
            Droid.App.LogDebugMessage("UserDataManager.TryGetTempFolder()");
			ICrossFolderInfo tempFolder = null;
            string tempFolderName = "Temp";

            try
			{
                ICrossFolderInfo localFolder = await FileHelpers.GetLocalStorageFolderAsync();
                // The temp folder is shared across users. It lives under the local storage root,
                // not under the user folder.
                var existingLocalFolderNames = (from x in await localFolder.GetFoldersAsync() select x.Name).ToList();
                bool tempFolderExists = existingLocalFolderNames.Contains(tempFolderName);
                if (!tempFolderExists)
                {
                    tempFolder = await localFolder.CreateFolderAsync(tempFolderName);
                }
                else
                {
                    tempFolder = await localFolder.GetFolderAsync(tempFolderName);
                }
            }
			catch (Exception e)
			{
                    Droid.App.LogDebugMessage("Non-fatal exception in UserDataManager.TryGetTempFolder - " + e.Message);
                    Droid.App.LogAppException(new Exception("Non-fatal exception in UserDataManager.TryGetTempFolder", e), false);
			}

            Droid.App.LogDebugMessage("UserDataManager.TryGetTempFolder - Finished");
			return tempFolder;
		}

		public async static Task ResyncAllDataAsync()
		{
            Droid.App.LogDebugMessage("UserDataManager.ResyncAllDataAsync()");
			// the minimum requirement for a complete resync is to delete the local database file

			// delete the local database file
			ICrossFileInfo tmpLocalDbFile = await UserDataManager.TryGetUserLocalDatabaseAsync();
			CrossFileInfo localDbFile = (tmpLocalDbFile as CrossFileInfo);
			
			// This returns null if TryGetUserFolderPath returns null, and the folder cleanup is
			// then skipped.
			ICrossFolderInfo tmpUserFolder = await FileHelpers.TryGetFolderFromPathAsync(UserDataManager.TryGetUserFolderPath());
			CrossFolderInfo userFolder = (tmpUserFolder as CrossFolderInfo);

			if (userFolder != null)
			{
				// delete all photos other than in pending uploads folder
				var childFolders = await userFolder.GetFoldersAsync();

				foreach (ICrossFolderInfo currentFolder in childFolders)
				{
					// Matched by substring, so any folder whose name contains "Photo Uploads" is
					// kept together with its pending photos.
					if (!currentFolder.Name.Contains("Photo Uploads"))
					{
						await currentFolder.DeleteAsync();
					}
				}

				// delete all user data other than pending uploads
				var files = await userFolder.GetFilesAsync();
				
				foreach (ICrossFileInfo currentFile in files)
				{
					// Files containing "pendingdata.db" in the name are kept so that queued
					// uploads survive the resync.
					if (!currentFile.Name.Contains("pendingdata.db"))
					{
						await currentFile.DeleteAsync();
					}
				}
			}

			// The database file is looked up before the folder cleanup. The .db file sits beside
			// the user folder, not in it, so the cleanup never touches it.
			if (localDbFile != null)
			{
				try
				{
					// dispose of the local data store BEFORE deleting the local database file
					Instance.AzureService.DisposeLocalStore();

					// delete the local database file
					await localDbFile.DeleteAsync();

					// get a reference to the empty local store being created, since the original was deleted
					await Instance.AzureService.ReinitializeLocalStoreAsync();
				}
				catch (Exception e)
				{
                        Droid.App.LogDebugMessage("UserDataManager.ResyncAllDataAsync - Exception: " + e.Message);
				}
			}
            Droid.App.LogDebugMessage("UserDataManager.ResyncAllDataAsync - Finished");
		}

		#region Saved Addresses
		public async static Task<bool> AddressExistsAsync(DisplayableSavedAddress address)
		{
			var existingAddresses = await GetSavedAddressesAsync();

			// Addresses are matched only on AddressCompareString, not on Id. Two records with the
			// same compare string count as the same address.
			return existingAddresses.Any((DisplayableSavedAddress saved) => { return saved.AddressCompareString == address.AddressCompareString; });
		}

		public async static Task<DisplayableSavedAddress> FindAddressMatchAsync(DisplayableSavedAddress address)
		{
			DisplayableSavedAddress displayAddress = null;
			var existingAddresses = await GetSavedAddressesAsync();

			var matchingAddress = existingAddresses.FirstOrDefault((DisplayableSavedAddress saved) => { return saved.AddressCompareString == address.AddressCompareString; });

			if (matchingAddress != null)
			{
				// A new wrapper is returned, so edits do not change the list entry.
				displayAddress = new DisplayableSavedAddress(matchingAddress);
			}

			return displayAddress;
		}

		/// <summary>
		/// Gets a list of all saved addresses for the current Technician
		/// </summary>
		/// <returns></returns>
		internal async static Task<List<DisplayableSavedAddress>> GetSavedAddressesAsync()
		{
			// Reads and writes use the local store without syncing when offline, and sync when
			// online.
			bool dontSync = !(Droid.App.IsOnline);

			var savedAddresses = await Instance.AzureService.GetUserSavedAddressesAsync(dontSync);

			List<DisplayableSavedAddress> displayableAddresses = new List<DisplayableSavedAddress>();

			foreach (var addr in savedAddresses)
			{
				displayableAddresses.Add(new DisplayableSavedAddress(addr));
			}

			return displayableAddresses;
		}

		public async static Task<bool> AddAddressAsync(DisplayableSavedAddress address)
		{
			bool inserted = false;

			// Nothing is inserted without an address text and a logged-in technician; false is
			// returned.
			if (!string.IsNullOrEmpty(address.Address) && Instance.CurrentUserTechnician != null)
			{
				// An address with no technician is assigned to the current user, but an existing
				// TechnicianId is kept.
				if (string.IsNullOrEmpty(address.TechnicianId))
				{
					address.TechnicianId = Instance.CurrentUserTechnician.Id;
				}

				try
				{
					bool dontSync = !(Droid.App.IsOnline);

					await Instance.AzureService.InsertSavedAddressAsync(address, dontSync);
					inserted = true;

					// notify any subscribers
					Messenger.Default.Send(new UserSettingsAddressesUpdatedMessage(SavedDataChangeType.Add));
				}
				catch (Exception e)
				{
                        Droid.App.LogDebugMessage("UserDataManager.AddAddressAsync - Exception saving to Azure: " + e.Message);
					inserted = false;
				}
			}

			return inserted;
		}

		public async static Task<bool> RemoveAddressAsync(DisplayableSavedAddress address)
		{
			bool dontSync = !(Droid.App.IsOnline);

			var deleted = await Instance.AzureService.DeleteSavedAddressAsync(address, dontSync);

			if (deleted)
			{
				// notify any subscribers
				Messenger.Default.Send(new UserSettingsAddressesUpdatedMessage(SavedDataChangeType.Delete));
			}

			return deleted;
		}

		public async static Task UpdateAddressAsync(DisplayableSavedAddress address)
		{
			bool dontSync = !(Droid.App.IsOnline);

			await Instance.AzureService.UpdateSavedAddressAsync(address, dontSync);

			// notify any subscribers
			Messenger.Default.Send(new UserSettingsAddressesUpdatedMessage(SavedDataChangeType.Update));
		}
		#endregion

		#region	Door Fans
		/// <summary>
		/// Get a <see cref="DisplayableDoorFan"/> from the backend
		/// </summary>
		/// <param name="doorFanId"></param>
		/// <param name="dontSync"></param>
		/// <returns></returns>
		public async static Task<DisplayableDoorFan> GetDoorFanAsync(string doorFanId, bool dontSync)
		{
			DisplayableDoorFan fan = null;

			try
			{
				var doorFan = await Instance.AzureService.GetUserDoorFanAsync(doorFanId, dontSync);

				// If the service throws anything other than AzureServiceException, it escapes. A
				// caught exception returns null.
				fan = new DisplayableDoorFan(doorFan, null);
			}
			catch (AzureServiceException ex)
			{
					// This assumes InnerException is set. An AzureServiceException without one
					// throws NullReferenceException from this catch.
					Droid.App.LogDebugMessage("UserDataManager.GetDoorFansAsync - Exception: " + ex.InnerException.Message);
			}

			return fan;
		}

		public static async Task<List<DisplayableDoorFan>> GetDoorFansAsync(bool dontSync, bool checkCustomParameters = true)
		{
            Droid.App.LogDebugMessage(string.Format("{0}.GetDoorFansAsync(dontSync:{1}, checkCustomParameters:{2})", CLASSNAME, dontSync, checkCustomParameters));
			List<DisplayableDoorFan> displayablDoorFans = new List<DisplayableDoorFan>();

			try
			{
				// get device units
				UnitInfo flowUnit = UnitsManager.CurrentUnitSet.FlowUnit;

				var doorFans = await Instance.AzureService.GetUserDoorFansAsync(dontSync);

                // get current device ids
                var dm32xDeviceIds = DM32ManagerBase.AllDM32XDevices.Select(dm => dm.ID).ToList();

                for (int i = 0; i < doorFans.Count; i++)
                {
                    DisplayableDoorFan displayFan = new DisplayableDoorFan(doorFans[i]);

                    // filter display fans based on current device id list
                    if (Droid.App.IsDM32XAndroid)
                    {
                        // check for DM32X Devices
                        int retrotecFanId = 0;
                        // A fan without a retrotec id is not filtered by device list here. It is
                        // filtered only by the model check below.
                        if (displayFan.TryGetSelsatoFanId(out retrotecFanId))
                        {
                            if (!dm32xDeviceIds.Contains(retrotecFanId))
                            {
                                continue;
                            }
                        }

                        // skip the DM52 devices as they don't run on the 32X device
                        if (doorFans[i].Model == "200")
                        {
                            continue;
                        }
                    }

                    // check to see if any defined or calculated parameters exist and return how to evaluate fan
                    if (checkCustomParameters)
                    {
						FlowEPFan flowEPFan = null;

						if (dontSync)
						{
							flowEPFan = await GetCurrentFlowEPFanAsync(displayFan, true);
						}
						else
						{
							// set to not sync for all items after the first
							flowEPFan = await GetCurrentFlowEPFanAsync(displayFan, ((i == 0) ? false : true));
						}

                        if (flowEPFan != null)
                        {
                            displayFan.FlowEPFan = new UnitConvertedFlowEPFan(flowEPFan, flowUnit);
                        }
                        else
                        {
                            Droid.App.LogDebugMessage("UserDataManager.GetDoorFansAsync - Unable to create FlowEPFan for fan: " + displayFan.SerialNumber);
                        }
                    }

                    displayablDoorFans.Add(displayFan);
                }
			}
			catch (AzureServiceException ex)
			{
                    Droid.App.LogDebugMessage("UserDataManager.GetDoorFansAsync - Exception: " + ex.InnerException.Message);
			}

            Droid.App.LogDebugMessage("UserDataManager.GetDoorFansAsync - Finished");
			return displayablDoorFans;
		}

		public static async Task<bool> AddDoorFanAsync(DisplayableDoorFan fan)
		{
			bool inserted = false;

			if (!string.IsNullOrEmpty(fan.SerialNumber) && !string.IsNullOrEmpty(fan.Model) && Instance.CurrentUserTechnician != null)
			{
				if (string.IsNullOrEmpty(fan.TechnicianId))
				{
					fan.TechnicianId = Instance.CurrentUserTechnician.Id;
				}

				try
				{
					bool dontSync = !(Droid.App.IsOnline);

					await Instance.AzureService.InsertDoorFanAsync(fan, dontSync);
					inserted = true;
				}
				catch
				{
					inserted = false;
				}
			}

			return inserted;
		}

		public static async Task<bool> RemoveDoorfanAsync(DisplayableDoorFan fan)
		{
			bool dontSync = !(Droid.App.IsOnline);

			// The calibration data is deleted before the fan, and only if no test uses it.
			// Otherwise it stays to keep the test data intact.
			if (fan.FlowEPFan != null)
			{
				// delete the associated FlowEPFan if it's not in use (not attached to a test) to prevent orphaned data
				var safeToDelete = await Instance.AzureService.IsFlowEPFanSafeToDeleteAsync(fan.FlowEPFan); 
				if (safeToDelete)
				{
					await Instance.AzureService.DeleteFlowEPFanAsync(fan.FlowEPFan, dontSync);
				}
			}

			return await Instance.AzureService.DeleteDoorFanAsync(fan, dontSync);
		}

		public static async Task UpdateDoorfanAsync(DisplayableDoorFan fan)
		{
			bool dontSync = !(Droid.App.IsOnline);

			await Instance.AzureService.UpdateDoorFanAsync(fan, dontSync);
		}

		public static async Task<bool> DoorFanExists(string fanModel)
		{
			bool exists = false;

			// if not syncing, the only result that can be returned after a default is inserted will be from the local store; the exception is called from getting the actual fan when offline

			try
			{
				// This always reads the local store without syncing, whatever the connection
				// state.
				exists = await Instance.AzureService.DoorFanExistsForModelAsync(fanModel, true);
            }
			catch (AzureServiceException ex)
			{
                    Droid.App.LogDebugMessage("UserDataManager.DoorFanExists - Exception: " + ex.InnerException.Message);
			}

			return exists;
		}
		#endregion

		#region DM32/FlowEP Fan Data

		/// <summary>
		/// Returns TRUE if FlowEPFan(s) exist for the serial number and retrotec fan id of the passed <paramref name="doorFan"/>
		/// </summary>
		/// <param name="doorFan"></param>
		/// <param name="dontSync"></param>
		/// <returns></returns>
		/// <remarks>This only returns information about user-saved data</remarks>
		internal async static Task<bool> FlowEPFanExistsAsync(DisplayableDoorFan doorFan, bool dontSync)
		{
			if (doorFan == null)
			{
				throw new ArgumentNullException("doorFan");
			}

			bool found = false;

			try
			{
				int retrotedFanId;
				// A fan whose retrotec id cannot be parsed is reported as not found.
				if (doorFan.TryGetSelsatoFanId(out retrotedFanId))
				{
					found = await Instance.AzureService.CustomFlowEPFanExistsForSerialAsync(doorFan.SerialNumber, retrotedFanId, dontSync);
				}
			}
			catch (AzureServiceException ex)
			{
                    Droid.App.LogDebugMessage("UserDataManager.FlowEPFanExistsAsync - Exception: " + ex.InnerException.Message);
			}

			return found;
		}

		/// <summary>
		/// Returns the current <see cref="FlowEPFan"/> user-saved parameters for the serial and retrotec fan id of the passed <paramref name="doorFan"/>
		/// </summary>
		/// <param name="doorFan"></param>
		/// <param name="dontSync"></param>
		/// <returns>A User-saved <see cref="FlowEPFan"/> if found, otherwise the factory default for the fan model, or null.</returns>
		internal async static Task<FlowEPFan> GetCurrentFlowEPFanAsync(DisplayableDoorFan doorFan, bool dontSync)
		{
            Droid.App.LogDebugMessage(string.Format("{0}.GetCurrentFlowEPFanAsync(doorFan:{1}, dontSync:{2})",
                CLASSNAME, doorFan, dontSync));

			if (doorFan == null)
			{
				throw new ArgumentNullException("doorFan");
			}

			FlowEPFan fanResult = null;

			try
			{
				int retrotecFanId;
				// Without a parseable retrotec id the method returns null, with no factory
				// fallback.
				if (doorFan.TryGetSelsatoFanId(out retrotecFanId))
				{
                    // verify that this fan retrotec id is in the list of DM32X Devices
                    if (Droid.App.IsDM32XAndroid)
                    {
                        var devIDs = DM32ManagerBase.AllDM32XDevices.Select(x => x.ID).ToList();
                        if (!devIDs.Contains(retrotecFanId))
                        {
                            return null;
                        }
                    }
                    else if (!DM32ManagerBase.AllDM32Devices.Select(dm => dm.ID).ToList().Contains(retrotecFanId))
                    {
                        return null;
                    }

					fanResult = await Instance.GetCurrentFlowEPFanForSerial(doorFan.SerialNumber, retrotecFanId, dontSync);

					// get any default factory settings, using the model number of the fan
					if (fanResult == null)
					{
						// The factory defaults are a fallback used only when the user has saved no
						// data for this serial and id.
						fanResult = await GetFactoryDefaultFlowEPFanForModelAsync(doorFan.Model);
					}
				}
			}
			catch (AzureServiceException ex)
			{
                    Droid.App.LogDebugMessage("UserDataManager.GetFlowEPFanAsync - Exception: " + ex.InnerException.Message);
			}

            Droid.App.LogDebugMessage(string.Format("{0}.GetCurrentFlowEPFanAsync - Finished for {1}, Returning: {2}",
                CLASSNAME, doorFan.SerialNumber, fanResult));
			return fanResult;
		}

		/// <summary>
		/// Returns the current <see><cref>FlowEPFan</cref></see> with Excalibur data for the passed serial <paramref name="doorFan"/>
		/// </summary>
		/// <param name="doorFan"></param>
		/// <param name="dontSync"></param>
		/// <returns>An Excalibur <see><cref>FlowEPFan</cref></see> if found, or null.</returns>
		internal async static Task<FlowEPFan> GetExcaliburFlowEPFanAsync(DisplayableDoorFan doorFan, bool dontSync)
		{
            Droid.App.LogDebugMessage(string.Format("{0}.GetExcaliburFlowEPFanAsync(doorFan:{1}, dontSync:{2})",
                CLASSNAME, doorFan, dontSync));

			if (doorFan == null)
			{
				throw new ArgumentNullException("doorFan");
			}

			FlowEPFan excaliburResult = null;

			try
			{
				int retrotecFanId;
				if (doorFan.TryGetSelsatoFanId(out retrotecFanId))
				{
					excaliburResult = await GetExcaliburFlowEPForSerial(doorFan.SerialNumber, retrotecFanId, dontSync);
				}
			}
			catch (AzureServiceException ex)
			{
                    Droid.App.LogDebugMessage("UserDataManager.GetExcaliburFlowEPFanAsync - Exception: " + ex.InnerException.Message);
			}

			return excaliburResult;
		}

        internal async static Task<CheckForExcaliburDataDTO> CheckExcaliburDataExistsForFanAsync(string fanSerial)
        {
            if (string.IsNullOrEmpty(fanSerial))
            {
                throw new ArgumentNullException("fanSerial");
            }

            return await Instance.AzureService.CheckForExcaliburDataAsync(fanSerial);
        }

        internal async static Task<CheckForExcaliburDataDTO> CheckCalibrationDataExistsForGaugeAsync(string gaugeSerial)
		{
			if (string.IsNullOrEmpty(gaugeSerial))
			{
				throw new ArgumentNullException("gaugeSerial");
			}

			return await Instance.AzureService.CheckForGaugeCalibrationDataAsync(gaugeSerial);
		}

		#endregion

		#region User Preferences
		/// <summary>
		/// Gets the <see cref="UserPreference"/> object for the current user
		/// </summary>
		/// <returns>The <see cref="UserPreference"/> for the current users</returns>
		public async static Task<UserPreference> GetUserPreferencesAsync()
		{
            Droid.App.LogDebugMessage("UserDataManager.GetUserPreferencesAsync()");

			UserPreference userPrefs = new UserPreference();

			// The cache is used only when it belongs to the current technician.
			// CurrentUserTechnician must be non-null here or this throws.
			if (Instance._cachedPreferences != null && !string.IsNullOrWhiteSpace(Instance._cachedPreferences.TechnicianId) 
				&& Instance._cachedPreferences.TechnicianId == Instance.CurrentUserTechnician.Id)
			{
                Droid.App.LogDebugMessage("UserDataManager.GetUserPreferencesAsync - Returning cached UserPreferences");
				return Instance._cachedPreferences;
			}
			else
			{
                // Preferences are always read from the local store without syncing, even when
                // online.
                bool dontSync = true;

				try
				{
					userPrefs = await Instance.AzureService.GetUserPreferencesAsync(dontSync);

					// The cache is refreshed only when it already holds an entry for this
					// technician. When it is empty it is never filled here.
					if (Instance._cachedPreferences != null && !string.IsNullOrWhiteSpace(Instance._cachedPreferences.TechnicianId)
						&& Instance._cachedPreferences.TechnicianId == Instance.CurrentUserTechnician.Id)
					{
						Instance._cachedPreferences = userPrefs;
					}
				}
				catch (AzureServiceException ex)
				{
                    Droid.App.LogDebugMessage("UserDataManager.GetUserPreferencesAsync - Exception: " + ex.InnerException.Message);
				}

                return userPrefs;
			}
		}

		/// <summary>
		/// Inserts or updates the user preferences
		/// </summary>
		/// <param name="prefs"></param>
		/// <returns></returns>
		/// <remarks>If no <see cref="UserPreference"/> exist for the <see cref="CurrentUserTechnician"/>, one will be created; otherwise the existing object will be updated.</remarks>
		public async static Task UpdateUserPreferencesAsync(UserPreference prefs)
		{
            Droid.App.LogDebugMessage("UserDataManager.UpdateUserPreferencesAsync()");

			if (prefs != null && !string.IsNullOrWhiteSpace(prefs.TechnicianId))
			{
                bool dontSync = !(Droid.App.IsOnline);

                // An exception from this update is not caught and reaches the caller. Only the
                // read-back below is guarded.
                await Instance.AzureService.UpdateUserPreferencesAsync(prefs, dontSync);

				// retrieve the updated data
				UserPreference prefData = null;

				try
				{
					prefData = await Instance.AzureService.GetUserPreferencesAsync(dontSync);

					// update local cached copy, if it's the same user
					if (Instance._cachedPreferences != null && !string.IsNullOrWhiteSpace(Instance._cachedPreferences.TechnicianId) 
						&& Instance._cachedPreferences.TechnicianId == Instance.CurrentUserTechnician.Id)
					{
						Instance._cachedPreferences = prefData;
					}
					else
					{
						// The cache is cleared rather than filled when it belonged to another
						// technician or was empty.
						Instance._cachedPreferences = null;
					}
				}
				catch (AzureServiceException ex)
				{
                    Droid.App.LogDebugMessage("UserDataManager.GetUserPreferencesAsync - Exception: " + ex.InnerException.Message);
					Instance._cachedPreferences = null;
				}
			}
		}
		#endregion

        #region Look-up data access
        public async static Task<TestType> GetTestTypeAsync(string id)
		{
			return await Instance.AzureService.LookupTestTypeAsync(id);
		}

		public async static Task<List<TestType>> GetTestTypesAsync()
		{
			return await Instance.AzureService.GetAllTestTypesAsync();
		}

		public async static Task<StandardsAuthority> FindStandardsAuthorityAsync(string name)
		{
			var stds = await UserDataManager.GetStandardsAuthoritiesAsync();

			return stds.FirstOrDefault(a => a.Name == name);
		}

		public async static Task<StandardsAuthority> GetStandardsAuthorityAsync(string id)
		{
			return await Instance.AzureService.LookupStandardsAuthorityAsync(id);
		}

		public async static Task<List<StandardsAuthority>> GetStandardsAuthoritiesAsync()
		{
			return await Instance.AzureService.GetAllStandardAuthoritiesAsync();
		}

		public async static Task<List<BuildingType>> GetBuildingTypesAsync()
		{
			return await Instance.AzureService.GetAllBuildingTypes();
		}

		public async static Task<BuildingType> FindBuildingTypeAsync(string name)
		{
            var blds =  await GetBuildingTypesAsync();

			return blds.FirstOrDefault(b => b.Name == name);
		}
		#endregion

		private async Task<FlowEPFan> GetCurrentFlowEPFanForSerial(string fanSerial, int retrotecFanId, bool dontSync)
		{
            Droid.App.LogDebugMessage(string.Format("{0}.GetCurrentFlowEPFanForSerial(fanSerial:{1}, retrotecFanId:{2}, dontSync:{3})", 
                CLASSNAME, fanSerial, retrotecFanId, dontSync));

			FlowEPFan flowEPFan = null;

			// Id 0 is allowed here. The Add methods and the Excalibur lookup require an id above
			// 0.
			if (!string.IsNullOrWhiteSpace(fanSerial) && retrotecFanId >= 0)
			{
				try
				{
					flowEPFan = await AzureService.FindCurrentFlowEPFanByFanSerialAsync(fanSerial, retrotecFanId, dontSync);
				}
				catch (AzureServiceException ex)
				{
                    Droid.App.LogDebugMessage("UserDataManager.GetCurrentFlowEPFanForSerial - Exception: " + ex.InnerException.Message);
				}
			}

            Droid.App.LogDebugMessage(string.Format("{0}.GetCurrentFlowEPFanForSerial - Finished, returning {1}", CLASSNAME, flowEPFan));
			return flowEPFan;
		}

		/// <summary>
		/// Returns a FlowEPFan object containing factory default settings for a passed fan <paramref name="fanModel"/>, or null if no settings are found.
		/// </summary>
		internal async static Task<FlowEPFan> GetFactoryDefaultFlowEPFanForModelAsync(string fanModel)
		{
            Droid.App.LogDebugMessage("UserDataManager.GetFactoryDefaultFlowEPFanForSerial(fanModel:" + fanModel + ")");

			FlowEPFan flowEPFan = null;

			if (!string.IsNullOrWhiteSpace(fanModel))
			{
				try
				{
					flowEPFan = await Instance.AzureService.FindCurrentFactoryFlowEPFanByModelAsync(fanModel);
				}
				catch (AzureServiceException ex)
				{
                    Droid.App.LogDebugMessage("UserDataManager.GetFactoryDefaultFlowEPFanForSerial - Exception: " + ex.InnerException.Message);
				}
			}

            Droid.App.LogDebugMessage(string.Format("{0}.GetFactoryDefaultFlowEPFanForSerial - Finished, returning {1}", CLASSNAME, flowEPFan));
			return flowEPFan;
		}

		/// <summary>
		/// Clones a new <see cref="FlowEPFan"/> object containing factory default settings for a passed fan <paramref name="fanModel"/>, or null if no settings are found.
		/// <para/>The returned <see cref="FlowEPFan"/> has empty Id, Version and SerialNumber fields, as well as any potential FlowEPRange objects, so the object is unattached from the table.
		/// </summary>
		internal async static Task<FlowEPFan> CloneFactoryDefaultFlowEPFanForModelAsync(string fanModel)
		{
            Droid.App.LogDebugMessage("UserDataManager.GetFactoryDefaultFlowEPFanForSerial(fanModel:" + fanModel + ")");

			FlowEPFan flowEPFan = null;

			if (!string.IsNullOrWhiteSpace(fanModel))
			{
				try
				{
					flowEPFan = await Instance.AzureService.FindCurrentFactoryFlowEPFanByModelAsync(fanModel);

					// make sure this is not attached to the table
					if (flowEPFan != null)
					{
						// The factory row is detached: its ids and version are cleared so that
						// inserting it makes a new row, not an update of the factory record.
						flowEPFan.IsFactoryDefault = true;

						flowEPFan.Id = null;
						flowEPFan.Version = null;
						flowEPFan.SerialNumber = null;
						flowEPFan.TechnicianId = null; // in case this is retreived from test data and is not null for some reason
						// The certificate number is cleared so the copy is not tied to the factory
						// test locations through its flow ranges.
						flowEPFan.CertificateNumber = null; // used to associate flow ranges with test locations

						foreach (FlowEPRange range in flowEPFan.FlowEPRanges)
						{
							range.Id = null;
							range.Version = null;
							range.FlowEPFanId = null;
						}
					}
				}
				catch (AzureServiceException ex)
				{
                        Droid.App.LogDebugMessage("UserDataManager.GetFactoryDefaultFlowEPFanForSerial - AzureServiceException: " + ex.InnerException.Message);
				}
				catch (Exception ex)
				{
                        Droid.App.LogDebugMessage("UserDataManager.GetFactoryDefaultFlowEPFanForSerial - Exception: " + ex.Message);
				}
			}

            Droid.App.LogDebugMessage("UserDataManager.GetFactoryDefaultFlowEPFanForSerial - Finished");
			return flowEPFan;
		}

		/// <summary>
		/// Adds a new user-entered FlowEPFan to the backend, after deleting any existing copies of it
		/// </summary>
		/// <param name="flowEPFan"></param>
		/// <returns></returns>
		internal async static Task<bool> AddNewUserEnteredFlowEPFanAsync(FlowEPFan flowEPFan)
		{
			bool inserted = false;

			// The insert needs a serial, a model, a technician and a retrotec id above 0;
			// otherwise false is returned and nothing is sent.
			if (!string.IsNullOrEmpty(flowEPFan.SerialNumber) && !string.IsNullOrEmpty(flowEPFan.Model) && Instance.CurrentUserTechnician != null && flowEPFan.SelsatoFanId > 0)
			{
				flowEPFan.TechnicianId = Instance.CurrentUserTechnician.Id;
				flowEPFan.SelsatoCompanyId = Instance.CurrentUserTechnician.SelsatoCompanyId;
				flowEPFan.DataSource = EnumFlowEPFanDataSource.UserEntered;
				// Parameters the user entered are no longer the factory default ones.
				flowEPFan.IsFactoryDefault = false;

				// Each flow range gets the same technician as its parent fan.
				foreach (FlowEPRange range in flowEPFan.FlowEPRanges)
				{
					range.TechnicianId = Instance.CurrentUserTechnician.Id;
				}

				try
				{
                    bool dontSync = !(Droid.App.IsOnline);

                    // Existing copies for the same fan are removed first, so that only one current
                    // record remains for it.
                    await Instance.AzureService.CheckDeleteFlowEPFanCopiesAsync(flowEPFan, dontSync);
                    await Instance.AzureService.InsertFlowEPFanAsync(flowEPFan, dontSync);

					inserted = true;
				}
				catch (Exception e)
				{
                        Droid.App.LogDebugMessage("UserDataManager.AddNewUserEnteredFlowEPFanAsync - Exception: " + e.Message);
					inserted = false;
				}
			}

			return inserted;
		}

		/// <summary>
		/// Adds a FlowEPFan (ie. from Excalibur or factory default) to the backend, after deleting any existing copies of it
		/// </summary>
		/// <param name="flowEPFan"></param>
		/// <returns></returns>
		internal async static Task<bool> AddFlowEPFanAsync(FlowEPFan flowEPFan, EnumFlowEPFanDataSource dataSource, string fanSerial, string fanMake, string fanModel, int retrotecFanId)
		{
			bool inserted = false;

			if (!string.IsNullOrEmpty(fanSerial) && !string.IsNullOrEmpty(fanModel) && Instance.CurrentUserTechnician != null && retrotecFanId > 0)
			{
				flowEPFan.DataSource = dataSource;
				flowEPFan.SerialNumber = fanSerial;
				flowEPFan.Make = fanMake;
				flowEPFan.Model = fanModel;
				flowEPFan.SelsatoFanId = retrotecFanId;
				flowEPFan.TechnicianId = Instance.CurrentUserTechnician.Id;
				flowEPFan.SelsatoCompanyId = Instance.CurrentUserTechnician.SelsatoCompanyId;

				foreach (FlowEPRange range in flowEPFan.FlowEPRanges)
				{
					range.TechnicianId = Instance.CurrentUserTechnician.Id;
				}

				try
				{
                    bool dontSync = !(Droid.App.IsOnline);

                    await Instance.AzureService.CheckDeleteFlowEPFanCopiesAsync(flowEPFan, dontSync);
                    await Instance.AzureService.InsertFlowEPFanAsync(flowEPFan, dontSync);
					
					inserted = true;
				}
				catch (Exception e)
				{
                        Droid.App.LogDebugMessage("UserDataManager.AddFlowEPFanAsync - Exception: " + e.Message);
					inserted = false;
				}
			}

			return inserted;
		}

		/// <summary>
		/// Adds a factory default FlowEPFan for the passed <paramref name="doorFan"/>, copying its model and serial number to the passed <paramref name="flowEPFan"/> object, after deleting any existing copies of it.
		/// </summary>
		/// <param name="flowEPFan"></param>
		/// <returns></returns>
		internal async static Task<bool> AddFactoryDefaultFlowEPForFan(FlowEPFan flowEPFan, DoorFan doorFan, int retrotecFanId)
		{
			if (flowEPFan == null)
			{
				throw new ArgumentNullException("flowEPFan");
			}

			if (doorFan == null)
			{
				throw new ArgumentNullException("doorFan");
			}

			bool inserted = false;

			if (!string.IsNullOrEmpty(doorFan.SerialNumber) && !string.IsNullOrEmpty(doorFan.Model) && Instance.CurrentUserTechnician != null && retrotecFanId > 0)
			{
				flowEPFan.SerialNumber = doorFan.SerialNumber;
				flowEPFan.Model = doorFan.Model;
				flowEPFan.SelsatoFanId = retrotecFanId;
				flowEPFan.TechnicianId = Instance.CurrentUserTechnician.Id;
				flowEPFan.SelsatoCompanyId = Instance.CurrentUserTechnician.SelsatoCompanyId;

				foreach (FlowEPRange range in flowEPFan.FlowEPRanges)
				{
					range.TechnicianId = Instance.CurrentUserTechnician.Id;
				}

				try
				{
                    bool dontSync = !(Droid.App.IsOnline);

                    await Instance.AzureService.CheckDeleteFlowEPFanCopiesAsync(flowEPFan, dontSync);
                    await Instance.AzureService.InsertFlowEPFanAsync(flowEPFan, dontSync);
					
					inserted = true;
				}
				catch (Exception e)
				{
                        Droid.App.LogDebugMessage("UserDataManager.AddFactoryDefaultFlowEPForFan - Exception: " + e.Message);
					inserted = false;
				}
			}

			return inserted;
		}

		private async static Task<FlowEPFan> GetExcaliburFlowEPForSerial(string fanSerial, int retrotecFanId, bool dontSync)
		{
            Droid.App.LogDebugMessage(string.Format("{0}.GetExcaliburFlowEPForSerial(fanSerial:{1}, retrotecFanId:{2}, dontSync:{3})",
                CLASSNAME, fanSerial, retrotecFanId, dontSync));

			FlowEPFan flowEPFan = null;

			if (!string.IsNullOrWhiteSpace(fanSerial) && retrotecFanId > 0)
			{
				try
				{
					flowEPFan = await Instance.AzureService.FindCurrentExcaliburDataByFanSerialAsync(fanSerial, retrotecFanId, dontSync);
				}
				catch (AzureServiceException ex)
				{
                    Droid.App.LogDebugMessage("UserDataManager.GetExcaliburFlowEPForSerial - Exception: " + ex.InnerException.Message);
				}
			}

            Droid.App.LogDebugMessage("UserDataManager.GetExcaliburFlowEPForSerial - Finished");
			return flowEPFan;
		}

		internal async static Task<Tuple<bool, string>> DownloadExcaliburCertificatePdfAsync(string fanSerial, string fileName)
		{
			bool downloaded = false;
			string downloadedFilePath = string.Empty;

			if (!string.IsNullOrWhiteSpace(fanSerial) && !string.IsNullOrWhiteSpace(fileName))
			{
				string folderPath = TryGetUserFolderPath();
				// Throws if the user folder path is null, because Path.Combine rejects null.
				string fileFullPath = Path.Combine(folderPath, fileName);

				bool downloadFileData = true;

				// check if file exists, and save time by not doing another download
				if (File.Exists(fileFullPath))
				{
					var existingFile = await FileHelpers.TryGetFileFromPathAsync(fileFullPath);

					if (existingFile != null)
					{
						downloadFileData = false;
						downloaded = true;
					}
				}

				if (downloadFileData)
				{
					Stream tmpFileData;
					try
					{
						// get file streamed from backend
						tmpFileData = await Instance.AzureService.GetExcaliburPdfForSerialNumberAsync(fanSerial);
					}
					catch (AzureServiceException)
					{
						tmpFileData = null;
					}

					if (tmpFileData != null)
					{
						byte[] fileData = null;

						try
						{
							// read the streamed data
							using (StreamReader reader = new StreamReader(tmpFileData))
							{
								using (MemoryStream ms = new MemoryStream())
								{
									reader.BaseStream.CopyTo(ms);
									fileData = ms.ToArray();
								}
							}

							// save data to file
							if (fileData != null && fileData.Length != 0)
							{
								// File.OpenWrite does not truncate. A shorter download over a
								// longer existing file would leave trailing bytes, but the
								// existing-file check above normally skips this path.
								using (FileStream writeStream = File.OpenWrite(fileFullPath))
								{
									await writeStream.WriteAsync(fileData, 0, fileData.Length);

									await writeStream.FlushAsync();
								}
							}
						}
						catch (Exception e)
						{
                                                        Droid.App.LogDebugMessage("UserDataManager.EncryptFileAsync - Exception: " + e.Message);
						}

						// check final result again
						downloaded = File.Exists(fileFullPath);
					}
				}

				if (downloaded)
				{
					downloadedFilePath = fileFullPath;
				}
			}

			return new Tuple<bool, string>(downloaded, downloadedFilePath);
		}

		internal async static Task<Tuple<bool, string>> DownloadGaugeCalibrationCertificatePdfAsync(string gaugeSerial, string fileName)
		{
			bool downloaded = false;
			string downloadedFilePath = string.Empty;

			if (!string.IsNullOrWhiteSpace(gaugeSerial) && !string.IsNullOrWhiteSpace(fileName))
			{
				var folderPath = TryGetUserFolderPath();
				string fileFullPath = Path.Combine(folderPath, fileName);

				bool downloadFileData = true;

				// check if file exists, and save time by not doing another download
				if (File.Exists(fileFullPath))
				{
					var existingFile = await FileHelpers.TryGetFileFromPathAsync(fileFullPath);

					if (existingFile != null)
					{
						downloadFileData = false;
						downloaded = true;
					}
				}

				if (downloadFileData)
				{
					Stream tmpFileData;
					try
					{
						// get file streamed from backend
						tmpFileData = 
							await Instance.AzureService.GetGaugeCalibrationPdfForSerialNumberAsync(gaugeSerial);
					}
					catch (AzureServiceException)
					{
						tmpFileData = null;
					}

					if (tmpFileData != null)
					{
						byte[] fileData = null;

						try
						{
							// read the streamed data
							using (StreamReader reader = new StreamReader(tmpFileData))
							{
								using (MemoryStream ms = new MemoryStream())
								{
									reader.BaseStream.CopyTo(ms);
									fileData = ms.ToArray();
								}
							}

							// save data to file
							if (fileData != null && fileData.Length != 0)
							{
								using (FileStream writeStream = File.OpenWrite(fileFullPath))
								{
									await writeStream.WriteAsync(fileData, 0, fileData.Length);

									await writeStream.FlushAsync();
								}
							}
						}
						catch (Exception e)
						{
                                                        Droid.App.LogDebugMessage("UserDataManager.EncryptFileAsync - Exception: " + e.Message);
						}

						// check final result again
						downloaded = File.Exists(fileFullPath);
					}
				}

				if (downloaded)
				{
					downloadedFilePath = fileFullPath;
				}
			}

			return new Tuple<bool, string>(downloaded, downloadedFilePath);
		}
		#endregion

		#region Technicians/Account data access
		/// <summary>
		/// Sets <see cref="AppSettings.UserAccountId"/> to the passed user account id and calls <see cref="CheckLocalDataStoreIntegrityAsync"/>
		/// </summary>
		/// <param name="userAccountId"></param>
		/// <returns></returns>
		public async static Task SetCurrentUserAsync(string userAccountId)
		{
			if (string.IsNullOrEmpty(userAccountId))
			{
				throw new ArgumentNullException("userAccountId");
			}

			// The account id must be set before the integrity check, because the check and the
			// folder paths read it.
			AppSettings.UserAccountId = userAccountId;
			_cachedUserFolder = null;

			await Instance.CheckLocalDataStoreIntegrityAsync();
		}

		/// <summary>
		/// Resets the current user account id and technician
		/// </summary>
		public static void ResetCurrentUser()
		{
			AppSettings.UserAccountId = string.Empty;
			Instance.CurrentUserTechnician = null;
			_cachedUserFolder = null;
		}

		/// <summary>
		/// Forcibly sets the CurrentUserTechnician
		/// </summary>
		public static void SetTechnicianAsync(Technician azuretech)
		{
			Instance.CurrentUserTechnician = azuretech;
		}

		/// <summary>
		/// Sets the <see cref="Technician"/> internally 
		/// </summary>
		/// <param name="accountId"></param>
		/// <returns></returns>
		public async static Task SetTechnicianAsync(string accountId)
		{
			var azuretech = await Instance.AzureService.GetTechnicianAsync(accountId);

			// set the current technician upon success
			if(azuretech != null)
			{
				Instance.CurrentUserTechnician = azuretech;
			}
		}

		public async static Task<List<TechnicianAuthorityId>> GetTechnicianAuthorityIdsAsync()
		{
			List<TechnicianAuthorityId> techAuthIds = new List<TechnicianAuthorityId>();

			bool dontSync = !(Droid.App.IsOnline);

			var authIds = await Instance.AzureService.GetUserAuthorityIdsAsync(dontSync);

			var stds = await UserDataManager.GetStandardsAuthoritiesAsync();

			foreach (AuthorityId id in authIds)
			{
				// Each authority is fetched one at a time. Ids whose authority has no name are
				// dropped from the result.
				string stdAuthName = (await UserDataManager.GetStandardsAuthorityAsync(id.StandardsAuthorityId))?.Name;

				if (!string.IsNullOrWhiteSpace(stdAuthName))
				{
					TechnicianAuthorityId techAuthId = new TechnicianAuthorityId(stdAuthName, id.IdValue, id.Id);
					techAuthIds.Add(techAuthId);
				}
			}

			return techAuthIds;
		}
		#endregion

		#region Data Access
		public async static Task<Test> LookupTestAsync(string testId, bool dontSync)
		{
            Droid.App.LogDebugMessage(string.Format("{0}.LookupTestAsync(testId:{1}, dontSync:{2})", CLASSNAME, testId, dontSync));
			return await Instance.AzureService.LookupTestAsync(testId, dontSync);
		}

		public static async Task<List<Test>> GetTestsAtTestLocationAsync(string testLocationId, bool dontSync)
		{
            Droid.App.LogDebugMessage(string.Format("{0}.GetTestsAtTestLocation(dontSync:{1})", CLASSNAME, dontSync));

			try
			{
				var result = await Instance.AzureService.GetTechnicianTestsByTestLocationIdAsync(testLocationId, dontSync);

				return result;
			}
			catch (AzureServiceException ex)
			{
				Droid.App.LogDebugMessage(
				    string.Format(
				        "{0}.GetTestsAtTestLocation(dontSync:{1}) - AzureServiceException: {2}", 
				        CLASSNAME, dontSync, ex.Message));
				return new List<Test>();
			}
		}

		public async static Task<List<TestLocationStats>> GetTestLocationStatsAsync()
		{
            Droid.App.LogDebugMessage("UserDataManager.GetTestLocationsAsync()");
			return await Instance.AzureService.GetUserTestLocationStatsAsync();
		}
        
        /// <summary>
        /// Starts the service client's background sync of test data, which uploads failed fan test data in a background thread
        /// </summary>
        public static void StartBackgroundTestDataSync()
        {
            Droid.App.LogDebugMessage("UserDataManager.StartSyncTestData()");
            Instance.AzureService.BackgroundSyncTestData();
        }

        /// <summary>
        /// Saves the test result and returns a <see cref="TestSaveResult"/>
        /// </summary>
        /// <param name="test">The test to save</param>
        /// <param name="localOnly"><c>true</c> to save locally no matter what; <c>false</c> to allow passing to azure</param>
        /// <returns></returns>
        public async static Task<TestSaveResult> SaveTestWithResultAsync(Test test, bool localOnly)
        {
            Droid.App.LogDebugMessage("UserDataManager.SaveTestWithResultAsync - Started");

            bool savedToPending = false;
            bool savedToDB = false;

            TestSaveResult saveResult = new TestSaveResult(EnumDataSaveResult.None, null);

            // The photos start as not saved when the test has pictures. The online branch
            // overwrites this with the cloud result.
            if (test.HasPictures)
            {
                saveResult.PhotosSaved = false;
            }

            // set the pending id for backend validation
            if (string.IsNullOrWhiteSpace(test.PendingId))
            {
                test.PendingId = Guid.NewGuid().ToString();
            }

            if (Droid.App.IsOnline && !localOnly)
            {
                var cloudResult = await SaveTestToCloudAsync(test);

                if (cloudResult.TestDataSaved)
                {
                    savedToDB = true;
                }
                else
                {
                    Droid.App.LogDebugMessage("UserDataManager.SaveTestWithResultAsync - Upload failed, saving test locally");
					// A failed upload falls back to the pending-file queue. The result then
					// carries Local without Online.
					savedToPending = await PendingUploadsFileManager.SavePendingTest(test);
                }

                saveResult.PhotosSaved = cloudResult.PhotosSaved;
            }
            else
            {
                Droid.App.LogDebugMessage("UserDataManager.SaveTestWithResultAsync - App is offline or not authinticated with rCloud backend, unable to upload, saving test locally");
				savedToPending = await PendingUploadsFileManager.SavePendingTest(test);
            }

            // Online and Local are flags. A test saved to the cloud is not also written to
            // pending, so normally only one is set.
            if (savedToDB)
            {
                saveResult.TestDataSaved |= EnumDataSaveResult.Online;
            }

            if (savedToPending)
            {
                saveResult.TestDataSaved |= EnumDataSaveResult.Local;
            }

            Droid.App.LogDebugMessage(string.Format("{0}.SaveTestWithResultAsync - Returning {1}",
                CLASSNAME, saveResult));
            return saveResult;
        }

		/// <summary>
		/// The test is sent to the cloud again and its photos are copied into the test-id folder.
		/// It succeeds only if both steps succeed. A test that already has both Id and ExportId
		/// skips the cloud insert.
		/// </summary>
		private async static Task<bool> SaveLocalTestAsync(Test test)
		{
            Droid.App.LogDebugMessage("UserDataManager.SaveLocalTestAsync - Started");

			bool savedLocally = false;

			if (string.IsNullOrEmpty(test.TechnicianId) && Instance.CurrentUserTechnician != null)
			{
				test.TechnicianId = Instance.CurrentUserTechnician.Id;
				test.CompanyId = Instance.CurrentUserTechnician.SelsatoCompanyId;
			}

			if (test.Technician == null && Instance.CurrentUserTechnician != null)
			{
				test.Technician = Instance.CurrentUserTechnician;
			}

			// SaveTestToCloudAsync can throw. UpdatePendingTestAsync catches that and treats it as
			// a failed local save.
			var savedToDB = await SaveTestToCloudAsync(test);

			// save pics locally
			if (test.HasPictures && test.ImagePaths != null && test.ImagePaths.Count > 0)
			{
				savedLocally = await SaveLocalTestPhotosAsync(test);
			}
			else
			{
				savedLocally = true;
			}

			bool savedOverall = savedLocally && savedToDB.TestDataSaved;

            Droid.App.LogDebugMessage(string.Format("{0}.SaveLocalTestAsync - Returning {1}",
                CLASSNAME, savedOverall));
			return savedOverall;
		}

		/// <summary>Saves the passed test data to the backend service.</summary>
		/// <returns>CloudSaveResult.</returns>
		/// <param name="test">Test.</param>
		private async static Task<CloudSaveResult> SaveTestToCloudAsync(Test test)
		{
            Droid.App.LogDebugMessage("UserDataManager.SaveTestToCloudAsync - Started");

			// A test with both Id and ExportId is treated as already uploaded, and it is reported
			// as saved without a second insert.
			if (!string.IsNullOrEmpty(test.Id) && !string.IsNullOrEmpty(test.ExportId))
			{
				return new CloudSaveResult(true);
			}

            if (!TestDataManager.IsTestDataReadyToSubmit(test))
            {
                return new CloudSaveResult(false);
            }


			// When AppSourceId is empty it is set to "5", the auto-test source.
			if (string.IsNullOrEmpty(test.AppSourceId)) // auto test = 5
			{
				test.AppSourceId = "5";
			}

			if (Instance.CurrentUserTechnician != null)
			{
				if (string.IsNullOrEmpty(test.TechnicianId))
				{
					test.TechnicianId = Instance.CurrentUserTechnician.Id;
				}

				if (string.IsNullOrEmpty(test.CompanyId))
				{
					test.CompanyId = Instance.CurrentUserTechnician.SelsatoCompanyId;
				}
			}

			// check for photos
			List<ICrossFileInfo> imageList = await GetTestPhotoFilesAsync(test);

			if (imageList.Count > 0)
			{
				test.HasPictures = true;
			}

			// insert test
			bool saveSuccess = false;
			bool? savedPhotos = null;
			Test savedTest = null;

            // Exceptions are held back until the photo step is skipped, then thrown again at the
            // end, so callers still see the failure.
            Exception exceptionToThrow = null;

			try
			{
				await Instance.AzureService.InsertTestAsync(test);

				// use Azure-returned id to lookup
				if(!string.IsNullOrEmpty(test.Id))
				{
                    savedTest = await Instance.AzureService.LookupTestAsync(test.Id, false);
				}
				else
				{
					// this should never happen anymore.
                    Droid.App.LogDebugMessage("UserDataManager.SaveTestToCloudAsync - test returned from Instance.AzureService.InsertTestAsync without valid Id. Calling Instance.AzureService.FindTestMatchAsync...");
					savedTest = await Instance.AzureService.FindTestMatchAsync(test);
				}

				// the azure service normally does not indicate failure, so check the local data for success
				saveSuccess = savedTest != null && !string.IsNullOrEmpty(savedTest.Id) && !string.IsNullOrEmpty(savedTest.ExportId);
			}
			catch (ArgumentException ae)
			{
				saveSuccess = false;
				exceptionToThrow = ae;
				Droid.App.LogDebugMessage("UserDataManager.SaveTestToCloudAsync - ERROR Uploading test: MOBILE SERVICE CLIENT ARGUMENT EXCEPTION: " + ae.Message + ". STACKTRACE: " +
					ae.StackTrace);
			}
			catch (Exception e)
			{
				saveSuccess = false;
				exceptionToThrow = e;

                if (e.InnerException != null && e.InnerException.GetType() == typeof(MobileServicePushFailedException))
				{
					MobileServiceTableOperationError pushError = (e.InnerException as MobileServicePushFailedException).PushResult.Errors.FirstOrDefault();

					Droid.App.LogDebugMessage("UserDataManager.SaveTestToCloudAsync - ERROR Uploading test: MobileServicePushFailedException RAW RESULT: " + pushError?.RawResult);
					Droid.App.LogAppException(new Exception("UserDataManager.SaveTestToCloudAsync - MobileServicePushFailedException RAW RESULT: " + pushError?.RawResult), false);
				}
				else
				{
					Droid.App.LogDebugMessage("UserDataManager.SaveTestToCloudAsync - ERROR Uploading test: EXCEPTION: " + e.Message + ". STACKTRACE: " +
						e.StackTrace);
				}
			}

			// save photos
			if (saveSuccess && savedTest != null && !string.IsNullOrEmpty(savedTest.Id) && !string.IsNullOrEmpty(savedTest.ExportId))
			{
				int uploaded = 0;

				if (savedTest.ImageStoreSas != null && imageList.Count > 0)
				{
					// savedPhotos starts as false so that an upload exception leaves it false. It
					// stays null when there is nothing to upload or no SAS.
					savedPhotos = false;

					try
					{
						uploaded = await SaveCloudPhotosAsync(savedTest, imageList);
					}
					catch (Exception e)
					{
                            Droid.App.LogDebugMessage("UserDataManager.SaveTestToCloudAsync - Error uploading test images - " + e.Message);
					}

					var savedLocally = await SaveLocalTestPhotosAsync(test);

					// The photos count as saved only if every file was uploaded and the local copy
					// also matched. For example, 3 uploaded out of 4 gives false.
					savedPhotos = uploaded == imageList.Count && savedLocally;
				}
			}

            if (exceptionToThrow != null)
            {
                Droid.App.LogDebugMessage("UserDataManager.SaveTestToCloudAsync - Exception caught. Re-throwing.");
                // This rethrow resets the stack trace. The original trace is only in the log line
                // written above.
                throw exceptionToThrow;
            }

			CloudSaveResult saveResult = new CloudSaveResult(saveSuccess, savedPhotos);

            Droid.App.LogDebugMessage("UserDataManager.SaveTestToCloudAsync - Finished. Returning " + saveResult.ToString());
			return saveResult;
		}
		#endregion

		#region Real-time server data sync
		/// <summary>
		/// Checks all the local stores for unsynchronized pending pushes and files
		/// </summary>
		/// <returns>TRUE if pending uploads exist</returns>
		public async static Task<bool> CheckLocalTestsNeedSyncAsync()
		{
			return await Instance.AzureService.CheckLocalTestsNeedSyncAsync();
		}

		/// <summary>
		/// Converts any unsynced tests to saved pending uploads. Use this with caution, as it does not synchronized the data first before turning the test into a pending upload.
		/// </summary>
		/// <returns>The unsynced tests to pending tests async.</returns>
		public async static Task ConvertUnsyncedTestsToPendingTestsAsync()
		{
			var unsyncedTests = await instance.AzureService.GetUnsyncedTestsAsync();

			if (unsyncedTests.Count > 0)
			{
				foreach (Test test in unsyncedTests)
				{
					string offlineId;
					bool savedToPending = false;

					// The OfflineId is computed from the test when it is missing, so the duplicate
					// check below works for tests that were never queued.
					if (string.IsNullOrEmpty(test.OfflineId))
					{
						offlineId = test.GetOfflineId();
					}
					else
					{
						offlineId = test.OfflineId;
					}

					// skip this save if this test was already saved as a pending upload
					bool alreadySaved = await PendingUploadsFileManager.CheckPendingTestExistsAsync(offlineId);

					if (!alreadySaved)
					{
						savedToPending = await PendingUploadsFileManager.SavePendingTest(test);
					}

					// The test is removed from the sync queue only once a pending file holds it. A
					// failed save keeps it in the queue.
					if (savedToPending || alreadySaved)
					{
						// now that the test has been saved to the file, remove it from the local queue completely
						await instance.AzureService.DeleteUnsyncedTestAsync(test.Id);
					}
				}
			}
		}

		public async static Task<bool> CheckTestExistsAsync(Test test)
		{
			bool exists = false;

			try
			{
				exists = await Instance.AzureService.TestMatchExists(test);
			}
			catch (AzureServiceException ex)
			{
                    Droid.App.LogDebugMessage("UserDataManager.TryUploadPendingTestFilesAsync - Exception: " + ex.Message);
			}

			return exists;
		}
		#endregion

		#region Pending Test methods
		/// <summary>
		/// Returns true if the pending uploads folder exists and unsynchronized pending tests saved as files are found
		/// </summary>
		/// <returns>TRUE if pending uploads exist</returns>
		internal async static Task<bool> GetHasPendingTestUploadsAsync()
		{
            Droid.App.LogDebugMessage("UserDataManager.GetHasPendingTestUploadsAsync - Starting");

			bool pendingUploadsDBFileExists = CheckPendingUploadsFileFolderExists();
			bool dbHasTests = false;
			bool hasPendingFileUploads = false;

			if (pendingUploadsDBFileExists)
			{
                Droid.App.LogDebugMessage("UserDataManager.GetHasPendingTestUploadsAsync - Found pending uploads file folder");
				hasPendingFileUploads = await GetHasPendingTestFileUploadsAsync();
			}

			// dbHasTests is always false, so only the pending files decide the result.
			bool result = dbHasTests || hasPendingFileUploads;
            Droid.App.LogDebugMessage(string.Format("{0}.GetHasPendingTestUploadsAsync - Finished. Returning {1}",
                CLASSNAME, result));
			return result;
		}

		internal async static Task<List<PendingUploadTest>> GetTestsPendingInsertAsync()
		{
            Droid.App.LogDebugMessage("UserDataManager.GetTestsPendingInsertAsync - Starting");
			List<PendingUploadTest> pendingList = new List<PendingUploadTest>();

			if (CheckPendingUploadsFileFolderExists())
			{
                Droid.App.LogDebugMessage("UserDataManager.GetTestsPendingInsertAsync - Found pending uploads file folder");

				var results = await GetTestFilesPendingInsertAsync();

				Droid.App.LogDebugMessage(string.Format("{0}.GetTestsPendingInsertAsync - Found {1} pending uploads files",
					CLASSNAME, results.Count));

				for (int i = 0; i < results.Count; i++)
				{
					// fill in the test data with a placeholder for corrupted data files
					if (results[i].Test == null)
					{
						// The placeholder is one shared static object. Setting OfflineId on it
						// changes every corrupted entry, leaving the last file's name on all of
						// them.
						results[i] = new PendingUploadTest(_corruptedDataTestPlaceHolder, results[i].FileName);

						// strip out the .dat save attachment from the filename
						string fileName = results[i].FileName;
						results[i].Test.OfflineId = fileName.EndsWith(".dat") ? fileName.Substring(0, fileName.Length - ".dat".Length) : fileName;
					}
				}

				pendingList.AddRange(results);
			}

            Droid.App.LogDebugMessage(string.Format("{0}.GetTestsPendingInsertAsync - Finished. Found {1} total pending tests.",
                CLASSNAME, pendingList.Count));
			return pendingList;
		}

		/// <summary>
		/// Trys to upload pending test files
		/// </summary>
		/// <param name="testsToUpload"></param>
		/// <returns>A list of <see cref="LocalFanTest"/> objects for the tests that failed to upload for further validation</returns>
		internal async static Task<List<LocalFanTest>> TryUploadPendingTestsAsync(IEnumerable<PendingUploadTest> testsToUpload)
		{
            Droid.App.LogDebugMessage("UserDataManager.TryUploadPendingTestsAsync - Starting");

			// Entries without an OfflineId are dropped before the upload and are not reported as
			// failed.
			var validTests = testsToUpload.Where((PendingUploadTest t) => { return !string.IsNullOrEmpty(t.Test.OfflineId); }).ToList();

            Droid.App.LogDebugMessage(string.Format("{0}.TryUploadPendingTestsAsync - {1} test files",
                CLASSNAME, validTests?.Count()));

			List<LocalFanTest> failedToUploadTests = new List<LocalFanTest>();

			// pending test file uploads
			var tmpFailedToUploadTests = await TryUploadPendingTestFilesAsync(validTests);

			failedToUploadTests.AddRange(tmpFailedToUploadTests);

            Droid.App.LogDebugMessage(string.Format("{0}.TryUploadPendingTestsAsync - Finished. Returning {1} LocalFanTest results.",
                CLASSNAME, failedToUploadTests.Count));
			return failedToUploadTests;
		}

		/// <summary>
		/// Uploads the passed test to the backend
		/// </summary>
		/// <param name="test"></param>
		/// <returns></returns>
		internal async static Task<DataSaveResult> UploadPendingTestAsync(PendingUploadTest test)
		{
            Droid.App.LogDebugMessage("UserDataManager.UploadPendingTestAsync - Starting");
			var recordsAffected = await UploadPendingTestFileAsync(test);

            Droid.App.LogDebugMessage("UserDataManager.UploadPendingTestAsync - Finished");
			return recordsAffected;
		}

		internal async static Task<bool> DeletePendingTestAndPhotosAsync(PendingUploadTest test)
		{
            Droid.App.LogDebugMessage("UserDataManager.DeletePendingTestAndPhotosAsync - Starting");
			bool deleted = await DeletePendingTestFileAndPhotosAsync(test);

            Droid.App.LogDebugMessage("UserDataManager.DeletePendingTestAndPhotosAsync - Finished");
			return deleted;
		}

		// check if the file folder even exists
		internal static bool CheckPendingUploadsFileFolderExists()
		{
			return PendingUploadsFileManager.PendingUploadFileFolderExists();
		}

		// returns true if there are pending test uploads saved as files
		private static Task<bool> GetHasPendingTestFileUploadsAsync()
		{
			return PendingUploadsFileManager.HasPendingTestUploadsAsync();
        }

		private async static Task<List<PendingUploadTest>> GetTestFilesPendingInsertAsync()
		{
			return await PendingUploadsFileManager.GetTestsPendingInsert();
		}

		// attempt to upload the test files and return the pending test objects
		private async static Task<List<LocalFanTest>> TryUploadPendingTestFilesAsync(IEnumerable<PendingUploadTest> testsToUpload)
		{
            Droid.App.LogDebugMessage(string.Format("{0}.TryUploadPendingTestFilesAsync(count:{1})", 
                CLASSNAME, testsToUpload.Count()));

			List<LocalFanTest> uploadFailedTests = new List<LocalFanTest>();

			// When there is nothing to upload or the user is not logged in, an empty list is
			// returned, so no test is reported as failed.
			if (testsToUpload.Count() == 0 || !Instance.AzureService.IsUserLoggedIn)
			{
				return uploadFailedTests;
			}

			// iterate through each file
			foreach (PendingUploadTest pendingTest in testsToUpload)
			{
				var decryptedTest = pendingTest.Test;

				if (decryptedTest != null)
				{
					// Corrupted placeholders are reported as failed with the corrupt flag set.
					// They are never uploaded.
					if (decryptedTest.PendingId == Droid.App.AppStrings.OfflineTests.Unknown)
					{
						// add to failed list and skip the rest
						uploadFailedTests.Add(new LocalFanTest().CreateLocalFanTest(decryptedTest, pendingTest.FileName, true));

						continue;
					}

					List<FoundLocation> foundLocations = new List<FoundLocation>();
					var attemptUpload = false;

					// this should always return true
					if (!(await PendingUploadsFileManager.CheckPendingTestExistsAsync(decryptedTest.OfflineId)))
					{
						// skip since I really only care about actual, verified tests
                        Droid.App.LogDebugMessage("UserDataManager.TryUploadPendingTestFilesAsync - Test already removed. Moving on.");
						continue;
					}

					// verify test locations:
					if (decryptedTest.TestLocation != null || !string.IsNullOrEmpty(decryptedTest.TestLocationId))
					{
						// find the corresponding test locations
						if (string.IsNullOrEmpty(decryptedTest.TestLocationId) && !decryptedTest.TestLocation.IsNewConstruction)
						{
							var findings = await Instance.LocationService.FindLocationsByAddressAsync(
								decryptedTest.TestLocation.Address1, decryptedTest.TestLocation.City,
								decryptedTest.TestLocation.State, decryptedTest.TestLocation.Zip,
								decryptedTest.TestLocation.Country, decryptedTest.TestLocation.SuiteNumber,
								decryptedTest.TestLocation.Address2, BingMapsResponseConfidence.High, true);
							foundLocations = new List<FoundLocation>(findings);

							// Zero or several matches make the address ambiguous. The test is held
							// back and reported with the candidate locations.
							if (foundLocations.Count != 1)
							{
								attemptUpload = false;
							}
							else
							{
								attemptUpload = true;

								// update the test location with the verified location data
								var verifiedLocation = foundLocations[0].Location;

								decryptedTest.TestLocation.Address1 = verifiedLocation.Address.AddressLine;
								decryptedTest.TestLocation.City = verifiedLocation.Address.Locality;
								decryptedTest.TestLocation.Country = verifiedLocation.Address.CountryRegion;
								decryptedTest.TestLocation.VerifiedAddress = verifiedLocation.Address.FormattedAddress;

								if (verifiedLocation.Point != null)
								{
									// Coordinates are read in order latitude, longitude from the
									// point's array.
									decryptedTest.TestLocation.Lat = verifiedLocation.Point.Coordinates[0];
									decryptedTest.TestLocation.Long = verifiedLocation.Point.Coordinates[1];
								}

								decryptedTest.TestLocation.State = verifiedLocation.Address.AdminDistrict;
								decryptedTest.TestLocation.Zip = verifiedLocation.Address.PostalCode;
								decryptedTest.TestLocation.Elevation = foundLocations[0].Elevation;

								if (string.IsNullOrEmpty(decryptedTest.TestLocation.MapImageUrl))
								{
									decryptedTest.TestLocation.MapImageUrl = string.IsNullOrWhiteSpace(foundLocations[0].ImageUri) ?
										"" : foundLocations[0].ImageUri.IndexOf("&key") < 0 ? foundLocations[0].ImageUri : foundLocations[0].ImageUri.Substring(0, foundLocations[0].ImageUri.IndexOf("&key"));
								}

								if (decryptedTest.TestLocation.SquareFootage == 0)
								{
									decryptedTest.TestLocation.SquareFootage = foundLocations[0].SquareFootage;
								}

								// A year of 0 or -1 counts as unknown and is replaced with the
								// looked-up year.
								if (decryptedTest.TestLocation.YearBuilt == 0 || decryptedTest.TestLocation.YearBuilt == -1)
								{
									decryptedTest.TestLocation.YearBuilt = foundLocations[0].YearBuilt;
								}

								if (decryptedTest.Technician == null)
								{
									decryptedTest.Technician = Instance.CurrentUserTechnician;
								}
							}
						}
						else
						{
							attemptUpload = true;
						}
					}

					if (attemptUpload)
					{
						// check for duplicate entries
						bool exists = false;

						try
						{
							exists = await instance.AzureService.TestMatchExists(decryptedTest);
						}
						catch (AzureServiceException ex)
						{
                                                        Droid.App.LogDebugMessage("UserDataManager.TryUploadPendingTestFilesAsync - Exception: " + ex.Message);
						}

						// A matching test already online is not uploaded again. The pending copy
						// is only turned into a local saved test.
						if (exists)
						{
							await UpdatePendingTestAsync(pendingTest);
						}
						else
						{
							#region Pending Upload Test File Handler
							DataSaveResult recordsAffected = new DataSaveResult(EnumDataSaveResult.None);

							// upload results
							Exception exceptionThrown = null;
							try
							{
								recordsAffected = await UploadPendingTestAsync(pendingTest);
							}
							catch (PendingUploadNotFoundException pe)
							{
								exceptionThrown = pe;
							}

							if (exceptionThrown != null && exceptionThrown is PendingUploadNotFoundException)
							{
								var sysEx = (PendingUploadNotFoundException)exceptionThrown;
                                Droid.App.LogDebugMessage("UserDataManager.TryUploadPendingTestFilesAsync - Exception: " + sysEx.Message);

								// this file was already uploaded but not detected as a duplicate because it still has a pending id; overwrite it
								await UpdatePendingTestAsync(pendingTest);
							}
							else
							{
								exceptionThrown = null;

								// Any result without the Online flag is reported as failed.
								// Corrupt data also carries the error message for display.
								if (!recordsAffected.SaveResult.ContainsFlag(EnumDataSaveResult.Online))
								{
									if (recordsAffected.SaveResult.ContainsFlag(EnumDataSaveResult.CorruptData))
									{
										uploadFailedTests.Add(new LocalFanTest().CreateLocalFanTest(decryptedTest,
											pendingTest.FileName, foundLocations, true,
											recordsAffected.ExceptionMessage));
									}
									else
									{
										uploadFailedTests.Add(new LocalFanTest().CreateLocalFanTest(decryptedTest,
											pendingTest.FileName, foundLocations));
									}
								}

								recordsAffected = null;
							}
							#endregion
						}
					}
					else
					{
						uploadFailedTests.Add(new LocalFanTest().CreateLocalFanTest(decryptedTest,
							pendingTest.FileName, foundLocations));
					}
				}
			}

			return uploadFailedTests;
		}

		/// <summary>
		/// Tries to upload a pending test file and returns a <see cref="DataSaveResult"/> describing where the test was saved
		/// <para/>Gets the pending photo paths of the test and checks that the app is online before uploading.
		/// </summary>
		/// <returns></returns>
		private async static Task<DataSaveResult> UploadPendingTestFileAsync(PendingUploadTest pendingUploadTest)
		{
            Droid.App.LogDebugMessage("UserDataManager.UploadPendingTestFileAsync(test:" + pendingUploadTest.Test?.OfflineId + ")");
            DataSaveResult uploaded = new DataSaveResult(EnumDataSaveResult.None);

            // lock to serialize calls and prevent duplicate operations
			await instance._uploadPendingSemaphore.WaitAsync();

			try
			{
                var test = pendingUploadTest.Test;

                bool savedToCloud = false;
                bool savedLocally = false;

                // get files
                if (Droid.App.IsOnline)
                {
                    List<string> photoPaths = new List<string>();

					if (test.HasPictures)
					{
						// get image paths
						photoPaths = await GetPendingTestPhotoPathsAsync(test.OfflineId);
					}

					test.ImagePaths = photoPaths;
					CloudSaveResult cloudResult = null;

					// last chance to validate if this test was already uploaded
					if (!(await PendingUploadsFileManager.CheckPendingTestExistsAsync(test.OfflineId)))
					{
                        Droid.App.LogDebugMessage("UserDataManager.UploadPendingTestFileAsync - Test not found in db. Assuming already uploaded.");
						// Thrown inside the outer try, so the catch below logs it and the method
						// returns DataSaveResult None, not the exception.
						throw new PendingUploadNotFoundException("Test already uploaded.");
					}

					// first, save it to the cloud
					try
					{
						if (TestDataManager.IsTestDataReadyToSubmit(pendingUploadTest.Test))
						{
							cloudResult = await SaveTestToCloudAsync(test);
						}
						else
						{
                            Droid.App.LogDebugMessage(
                                "UserDataManager.UploadPendingTestFileAsync - TestDataManager.IsTestDataReadyToSubmit returned FALSE. Cannot upload.");

                            uploaded.SaveResult |= EnumDataSaveResult.CorruptData;
						}
					}
					catch (ArgumentException ae)
					{
                        Droid.App.LogDebugMessage(
                            "UserDataManager.UploadPendingTestFileAsync - ERROR uploading to cloud. MOBILE SERVICE CLIENT ARGUMENT EXCEPTION: " +
						ae.Message + " " +
						Environment.NewLine + "STACKTRACE: " +
						ae.StackTrace);

                        uploaded.ExceptionMessage = ae.Message;
                        uploaded.SaveResult |= EnumDataSaveResult.CorruptData;
					}
					catch (Exception e)
					{
                        Droid.App.LogDebugMessage("UserDataManager.UploadPendingTestFileAsync - ERROR uploading to cloud. EXCEPTION: " +
						e.Message + " " +
						Environment.NewLine + "STACKTRACE: " +
						e.StackTrace);
					}

					if (cloudResult?.TestDataSaved ?? false)
					{
						savedToCloud = true;

						// The local copy is replaced only after the cloud insert is confirmed, so
						// the pending file survives a failed upload for a later retry.
						savedLocally = await UpdatePendingTestAsync(pendingUploadTest);
					}
				}

				if (savedToCloud)
				{
                    uploaded.SaveResult |= EnumDataSaveResult.Online;
				}

				if (savedLocally)
				{
                    uploaded.SaveResult |= EnumDataSaveResult.Local;
				}
			}
			catch (Exception e)
			{
                Droid.App.LogDebugMessage("UserDataManager.UploadPendingTestFileAsync - EXCEPTION: " + e.Message + ".");
            }
            finally
			{
				instance._uploadPendingSemaphore.Release();
			}

            return uploaded;
		}

		/// <summary>
		/// Replaces the pending upload of a test with a saved copy: deletes the pending test file, saves the test and its photos, then deletes the pending photos
		/// </summary>
		/// <param name="pendingUploadTest"></param>
		/// <returns></returns>
		private async static Task<bool> UpdatePendingTestAsync(PendingUploadTest pendingUploadTest)
		{
            Droid.App.LogDebugMessage("UserDataManager.UpdatePendingTestAsync(test:" + pendingUploadTest.Test?.OfflineId + ")");
			bool deletedPendingTest = false;
			bool deletedPendingPhotos = false;
			bool savedLocal = false;
			string testPictureFilename = "";

			// lock to serialize calls and prevent duplicate operations?
			await instance._updatePendingSemaphore.WaitAsync();

			try
			{
				var test = pendingUploadTest.Test;

				// delete the local copy of the upload file
				var originalPendingTestFile = await PendingUploadsFileManager.GetPendingTestAsync(pendingUploadTest);

				if (originalPendingTestFile != null)
				{
					// The pending test file is deleted before the save is attempted. If
					// SaveLocalTestAsync fails afterwards, the pending file is already gone.
					deletedPendingTest = await PendingUploadsFileManager.DeletePendingTest(originalPendingTestFile);
				}

				// get the test photos
				List<string> testPhotoPaths = new List<string>();

				if (test.HasPictures)
				{
					testPhotoPaths = await GetPendingTestPhotoPathsAsync(test.OfflineId);
				}

				// construct the camera image path for the test id
				if (!string.IsNullOrEmpty(test.Picture))
				{
					// get file extension name
					string fileExt = test.Picture.Contains(".") ? test.Picture.Substring(test.Picture.IndexOf(".")) : string.Empty;

					testPictureFilename = test.OfflineId + fileExt;
				}

				// copy over the pending file version of the photos
				test.ImagePaths = testPhotoPaths;

				try
				{
					// save the test data and photos
					savedLocal = await SaveLocalTestAsync(test);
				}
				catch
				{
					savedLocal = false;
				}

				// finally, delete all the pending uploads
				deletedPendingPhotos = DeletePendingPhotos(test.OfflineId, testPictureFilename);
			}
			catch (Exception e)
			{
					Droid.App.LogDebugMessage("UserDataManager.UpdatePendingTestAsync - EXCEPTION: " + e.Message);
			}
			finally
			{
				instance._updatePendingSemaphore.Release();
			}

            // This returns true only if all three steps succeeded. Callers that ignore the result,
            // such as the duplicate-match path, still lose the pending file and photos.
            return (deletedPendingPhotos && deletedPendingTest && savedLocal);
		}

		private async static Task<bool> DeletePendingTestFileAndPhotosAsync(PendingUploadTest pendingUploadTest)
		{
            var test = pendingUploadTest.Test;
			var pendingUploadId = test.OfflineId;

			// get the filename and delete it
			var originalPendingTestFile = await PendingUploadsFileManager.GetPendingTestAsync(pendingUploadTest);

			bool deletedPendingTestFile = false;

			if(originalPendingTestFile != null)
			{
				deletedPendingTestFile = await PendingUploadsFileManager.DeletePendingTest(originalPendingTestFile);
			}

			string testPictureFilename = "";

			// construct the camera image path for the test id
			if (!string.IsNullOrEmpty(test.Picture))
			{
				// get file extension name
				string fileExt = test.Picture.Contains(".") ? test.Picture.Substring(test.Picture.IndexOf(".")) : string.Empty;

				testPictureFilename = "" + pendingUploadId + fileExt;
			}

			// The pending photos are removed even if the test file could not be found or deleted.
			var deletedPendingPhotos = DeletePendingPhotos(pendingUploadId, testPictureFilename);

			return deletedPendingPhotos && deletedPendingTestFile;
        }

		private async static Task<List<string>> GetPendingTestPhotoPathsAsync(string pendingUploadId)
		{
			List<string> imagePaths = new List<string>();

			var userFolderFilepath = TryGetUserPhotoUploadsFolderPath();

			if (!string.IsNullOrEmpty(userFolderFilepath))
			{
				ICrossFolderInfo subFolder;
				
				// get the folder info from the pending upload id
				try
				{
                    // Pending photos live under Photo Uploads, in a subfolder named after the
                    // test's OfflineId.
                    subFolder = await FileHelpers.TryGetFolderFromPathAsync(System.IO.Path.Combine(userFolderFilepath, pendingUploadId));
				}
				catch
				{
					subFolder = null;
				}

				if (subFolder != null)
				{
					// get photos in folder
					var files = await subFolder.GetFilesAsync();

					if (files != null)
					{
						foreach (ICrossFileInfo ifile in files)
						{
							imagePaths.Add(ifile.Path);
						}
					}
				}
			}

			return imagePaths;
		}

		private static bool DeletePendingPhotos(string pendingTestId, string testPictureFilename)
		{
			bool deletedPhotos = false;

			var userFolderPath = TryGetUserPhotoUploadsFolderPath();

			if (!string.IsNullOrEmpty(userFolderPath))
			{
				// delete all the photos
				string subFolderPath = Path.Combine(userFolderPath, pendingTestId);

				if (Directory.Exists(subFolderPath))
				{
					Directory.Delete(subFolderPath, true);
    			}

				// delete the user picture for this test
				if (!string.IsNullOrEmpty(testPictureFilename))
				{
					string originalImagePath = Path.Combine(userFolderPath, testPictureFilename);

					if (File.Exists(originalImagePath))
					{
						File.Delete(originalImagePath);
					}
				}

				// This returns true even when no user folder exists, so a missing path is not
				// treated as failure.
				deletedPhotos = true;
			}
			else
			{
				deletedPhotos = true;
			}

			return deletedPhotos;
		}
		#endregion

		#region Application State Access

		public async static Task<bool> GetAppStateFoundAsync()
		{
			return await AppStateFileManager.SavedAppStateExistsAsync();
		}

		/// <summary>
		/// Saves the current page, test data and view model state of an active or passive test to the app state file, pausing a running auto test first.
		/// <para/>Use <see cref="TryGetAppStateAsync"/> to read the app state file generated by this method.
		/// </summary>
		/// <returns></returns>
		public async static Task TrySaveAppStateAsync()
		{
            Droid.App.LogDebugMessage("UserDataManager.TrySaveAppStateAsync - Starting");

			// Without an active test view model there is no test state to save.
			if (!SimpleIoc.Default.ContainsCreated<AutoTestViewModel>()
				&& !SimpleIoc.Default.ContainsCreated<ExhaustFanTestViewModel>())
			{
				// the app was on some other workflow screen, so do nothing
                Droid.App.LogDebugMessage("UserDataManager.TrySaveAppStateAsync - No TestViewModels found. Aborting.");
				return;
			}

			if (TestDataManager.Instance.Test == null)
			{
				// the app was on some other non-test screen; do nothing
                Droid.App.LogDebugMessage("UserDataManager.TrySaveAppStateAsync - TestDataManager.Instance.Test is null. Aborting.");
				return;
			}

			// get all objects required to save state
			AutoTestViewModel autoTestVM = null;
			ExhaustFanTestViewModel exhaustFanTestVM = null;
			TestLocationViewModel testLocationVM = null;
			EquipmentSetupViewModel equipmentSetupVM = null;
			TestSetupViewModel testSetupVM = null;
			ComplianceChecklistViewModel complianceChecklistVM = null;

			if (SimpleIoc.Default.ContainsCreated<AutoTestViewModel>())
			{
				autoTestVM = Droid.App.Locator.AutoTest;
			}

			if (SimpleIoc.Default.ContainsCreated<ExhaustFanTestViewModel>())
			{
				exhaustFanTestVM = Droid.App.Locator.ExhaustFanTest;
			}

			if (SimpleIoc.Default.ContainsCreated<TestLocationViewModel>())
			{
				testLocationVM = Droid.App.Locator.TestLocation;
			}

			if (SimpleIoc.Default.ContainsCreated<EquipmentSetupViewModel>())
			{
				equipmentSetupVM = Droid.App.Locator.EquipmentSetup;
			}

			if (SimpleIoc.Default.ContainsCreated<TestSetupViewModel>())
			{
				testSetupVM = Droid.App.Locator.TestSetup;
			}

			if (SimpleIoc.Default.ContainsCreated<ComplianceChecklistViewModel>())
			{
				complianceChecklistVM = Droid.App.Locator.ComplianceChecklist;
			}

			// pause the test, which will handle background thread cancellation and memory management for the timer
			if (autoTestVM?.IsAutoTestRunning() ?? false)
			{
                Droid.App.LogDebugMessage("UserDataManager.TrySaveAppStateAsync - Auto test in progress. Pausing test...");

                await autoTestVM.PauseTestInternalAsync(false);
			}

			// get current page first, since that should happen no matter what
			string currentPageKey;

			try
			{
                currentPageKey = Droid.App.NavService.CurrentPageKey;
                Droid.App.LogDebugMessage("UserDataManager.TrySaveAppStateAsync - currentPageKey set to: '" + currentPageKey + "'");
			}
			catch (Exception e)
			{
                Droid.App.LogDebugMessage("UserDataManager.TrySaveAppStateAsync - Exception getting CurrentPageKey: " + e.ToString());
				currentPageKey = null;
			}

			int selectedDeviceId = 0;
			int selectedRangeId = 0;

			if (equipmentSetupVM != null)
			{
				if (equipmentSetupVM.SelectedDevice != null)
				{
					selectedDeviceId = equipmentSetupVM.SelectedDevice.ID;
				}

				if (equipmentSetupVM.SelectedRange != null)
				{
					selectedRangeId = equipmentSetupVM.SelectedRange.ID;
				}
			}

			string serializedActiveTestState = string.Empty;
			string serializedPassiveTestState = string.Empty;
			// TestDataType defaults to AutoTest. If both view models produce state, PassiveTest
			// wins because it is checked last.
			TestDataType testState = TestDataType.AutoTest;

			if (autoTestVM != null)
			{
				serializedActiveTestState = autoTestVM.SerializeTestData();

				if (!string.IsNullOrEmpty(serializedActiveTestState))
				{
					testState = TestDataType.AutoTest;
				}
			}

			if (exhaustFanTestVM != null)
			{
				serializedPassiveTestState = exhaustFanTestVM.SerializeTestData();

				if (!string.IsNullOrEmpty(serializedPassiveTestState))
				{
					testState = TestDataType.PassiveTest;
				}
			}

			// put all the view model state objects together
			ViewModelsState vmState = new rCloud.Model.ViewModelsState()
				{
					AutoTest = autoTestVM,
					ExhaustFanTest = exhaustFanTestVM,
					TestLocation = testLocationVM,
					EquipmentSetup = equipmentSetupVM,
					TestSetup = testSetupVM,
					ComplianceChecklist = complianceChecklistVM
				};

			string vmStateJson = null;

			try
			{
                Droid.App.LogDebugMessage("UserDataManager.TrySaveAppStateAsync - Serializing and saving app state.");
				vmStateJson = JsonConvert.SerializeObject(vmState);
			}
			catch (Exception ex)
			{
                    Droid.App.LogDebugMessage("UserDataManager.TrySaveAppStateAsync - Exception: " + ex.Message);
				// If the view models cannot be serialized, nothing is saved, not even the page
				// key.
				return;
			}

			// save all the state data
			await AppStateFileManager.TrySaveStateAsync(
				new SerializedAppState()
				{
					// for view navigation
					CurrentPageKey = currentPageKey,

					// for current test state
					DeviceModel = TestDataManager.Instance.Test.FanModel,
					DeviceSerial = TestDataManager.Instance.Test.FanSerial,
					GaugeCalibrationDate = TestDataManager.Instance.Test.GaugeCalibrationDate.ToString(),
					GaugeFirmwareVersion = TestDataManager.Instance.Test.GaugeFirmwareVersion,
					GaugeModel = TestDataManager.Instance.Test.GaugeModel,
					GaugeSerial = TestDataManager.Instance.Test.GaugeSerial,
					IsGaugeCalibrationValid = TestDataManager.Instance.Test.GaugeCalibrationIsValid,
					SelectedDeviceID = selectedDeviceId,
					SelectedRangeID = selectedRangeId,
					SerializedAutoTestState = serializedActiveTestState,
					SerializedPassiveTestState = serializedPassiveTestState,
					SerializedVMState = vmStateJson,
					TestDataType = testState
				});

            Droid.App.LogDebugMessage("UserDataManager.TrySaveAppStateAsync - Finished");
		}

		public async static Task<AppState> TryGetAppStateAsync()
		{
            Droid.App.LogDebugMessage("UserDataManager.TryGetAppStateAsync - Started");
			SerializedAppState savedState = await AppStateFileManager.TryGetAppStateAsync();

			if (savedState == null)
			{
                Droid.App.LogDebugMessage("UserDataManager.TryGetAppStateAsync - AppStateFileManager.TryGetAppStateAsync() returned null. Returning null.");
				return null;
			}

			AppState restoredState = null;

			// serializer
			JsonSerializerSettings serializationSettings = new JsonSerializerSettings();
			serializationSettings.Converters.Add(new UnitInfoConverter());
			serializationSettings.Converters.Add(new DM32UnitConverter());

			try
			{
				restoredState = new AppState()
				    {
				        CurrentPageKey = savedState.CurrentPageKey,
				        DeviceModel = savedState.DeviceModel,
				        DeviceSerial = savedState.DeviceSerial,
				        GaugeCalibrationDate = DateTimeOffset.Parse(savedState.GaugeCalibrationDate),
				        GaugeFirmwareVersion = savedState.GaugeFirmwareVersion,
				        GaugeModel = savedState.GaugeModel,
				        GaugeSerial = savedState.GaugeSerial,
				        IsGaugeCalibrationValid = savedState.IsGaugeCalibrationValid,
				        SelectedDeviceID = savedState.SelectedDeviceID,
				        SelectedRangeID = savedState.SelectedRangeID,
				        TestDataType = savedState.TestDataType
				    };

				Droid.App.LogDebugMessage("UserDataManager.TryGetAppStateAsync - SerializedAutoTestState: " + savedState.SerializedAutoTestState);
				Droid.App.LogDebugMessage("UserDataManager.TryGetAppStateAsync - SerializedPassiveTestState: " + savedState.SerializedPassiveTestState);

				// If one part fails to deserialize, the rest of the state is still returned. An
				// empty string gives null, not an exception.
				restoredState.AutoTestState = JsonConvert.DeserializeObject<DroidAutoTest>(savedState.SerializedAutoTestState, serializationSettings);
				restoredState.PassiveTestState = JsonConvert.DeserializeObject<DroidPassiveTest>(savedState.SerializedPassiveTestState, serializationSettings);
			}
			catch (Exception ex)
			{
				Droid.App.LogAppException(ex, false);
				Droid.App.LogDebugMessage("UserDataManager.TryGetAppStateAsync - Error deserializing TestState. Exception: " + ex.Message + ". StackTrace: " + ex.StackTrace);
			}

			// The view model state is restored separately, so its failure does not lose the test
			// state.
			if (restoredState != null)
			{
				// this deserializes properly
				try
				{
                    restoredState.VMState = JsonConvert.DeserializeObject<ViewModelsState>(savedState.SerializedVMState, serializationSettings);
				}
				catch (Exception ex)
				{
					Droid.App.LogAppException(ex, false);
					Droid.App.LogDebugMessage("UserDataManager.TryGetAppStateAsync - Error deserilaizing VMState. Exception: " + ex.Message + ". StackTrace: " + ex.StackTrace);
				}
			}

            Droid.App.LogDebugMessage("UserDataManager.TryGetAppStateAsync - Finished");
			return restoredState;
		}

		public async static Task DeleteAppStateAsync()
		{
			await AppStateFileManager.DeleteAppStateAsync();
		}

		/// <summary>
		/// Saves the current page key of the navigation service into <see cref="AppSettings.CurrentPageKey"/>
		/// </summary>
		public static void SaveCurrentPageKey()
		{
            Droid.App.LogDebugMessage("UserDataManager.SaveCurrentPageKey - Starting");

			string currentKey = null;

			try
			{
				currentKey = Droid.App.NavService.CurrentPageKey;
			}
			catch (Exception e)
			{
                Droid.App.LogDebugMessage("UserDataManager.SaveCurrentPageKey - Exception: " + e.ToString());
				currentKey = null;
			}

			AppSettings.CurrentPageKey = currentKey;

            Droid.App.LogDebugMessage("UserDataManager.SaveCurrentPageKey - AppSettings.CurrentPageKey saved as " + (currentKey ?? "(null)"));
            // Only the current page key is stored here, as a plain setting. Test data and view
            // model state are not saved; that is done by TrySaveAppStateAsync.
            Droid.App.LogDebugMessage("UserDataManager.SaveCurrentPageKey - Finished");
		}

		public static string GetSavedPageKey()
		{
			return AppSettings.CurrentPageKey;
		}

		#endregion

		#region Test Photo Data Access
		/// <summary>
		/// Gets a count of the images currently stored on the app
		/// </summary>
		/// <param name="test"></param>
		/// <returns></returns>
		private async static Task<int> GetLocalTestPhotoCountAsync(Test test)
		{
			int count = 0;

			var userFolderPath = UserDataManager.TryGetUserFolderPath();

			// Counting creates the test folder as a side effect when it is missing, so the count
			// is 0, not a failure.
			if (userFolderPath != null && test.HasPictures && !string.IsNullOrEmpty(test.Id))
			{
				// search the default user folder for an existing subfolder with the test's id as its name
				string testImageFolderPath = Path.Combine(userFolderPath, test.Id);

				// create the test-specific folder if it doesn't exist
				if (!Directory.Exists(testImageFolderPath))
				{
					Directory.CreateDirectory(testImageFolderPath);
				}

				var folder = await FileHelpers.TryGetFolderFromPathAsync(testImageFolderPath);

				if (folder != null)
				{
					// count the photos in this folder
					count = (await folder.GetFilesAsync()).Count;
				}
			}

			return count;
		}

		/// <summary>
		/// Gets a count of the images currently uploaded in the cloud service
		/// </summary>
		/// <remarks>
		/// This is not scalable beyond 1000 photos!
		/// 
		/// See <see cref="SelsatoStorageManager.GetFolderFilesCountAsync(string, string)"/>
		/// </remarks>
		/// <param name="test"></param>
		/// <returns></returns>
		public static Task<int> GetOnlineTestPhotoCountAsync(Test test)
		{
			// The container name is the technician id in lower case with hyphens removed. For
			// example "AB-12" becomes "ab12". A null TechnicianId throws.
			string containername = test.TechnicianId.ToLower().Replace("-", "");
			string onlineFolderName = test.Id.ToString();

			return SelsatoStorageManager.GetFolderFilesCountAsync(containername, onlineFolderName);
		}

		/// <summary>
		/// Checks if the local copy of test photos is out of sync with the cloud version
		/// </summary>
		/// <param name="test"></param>
		/// <returns></returns>
		public async static Task CheckDownloadTestPhotosAsync(Test test)
		{
			var userFolderPath = TryGetUserFolderPath();

			if (userFolderPath != null && test.HasPictures && !string.IsNullOrEmpty(test.Id))
			{
				// search the default user folder for an existing subfolder with the test's id as its name
				string testImageFolderPath = Path.Combine(userFolderPath, test.Id);

				// the photo container name is based on the technician id, because all data/photos are saved internally by technician id
				string containername = test.TechnicianId.ToLower().Replace("-", "");
				string onlineFolderName = test.Id.ToString();

				int localFileCount = await GetLocalTestPhotoCountAsync(test);
				int onlineFileCount = await GetOnlineTestPhotoCountAsync(test);

				if (onlineFileCount <= 0)
				{
					// With nothing reported online, the count is raised to 1 so that a test with
					// no local photos still tries to download.
					onlineFileCount = 1; // arbitrary number, but at least forces the check until caching is done
				}

				// compare the counts
				if (localFileCount < onlineFileCount)
				{
					if (!Droid.App.IsOnline)
					{
						await Droid.App.ShowMessageAsync("An online connection is required to download photos", "Online connection required");
					}
					else
					{
						//download files from cloud storage into folder
						await SelsatoStorageManager.DownloadFolderFiles(containername, onlineFolderName, testImageFolderPath);
					}
				}
			}
		}

		/// <summary>
		/// Downloads test photos locally, but fails gracefully when no internet connection is available
		/// </summary>
		/// <remarks>
		/// Only download photos on compliance checklist screen under a few conditions:
		///
		/// * Application is online
		/// * Photo options is turned on for the current test object
		/// * Subset of photos are saved locally
		/// </remarks>
		/// <param name="test"></param>
		/// <returns></returns>
		public async static Task CheckDownloadTestPhotosForReportAsync(Test test)
		{
			var userFolderPath = TryGetUserFolderPath();

			if (!string.IsNullOrEmpty(userFolderPath) && test.HasPictures && !string.IsNullOrEmpty(test.Id))
			{
				// search the default user folder for an existing subfolder with the test's id as its name
				string testImageFolderPath = Path.Combine(userFolderPath, test.Id);

				// create the test-specific folder if it doesn't exist
				if (!Directory.Exists(testImageFolderPath))
				{
					Directory.CreateDirectory(testImageFolderPath);
				}

				ICrossFolderInfo testImageFolder = await FileHelpers.TryGetFolderFromPathAsync(testImageFolderPath);

				// the photo container name is based on the technician id, because all data/photos are saved internally by technician id
				string containername = test.TechnicianId.ToLower().Replace("-", "");
				string onlineFolderName = test.Id.ToString();

				int localFileCount = await GetLocalTestPhotoCountAsync(test);
				int onlineFileCount = await GetOnlineTestPhotoCountAsync(test);

				if (onlineFileCount <= 0)
				{
					onlineFileCount = 1; // arbitrary number, but at least forces the check until caching is done
				}

				// compare the counts
				if (localFileCount < onlineFileCount)
				{
					if (!Droid.App.IsOnline)
					{
						// A report opened offline gets an in-app notice rather than a blocking
						// dialog, so report generation continues without photos.
						Messenger.Default.Send(new InAppNotificationMessage(Instance, "FanTestView",
							@"Unable to get test photos. An online connection is required to download photos for this report. You can change the 'Include photos in test reports' setting in rCloud's Settings page, or open the report again when you are online.", TimeSpan.FromSeconds(10)));
					}
					else
					{
						//download files from cloud storage into folder
						await SelsatoStorageManager.DownloadFolderFiles(containername, onlineFolderName, testImageFolder?.Path);
					}
				}
			}
		}

		/// <summary>
		/// Forcibly downloads local photos from the server, but fails gracefully when nos internet connection is available
		/// </summary>
		/// <param name="test"></param>
		/// <returns></returns>
		public async static Task ForceDownloadTestPhotosAsync(Test test)
		{
			var userFolderPath = TryGetUserFolderPath();

			if (!string.IsNullOrEmpty(userFolderPath) && test.HasPictures && !string.IsNullOrEmpty(test.Id))
			{
				// search the default user folder for an existing subfolder with the test's id as its name
				string testImageFolderPath = Path.Combine(userFolderPath, test.Id);

				// create the test-specific folder if it doesn't exist
				if (!Directory.Exists(testImageFolderPath))
				{
					Directory.CreateDirectory(testImageFolderPath);
				}

				    string containername = test.TechnicianId.ToLower().Replace("-", "");
				    string onlineFolderName = test.Id.ToString();

				    await SelsatoStorageManager.DownloadFolderFiles(containername, onlineFolderName, testImageFolderPath);
			}
		}

		public async static Task CheckDownloadTestPictureAsync(Test test)
		{
			// skip downloading and just show icon
			if (!Droid.App.IsOnline)
			{
				return;
			}

			// throw exception / fail silently
			if (test == null || string.IsNullOrEmpty(test.Id) || string.IsNullOrEmpty(test.Picture))
			{
				// Offline returns quietly before validation, so invalid input throws only when
				// online.
				throw new ArgumentException("test cannot be null, and requires valid Id and Picture");
			}

			try
			{
				// get full file path to user folder
				var userFolderPath = TryGetUserFolderPath();

				if (!string.IsNullOrEmpty(userFolderPath))
				{
					// construct the azure storage url for the test picture
					string testPictureFilename = test.Picture;

					// get file extension name
					string fileExt = testPictureFilename.Contains(".") ? testPictureFilename.Substring(testPictureFilename.IndexOf('.')) : string.Empty;

					string containername = test.TechnicianId.ToLower().Replace("-", "");

					await SelsatoStorageManager.CheckDownloadFile(
						Droid.App.GetResourceString("SelsatoStorageHost"),
						containername,
						test.Id,
						userFolderPath,
						test.Picture,
						test.Id + fileExt);
				}
			}
			catch (Exception e)
			{
                    Droid.App.LogDebugMessage("UserDataManager." + nameof(CheckDownloadTestPictureAsync) + " - Couldn't download test picture. EXCEPTION: " + e.Message);
			}
		}

		private async static Task<List<ICrossFileInfo>> GetTestPhotoFilesAsync(Test test)
		{
			List<ICrossFileInfo> imageList = new List<ICrossFileInfo>();

			var userFolderPath = TryGetUserFolderPath();

			if (string.IsNullOrEmpty(userFolderPath))
			{
				return imageList;
			}

			// Explicit image paths, such as pending photos, take priority. Otherwise the photos
			// are taken from the folder named after the test Id.
			if (test.ImagePaths != null && test.ImagePaths.Count > 0)
			{
				imageList = await FileHelpers.GetFilesFromPathsAsync(test.ImagePaths);
			}
			else
			{
				try
				{
					var innerFolderPath = Path.Combine(userFolderPath, test.Id);

					if (Directory.Exists(innerFolderPath))
					{
						var innerFolder = await FileHelpers.TryGetFolderFromPathAsync(innerFolderPath);

						imageList = new List<ICrossFileInfo>(await innerFolder.TryGetFilesAsync());
					}
				}
				catch
				{
					imageList = new List<ICrossFileInfo>();
				}
			}

			return imageList;
		}

		/// <param name="test"></param>
		/// <param name="photos"></param>
		/// <returns></returns>
		private async static Task<int> SaveCloudPhotosAsync(Test test, List<ICrossFileInfo> photos)
		{
			int recordsAffected = 0;

			// No SAS means no upload, and 0 is returned, which the caller compares with the photo
			// count.
			if (test.ImageStoreSas != null && photos.Count > 0)
			{
				recordsAffected = await SelsatoStorageManager.UploadFiles(test.Id, photos, test.ImageStoreUrl, test.ImageStoreSas);
			}

			return recordsAffected;
		}

		private static bool DeleteLocalPhotos(string testId)
		{
			bool deletedPhotos = false;

			var userFolderPath = TryGetUserFolderPath();

			if (!string.IsNullOrEmpty(userFolderPath))
			{
				// delete all the photos in the named test data folder
				string subFolderPath = Path.Combine(userFolderPath, testId);

				if (Directory.Exists(subFolderPath))
				{
					Directory.Delete(subFolderPath, true);
				}

				// photos in the root folder named {testId}*.* are not deleted

				deletedPhotos = true;
			}
			else
			{
				deletedPhotos = true;
			}

			return deletedPhotos;
		}

		private async static Task<bool> SaveLocalTestPhotosAsync(Test test)
		{
			bool savedLocally = false;

			var userFolderPath = TryGetUserFolderPath();

			if (!string.IsNullOrEmpty(userFolderPath))
			{
				// The photos are stored under the test Id. If the Id is empty because the cloud
				// save failed, the folder name is empty.
				string testFolderName = test.Id;

				// save photos in a test-named folder
				ICrossFolderInfo testImagesFolder = null;

				var userFolder = await FileHelpers.TryGetFolderFromPathAsync(userFolderPath);

				// and then making a new subfolder with the test id
				if(!(await userFolder.FolderExistsAsync(testFolderName)))
				{
					testImagesFolder = await userFolder.CreateFolderAsync(testFolderName);
				}
				else
				{
					testImagesFolder = await userFolder.GetFolderAsync(testFolderName);
				}

				// move all the files over
				foreach (string path in test.ImagePaths)
				{
					var photo = await FileHelpers.TryGetFileFromPathAsync(path);

					if (photo != null)
					{
						await photo.CopyAsync(testImagesFolder, null);
					}
				}

				// copy the test picture to the user folder, named by the test id
				if (!string.IsNullOrEmpty(test.Picture) && !string.IsNullOrEmpty(test.Id))
				{
				    ICrossFileInfo originalCameraPicture = null;

				    try
				    {
				        // CreateFileAsync writes nothing; it gives the picture already copied into the
				        // test folder above, or a path that does not exist, whose copy throws below.
				        originalCameraPicture = await testImagesFolder.TryCreateFileAsync(test.Picture);
				    }
				    catch
				    {
				        originalCameraPicture = null;
				    }

				    if (originalCameraPicture != null)
				    {
				        try
				        {
				            // get file extension name
				            string fileExt = originalCameraPicture.FileType;

				            await originalCameraPicture.CopyAsync(userFolder, test.Id + fileExt);
				        }
				        catch (Exception e)
				        {
				            Droid.App.LogDebugMessage("UserDataManager.SaveLocalTestPhotos - Exception: " + e.Message);
				        }
				    }
				}

				// check if copy was successful
				if ((await testImagesFolder.TryGetFilesAsync()).Count() == test.ImagePaths.Count)
				{
					savedLocally = true;
				}
				else
				{
					savedLocally = false;
				}
			}

			return savedLocally;
		}
		#endregion




		private void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					// The singleton's semaphores are disposed, so any later upload or update on
					// the instance throws ObjectDisposedException.
					Instance._updatePendingSemaphore.Dispose();
					Instance._uploadPendingSemaphore.Dispose();
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
			Dispose(true);
		}

		#region Nested Classes
		/// <summary>
		/// Represents the result of trying to save a single test, including test data and photos
		/// </summary>
		internal class CloudSaveResult
		{
			/// <summary>
			/// Gets or sets the success/failue result for saving test data
			/// </summary>
			public bool TestDataSaved { get; set; }

			/// <summary>
			/// Gets or sets the success/failure result for saving test photos
			/// </summary>
			public bool? PhotosSaved { get; set; }

			/// <summary>
			/// A null PhotosSaved means no photo upload was attempted. It differs from false, which
			/// means an attempt failed.
			/// </summary>
			public CloudSaveResult(bool testSaved, bool? photosSaved = null)
			{
				TestDataSaved = testSaved;
                PhotosSaved = photosSaved;
			}

			public override string ToString()
			{
				return string.Format("TestDataSaved:{0}, PhotosSaved: {1}", TestDataSaved, PhotosSaved);
			}
		}
		#endregion
    }
}
