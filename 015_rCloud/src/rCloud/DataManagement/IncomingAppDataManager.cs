/*
 * Receives test requests that another app sends by URI, decides whether to accept them, prepares
 * the test screens from the request data, and builds the reply URI that goes back to the
 * requester. HandleIncomingTestUriRequest parses a request and checks readiness through
 * IsReadyToHandleIncomingTest. An accepted request is stored in the static IncomingTestState and
 * one of two start flags is set; a rejected one gets an immediate Rejected reply.
 * TryStartTestFromIncomingDataAsync then consumes that state: it confirms with the user, makes
 * sure the requested user is signed in, fills the setup view models and navigates to the first
 * screen that still needs input. CreateResponseUri turns the results into a reply URI,
 * SendDataResult launches the stored ResultToReturnUri, and Reset clears the shared state and
 * restores any unit set the request replaced; because all of this state is static, the class holds
 * one request at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CommonCalcApp;
using Newtonsoft.Json;
using rCloud;
using rCloud.TestClasses;
using rCloud.Model;
using rCloud.ViewModel;
using rCloudMobile.Droid;
using RalraRio.DTO;
using RalraRio.Enums;
using PeldaRel;
using rCloud.Common;

namespace rCloud.DataManagement
{
	public class IncomingAppDataManager
	{
		#region Constants
		private const string CLASSNAME = "IncomingAppDataManager";
		
		/// <summary>
		/// Written as the schema_version query value in every reply URI built by CreateResponseUri
		/// and CreateCustomResultResponse.
		/// </summary>
		private const string _currentSchemaVersion = "1";
		#endregion

		#region Privates
		/// <summary>
		/// Holds the user's unit set while a request forces the other unit system. It is null when
		/// nothing was swapped. Reset reapplies it and clears it, so the user's own units come back
		/// once the request ends.
		/// </summary>
		private static UnitSet _rCloudUnitSet = null;
		#endregion

		#region Singleton Instance
		/// <summary>
		/// The static methods reach the private instance helpers (CreateCustomResultResponse,
		/// CreateResultDTO, SendCustomResultResponse) through this single instance.
		/// </summary>
		private static readonly IncomingAppDataManager instance = new IncomingAppDataManager();
		#endregion

		#region Properties
		/// <summary>
		/// Only one of these two start flags is set at a time. OnLogin is chosen when no technician
		/// is signed in or the wrong one must sign out first; OnPageLoad is chosen when a user is
		/// already signed in.
		/// </summary>
		internal static bool StartIncomingAutoTestOnLogin {get; set;}
		internal static bool StartIncomingAutoTestOnPageLoad {get; set;}
		/// <summary>
		/// The parsed request accepted by HandleIncomingTestUriRequest.
		/// TryStartTestFromIncomingDataAsync and CreateResultDTO read it without a null check, so
		/// it must be set before either runs.
		/// </summary>
		internal static IncomingTestState IncomingTestState {get; set;}
		internal static string PreIncomingDataPageKey { get; set; }
		/// <summary>
		/// The next four values are copied from IncomingTestState when a test actually starts, so
		/// the reply details are still available after the request state is replaced.
		/// </summary>
		internal static bool ReturnTestResultToRequester { get; set; }
		internal static string RequestSource { get; set; }
		internal static string ReturnUri { get; set; }
		internal static string RequestId { get; set; }
		/// <summary>
		/// Not assigned in this class. Reset empties it, and SendDataResult launches it when it is
		/// non-empty.
		/// </summary>
		internal static string ResultToReturnUri { get; set; }
		internal static bool ReadyToReturnResult
		{
			get
			{
				return !String.IsNullOrEmpty(ResultToReturnUri);
			}
		}
		#endregion

		#region Private Properties
		/// <summary>
		/// Resolves the navigation service from the MVVM Light SimpleIoc container on every access,
		/// with no catch here, unlike the guarded lookup in IsReadyToHandleIncomingTest.
		/// </summary>
		private static rCloud.Services.IRcloudNavigationService NavService
		{
			get
			{
				return GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetService(typeof(rCloud.Services.IRcloudNavigationService)) as rCloud.Services.IRcloudNavigationService;
			}
		}
		#endregion

		#region Constructors
		private IncomingAppDataManager()
		{
		}
		#endregion

		#region Public Properties
		public static IncomingAppDataManager Instance
		{
			get { return instance; }
		}
		#endregion

		#region Static Methods
		/// <summary>
		/// Decides whether a new request can be accepted. It returns IsReadyToTest and the
		/// user-facing reason. Each check that fails overwrites responseMessage, so the last
		/// failing check supplies the text. For example, a running test plus a busy Main screen
		/// reports A2ACurrentlyBusy rather than A2ACurrentlyRunningATest.
		/// </summary>
		internal static IncomingTestRequestResponse IsReadyToHandleIncomingTest()
		{
			App.LogDebugMessage("IncomingAppDataManager.IsReadyToHandleIncomingTest - Starting");

			bool isReady = true;
			string responseMessage = "";
			IncomingTestRequestResponse requestResponse = new IncomingTestRequestResponse();

			string currentPageKey = "";
			rCloud.Services.IRcloudNavigationService navigationService = null;
			// If the service cannot be activated, the exception is only logged. currentPageKey
			// then stays empty, so no test page counts as open.
			try
			{
				navigationService = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetService(typeof(rCloud.Services.IRcloudNavigationService)) as rCloud.Services.IRcloudNavigationService;
			}
			catch(CommonServiceLocator.ActivationException ex)
			{
				App.LogDebugMessage("IncomingAppDataManager.IsReadyToHandleIncomingTest - EXCEPTION GETTING NAVIGATION SERVICE: " + ex.Message);
			}
			if (navigationService != null)
			{
				currentPageKey = navigationService.CurrentPageKey;
			}

			// Being on any of these test pages alone makes the app not ready, even when no test is
			// running.
			bool isTestPageOpen = currentPageKey == "SinglePointAutoTest" || currentPageKey == "MultiPointAutoTest"
									|| currentPageKey == "RepeatedSinglePointAutoTest" || currentPageKey == "ExhaustFanTest"
									|| currentPageKey == "AutoTestResults";

			//Check Auto Tests
			bool isTestInProgress = false;
			// ContainsCreated limits the check to view models that already exist. An AutoTest
			// counts as in progress while running, or when it is complete but its result has not
			// been saved.
			if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.ContainsCreated<AutoTestViewModel>() && App.Locator.AutoTest != null)
			{
				isTestInProgress = App.Locator.AutoTest.IsAutoTestInProgress() || (App.Locator.AutoTest.AutoTestComplete && !App.Locator.AutoTest.TestSaved);
			}
			else
			{
				App.LogDebugMessage("IncomingAppDataManager.IsReadyToHandleIncomingTest - No AutoTest in progress");
			}

			//Check passive envelope tests
			if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.ContainsCreated<ExhaustFanTestViewModel>() && App.Locator.ExhaustFanTest.PassiveAutoTest != null)
			{
				isTestInProgress = App.Locator.ExhaustFanTest.PassiveAutoTest != null && !App.Locator.ExhaustFanTest.TestSaved;
			}
			else
			{
				App.LogDebugMessage("IncomingAppDataManager.IsReadyToHandleIncomingTest - No PassiveTest in progress");
			}

			if (isTestInProgress || isTestPageOpen)
			{
				isReady = false;
				responseMessage = App.AppStrings.Main.A2ACurrentlyRunningATest;
			}

			//Check EquipmentSetup
			if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.ContainsCreated<EquipmentSetupViewModel>() && App.Locator.EquipmentSetup.IsBusy)
			{
				App.LogDebugMessage("IncomingAppDataManager.IsReadyToHandleIncomingTest - EquipmentSetup is busy.");
				isReady = false;
				responseMessage = App.AppStrings.Main.A2ACurrentlyBusy;
			}

			//Check Main Screen
			if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.ContainsCreated<MainViewModel>() && App.Locator.Main.IsBusy)
			{
				App.LogDebugMessage("IncomingAppDataManager.IsReadyToHandleIncomingTest - Main is busy.");
				isReady = false;
				responseMessage = App.AppStrings.Main.A2ACurrentlyBusy;
			}

			requestResponse.IsReadyToTest = isReady;
			requestResponse.ResponseMessage = responseMessage;

			App.LogDebugMessage("IncomingAppDataManager.IsReadyToHandleIncomingTest - Finished");
			return requestResponse;
		}

		/// <summary>
		/// Handles the incoming URI request to run a test. Checks to see if the application
		/// is ready to perform the test, and validates the data in the request.
		/// </summary> 
		/// <param name="rCloudUriRequest">URI string of the data being used to request the test</param>
		internal static bool HandleIncomingTestUriRequest(string rCloudUriRequest)
		{
			App.LogDebugMessage("IncomingAppDataManager.HandleIncomingTestUriRequest() - Starting");
			bool updatedTestState = false;

			//Do checks for current busy states etc...
			IncomingTestRequestResponse response = IsReadyToHandleIncomingTest();
			IncomingTestState incomingTestState = IncomingTestState.GetIncomingTestStateFromUriString(rCloudUriRequest);

			if (response.IsReadyToTest)
			{
				App.LogDebugMessage("IncomingAppDataManager.HandleIncomingTestUriRequest - Ready to start a new test.");
				updatedTestState = true;

				if (incomingTestState.IsTestTypeSupported)
				{
					if (incomingTestState.HasValidData)
					{
						App.LogDebugMessage("IncomingAppDataManager.HandleIncomingTestUriRequest - Incoming test request VALID.");

						// Only a valid, supported request replaces the shared IncomingTestState;
						// every other path leaves it for Reset or keeps the running one.
						IncomingTestState = incomingTestState;

						if (App.Locator.Main?.CurrentTechnician != null)
						{
							App.LogDebugMessage("IncomingAppDataManager.HandleIncomingTestUriRequest - User logged in, setting StartIncomingAutoTestOnPageLoad to true.");

							// With a signed-in technician the test starts on the next page load.
							// Otherwise it waits for login, and the login email is prefilled in
							// lower case from the request's UserName.
							StartIncomingAutoTestOnPageLoad = true;
							StartIncomingAutoTestOnLogin = false;
						}
						else
						{
							App.LogDebugMessage("IncomingAppDataManager.HandleIncomingTestUriRequest - Couldn't get logged in user, setting StartIncomingAutoTestOnLogin to true.");

							StartIncomingAutoTestOnPageLoad = false;
							StartIncomingAutoTestOnLogin = true;
							App.Locator.Login.LoginEmail = IncomingTestState.AppToAppData.UserName.ToLower();
						}

					}
					else
					{
						updatedTestState = false;
						App.LogDebugMessage("IncomingAppDataManager.HandleIncomingTestUriRequest - Incoming test request INVALID.");
						// Reset runs before the reply is built. This is safe because the reply
						// uses the local incomingTestState values, not the static properties Reset
						// clears; SendCustomResultResponse then resets once more.
						Reset();
						string resultToReturn = Instance.CreateCustomResultResponse(incomingTestState.ReturnUri, incomingTestState.RequestId,
																					EnumAppToAppResultCode.Rejected, 
		                                                                            App.AppStrings.Main.A2ACorruptData);
						Instance.SendCustomResultResponse(resultToReturn);
					}
				}
				else
				{
					updatedTestState = false;
					App.LogDebugMessage("IncomingAppDataManager.HandleIncomingTestUriRequest - Incoming test type not supported.");
					Reset();
					string resultToReturn = Instance.CreateCustomResultResponse(incomingTestState.ReturnUri, incomingTestState.RequestId,
																				EnumAppToAppResultCode.Rejected, 
																				App.AppStrings.Main.A2ANotSupported);
					Instance.SendCustomResultResponse(resultToReturn);
				}

			}
			else //Not ready to perform the test; discard the IncomingTestState
			{
				App.LogDebugMessage("IncomingAppDataManager.HandleIncomingTestUriRequest - Not ready to start a new test.");
				// When the request has no ReturnUri, CreateCustomResultResponse returns an empty
				// string and no reply is launched.
				string resultToReturn = Instance.CreateCustomResultResponse(incomingTestState.ReturnUri, incomingTestState.RequestId,
																			EnumAppToAppResultCode.Rejected, response.ResponseMessage);
				// The running request's state is kept, so only the reply is launched here.
				if (!String.IsNullOrEmpty(resultToReturn))
				{
					ExternalLauncherService.Droid.ExternalLauncher.Current.LaunchUri(resultToReturn);
				}
			}

			return updatedTestState;
		}

		/// <summary>
		/// Starts the test held in IncomingTestState. The steps are: abort on invalid data, ask
		/// permission when the user is mid-task, offer to cancel a running test, ensure the right
		/// user is signed in, then rebuild every setup view model and navigate. Each refusal clears
		/// or keeps the state and returns to PreIncomingDataPageKey when one is recorded and
		/// differs from the current page.
		/// </summary>
		internal static async Task TryStartTestFromIncomingDataAsync()
		{
			App.LogDebugMessage("IncomingAppDataManager.TryStartTestFromIncomingDataAsync - Starting");

			if (!IncomingTestState.HasValidData)
			{
				App.LogDebugMessage("IncomingAppDataManager.TryStartTestFromIncomingDataAsync - IncomingTestState has invalid data. Aborting.");

				IncomingTestState = null;
				if (!String.IsNullOrEmpty(PreIncomingDataPageKey) && NavService.CurrentPageKey != PreIncomingDataPageKey)
				{
					NavService.NavigateTo(PreIncomingDataPageKey);
				}
				return;
			}

			// Both start flags are cleared before the first await, so the pending request is
			// consumed once this point is passed.
			StartIncomingAutoTestOnPageLoad = false;
			StartIncomingAutoTestOnLogin = false;

			bool readyToTest = true;
			bool startRequestedTest = false;
			string requester = IncomingTestState.SourceApplication;

			string currentPageKey = NavService.CurrentPageKey;
			// On start, login or root pages the request proceeds without asking. On Main, the
			// screen also shows a busy message naming the requester, posted to the UI thread
			// because this method may resume off it.
			if (String.IsNullOrEmpty(currentPageKey) || currentPageKey == "Main" || currentPageKey == "SplashPage"
				|| currentPageKey == "Login" || currentPageKey == NavService.RootPageKey)
			{
				if (currentPageKey == "Main")
				{
					MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
					{
						App.Locator.Main.IsStartingTestFromIncomingData = true;
						App.Locator.Main.BusyMessage = App.AppStrings.Main.OneParameter.A2APreparingToStartTest(requester);
					});
				}
			}
			else
			{
				// On any other page the user must agree. Answering No drops IncomingTestState and
				// returns to the page recorded before the request arrived.
				if((await App.ShowMessageAsync(App.AppStrings.Main.OneParameter.A2AAllowTest(requester), App.AppStrings.Main.A2ATestRequestReceived,
											   new DialogService.DialogCommand(App.AppStrings.ButtonsAndDialogs.Yes),
											   new DialogService.DialogCommand(App.AppStrings.ButtonsAndDialogs.No), null)) == App.AppStrings.ButtonsAndDialogs.No)
				{
					IncomingTestState = null;
					if (!String.IsNullOrEmpty(PreIncomingDataPageKey) && NavService.CurrentPageKey != PreIncomingDataPageKey)
					{
						NavService.NavigateTo(PreIncomingDataPageKey);
					}
					return;
				}
			}

			// This repeats the readiness checks from IsReadyToHandleIncomingTest, because a test
			// may have started between receiving the request and reaching this point.
			if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.ContainsCreated<AutoTestViewModel>())
			{
				if (App.Locator.AutoTest.IsAutoTestInProgress() || (App.Locator.AutoTest.AutoTestComplete && !App.Locator.AutoTest.TestSaved))
				{
					App.LogDebugMessage("IncomingAppDataManager.TryStartTestFromIncomingDataAsync - AutoTest in progress.");
					readyToTest = false;
				}
				else
				{
					App.LogDebugMessage("IncomingAppDataManager.TryStartTestFromIncomingDataAsync - No AutoTest in progress");
				}
			}
			else
			{
				App.LogDebugMessage("IncomingAppDataManager.TryStartTestFromIncomingDataAsync - No AutoTest in progress");
			}

			//Check pasive envelope tests
			if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.ContainsCreated<ExhaustFanTestViewModel>())
			{
				if (App.Locator.ExhaustFanTest.PassiveAutoTest != null && !App.Locator.ExhaustFanTest.TestSaved)
				{
					App.LogDebugMessage("IncomingAppDataManager.TryStartTestFromIncomingDataAsync - PassiveTest in progress.");
					readyToTest = false;
				}
				else
				{
					App.LogDebugMessage("IncomingAppDataManager.TryStartTestFromIncomingDataAsync - No PassiveTest in progress");
				}
			}
			else
			{
				App.LogDebugMessage("IncomingAppDataManager.TryStartTestFromIncomingDataAsync - No PassiveTest in progress");
			}


			// A running or unsaved test does not block the request outright. Answering Yes to
			// A2ACancelTest starts the requested test and the running one is reset below; No
			// leaves it alone.
			if (!readyToTest)
			{
				string msg = App.AppStrings.Main.A2ACancelTest;
				if ((await App.ShowMessageAsync(msg, App.AppStrings.Main.A2ATestRequestReceived,
											   new DialogService.DialogCommand(App.AppStrings.ButtonsAndDialogs.Yes),
											   new DialogService.DialogCommand(App.AppStrings.ButtonsAndDialogs.No), null)) == App.AppStrings.ButtonsAndDialogs.Yes)
				{
					startRequestedTest = true;
				}
				else
				{
					startRequestedTest = false;
				}
			}
			else
			{
				startRequestedTest = true;
			}

			bool loginAsRequester;
			if (startRequestedTest)
			{
				loginAsRequester = false;
				if (UserDataManager.Instance.CurrentUserTechnician == null) //No user logged in
				{
					App.LogDebugMessage("IncomingAppDataManager.TryStartTestFromIncomingDataAsync - No user logged in.");
					loginAsRequester = true;
					startRequestedTest = false;
				}
				else if (!string.IsNullOrWhiteSpace(IncomingTestState.AppToAppData.UserName) && 
					UserDataManager.Instance.CurrentUserTechnician.EmailAddress.ToLower() != IncomingTestState.AppToAppData.UserName.ToLower())
				{
					App.LogDebugMessage("IncomingAppDataManager.TryStartTestFromIncomingDataAsync - Wrong user logged in.");
					//Ask if OK to proceed if wrong user logged in.
					startRequestedTest = false;
					string message = App.AppStrings.Main.OneParameter.A2ADifferentUser(IncomingTestState.AppToAppData.UserName);
					string title = App.AppStrings.Main.A2AWrongUser;
					if ((await App.ShowMessageAsync(message, title,
												   new DialogService.DialogCommand(App.AppStrings.ButtonsAndDialogs.Yes),
												   new DialogService.DialogCommand(App.AppStrings.ButtonsAndDialogs.No), null)) == App.AppStrings.ButtonsAndDialogs.Yes)
					{
						loginAsRequester = true;
					}
				}

				if (loginAsRequester)
				{
					App.LogDebugMessage("IncomingAppDataManager.TryStartTestFromIncomingDataAsync - Logging out current user.");
					// After sign-out the login email is prefilled and StartIncomingAutoTestOnLogin
					// is set. The method returns here, so the test is started again from the top
					// once the right user has signed in.
					await App.Locator.Main.SignOutAsync(true);
					App.Locator.Login.LoginEmail = IncomingTestState.AppToAppData.UserName.ToLower();
					StartIncomingAutoTestOnLogin = true;
					StartIncomingAutoTestOnPageLoad = false;//Set to false because we have to log in the right user first.
					return;
				}
			}


			if (startRequestedTest) //Load data and start the test. Otherwise do nothing.
			{
				string landingPageKey = "Main";
				//Check test location data; if once of the location vars isn't set, then have the user choose or create a new location.
				//We don't allow the incoming request to create a new location because we need the data correct for the database.
				bool locationDataProvided = (!String.IsNullOrWhiteSpace(IncomingTestState.AppToAppData.Address1) &&
											!String.IsNullOrWhiteSpace(IncomingTestState.AppToAppData.City) &&
											!String.IsNullOrWhiteSpace(IncomingTestState.AppToAppData.State) &&
											!String.IsNullOrWhiteSpace(IncomingTestState.AppToAppData.Country) &&
											 !String.IsNullOrWhiteSpace(IncomingTestState.AppToAppData.Zip) &&
											 IncomingTestState.AppToAppData.IndoorTemp != null &&
											 IncomingTestState.AppToAppData.OutdoorTemp != null);
				// isCompliance starts from the request. Some templates below force it to true, and
				// each case records whether the parameter block that template needs is present.
				// Templates with no parameters, and unknown template ids through the default case,
				// count as supplied.
				bool isCompliance = IncomingTestState.AppToAppData.IsComplianceRequired;
				bool requiredTestParamsSupplied = false;
				switch (IncomingTestState.AppToAppData.TestTypeId)
				{
					case (int)TestTemplateIDs.CommLTRBD: //Commercial LT Rough Blower Door
						isCompliance = true;
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.ATTMABlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.CommRBD: //Commercial Rough Blower Door
						isCompliance = true;
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.ATTMABlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.Custom: //Custom
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.CustomBlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.DecemberRBD: //December Rough Blower Door
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.ResnetBlowerDoorTestParameters != null);
						break;
		            case (int)TestTemplateIDs.IECC2015ERVLeakAndWind: //2015 IECC Blower Door
						isCompliance = true;
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.IECC2015BlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.IECC2015HRVLeakAndWind: //2015 IECC Blower Door
						isCompliance = true;
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.IECC2015BlowerDoorTestParameters != null);
						break;
		            case (int)TestTemplateIDs.OneStepRouDuctLeak: //December Rough Duct Leakage
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.ResnetDuctTestParameters != null);
						break;
					case (int)TestTemplateIDs.ISO9972Custom: //ISO 9972 2015 Custom
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.ISO9972BlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.ISO9972CustomLTRBD: //ISO 9972 2015 Custom LTRBD
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.ISO9972BlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.ISO9972Custom2008: //ISO 9972 2008 Custom
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.ISO9972BlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.ISO9972Custom2008LTRBD: //ISO 9972 2008 Custom LTRBD
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.ISO9972BlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.PassiveMultipoint: //Passive MultiPoint test - no parameters
						requiredTestParamsSupplied = true;
						break;
					case (int)TestTemplateIDs.Resnet380RBD:
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.Resnet380BlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.Resnet380LTRBD:
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.Resnet380BlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.Resnet380_2019RBD:
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.Resnet380_2019BlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.Resnet380_2019LTRBD:
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.Resnet380_2019BlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.Resnet380Duct:
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.Resnet380DuctTestParameters != null);
						break;
					case (int)TestTemplateIDs.RNCRBD:
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.ResnetBlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.RouDuctLeak:
						requiredTestParamsSupplied = true;
						break;
					case (int)TestTemplateIDs.RouSlabDuctLeak:
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.ResnetDuctTestParameters != null);
						break;
					case (int)TestTemplateIDs.RouSlabRBD:
						requiredTestParamsSupplied = true;
						break;
					case (int)TestTemplateIDs.SitioCLTRBD:
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.CustomBlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.SitioCRBD:
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.CustomBlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.TwoStepRouDuctLeak:
						requiredTestParamsSupplied = true;
						break;
					case (int)TestTemplateIDs.Title24RBD:
						isCompliance = true;
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.Title24BlowerDoorTestParameters != null);
						break;
					case (int)TestTemplateIDs.Title24Duct:
						isCompliance = true;
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.Title24DuctTestParameters != null);
						break;
					case (int)TestTemplateIDs.RouRBD:
						requiredTestParamsSupplied = (IncomingTestState.AppToAppData.ResnetBlowerDoorTestParameters != null);
						break;
					default:
						requiredTestParamsSupplied = true;
						break;
				}
				// This picks a first guess at the landing page. For example, a Title24RBD request
				// with a full address and null Title24BlowerDoorTestParameters is forced to
				// compliance with parameters missing, so it lands on NewTestTemplateParameters.
				// The checks after the view models are built may still override it.
				if (IncomingTestState.AppToAppData.IsComplianceRequired && !locationDataProvided)
				{
					landingPageKey = "AutoTestNewLocation";
				}
				else if (isCompliance && !requiredTestParamsSupplied)
				{
					landingPageKey = "NewTestTemplateParameters";
				}
				else
				{
					landingPageKey = "AutoTestEquipmentSetup";
				}

				// These values are copied to the static properties so CreateResponseUri can build
				// the reply later from ReturnUri and RequestId.
				ReturnTestResultToRequester = IncomingTestState.ReturnResultToSource;
				RequestSource = IncomingTestState.SourceApplication;
				ReturnUri = IncomingTestState.ReturnUri;
				RequestId = IncomingTestState.RequestId;

				TestSetupViewModel testSetupVM = App.Locator.TestSetup;
				TestLocationViewModel testLocationVM = App.Locator.TestLocation;
				ComplianceChecklistViewModel complianceChecklistVM = App.Locator.ComplianceChecklist;
				EquipmentSetupViewModel equipmentSetupVM = App.Locator.EquipmentSetup;

				// Every setup view model is reset before it is filled, so nothing from an earlier
				// test leaks into the requested one. The location is always treated as a new
				// location.
				testSetupVM.Reset();
				testLocationVM.Reset();
				testLocationVM.TestLocationType = TestLocationViewModel.AutoTestLocationType.NewLocation;
				complianceChecklistVM.Reset();
				equipmentSetupVM.Reset();

				// TestDataType is nullable. A null value fails this comparison, so it takes the
				// exhaust fan branch here.
				if (IncomingTestState.TestDataType == TestDataType.AutoTest)
				{
					App.Locator.AutoTest.Reset();
					App.Locator.AutoTest.AutoTestNotes = IncomingTestState.AppToAppData.Notes;
				}
				else
				{
					App.Locator.ExhaustFanTest.Reset();
					App.Locator.ExhaustFanTest.AutoTestNotes = IncomingTestState.AppToAppData.Notes;
				}

				//Create a test manager. Get the correct test type plan as well.
				TestDataManager.CreateNewTest(App.TemplateData.PresetTemplates.AllTemplates.FirstOrDefault(t => t.ID == IncomingTestState.AppToAppData.TestTypeId));

				// The unit system the request asks for is applied. The user's current set is saved
				// only when it differs, so Reset can restore it. For example, a user on English
				// units with UseMetricUnits true gets Metric now and English back after Reset; a
				// null UseMetricUnits means English.
				_rCloudUnitSet = null;
				if (IncomingTestState.AppToAppData.UseMetricUnits.GetValueOrDefault())
				{
					if (UnitsManager.CurrentUnitSet.UnitsType != UnitType.Metric)
					{
						_rCloudUnitSet = UnitsManager.CurrentUnitSet;

						UnitsManager.ApplyUnitSet(new UnitSet(UnitType.Metric));
					}
				}
				else
				{
					if (UnitsManager.CurrentUnitSet.UnitsType != UnitType.English)
					{
						_rCloudUnitSet = UnitsManager.CurrentUnitSet;

						UnitsManager.ApplyUnitSet(new UnitSet(UnitType.English));
					}
				}

				//Set up the Test Template View Model
				loginAsRequester = testSetupVM.CreateFromIncomingTestData(IncomingTestState.AppToAppData, isCompliance);

				//Set up location viewModel
				bool locationDataValidated = await testLocationVM.CreateFromIncomingTestDataAsync(IncomingTestState.AppToAppData);

				//Set up ComplianceChecklist
				bool checklistInCompliance = complianceChecklistVM.CreateFromIncomingTestData(IncomingTestState.AppToAppData);

				// These three calls run after CreateFromIncomingTestData because they push the
				// just-filled template settings into the test manager.
				testSetupVM.TestManagerSetFanLocation();
				testSetupVM.TestManagerSetTestPressurizationType();
				testSetupVM.SetDimensionData();

				// Passive tests also create their exhaust fan test and measurement locations from
				// the request before navigation.
				if (IncomingTestState.TestDataType.GetValueOrDefault() == TestDataType.PassiveTest)
				{
					await App.Locator.ExhaustFanTest.CreateTestAndLocationsFromIncomingStateAsync(IncomingTestState.AppToAppData.Resnet380ExhaustFanTestLocations);
				}

				//Navigate to the correct next screen
				if (!checklistInCompliance && testSetupVM.AutoTestTemplate.DoComplianceRequirementsPreTest)
				{
					landingPageKey = "ComplianceChecklist";
				}
				if (!locationDataValidated)
				{
					landingPageKey = "AutoTestNewLocation";
				}
				if (!loginAsRequester)
				{
					landingPageKey = "NewTestTemplateParameters";
				}

				if (currentPageKey != landingPageKey) //Currently on landingPage; don't navigate there again (might be on a Dialog, which will cause a memory leak)
				{
					NavService.NavigateTo(landingPageKey);
				}

			}
			else if(!String.IsNullOrEmpty(PreIncomingDataPageKey))
			{
				if(NavService.CurrentPageKey != PreIncomingDataPageKey)
				    NavService.NavigateTo(PreIncomingDataPageKey);
			}

			// Clears the busy state that was set on Main at the start. The early returns above
			// skip this step.
			if (currentPageKey == "Main")
			{
				MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
				{
					App.Locator.Main.IsStartingTestFromIncomingData = false;
				});
			}
		}

		/// <summary>
		/// Ends the current request. It clears the request state and start flags, empties the reply
		/// values and reapplies the unit set saved when the request changed units. RequestId and
		/// PreIncomingDataPageKey are left as they are.
		/// </summary>
		internal static void Reset()
		{
			IncomingTestState = null;
			StartIncomingAutoTestOnPageLoad = false;
			StartIncomingAutoTestOnLogin = false;
			ReturnTestResultToRequester = false;
			RequestSource = "";
			ReturnUri = "";
			ResultToReturnUri = "";

			if (_rCloudUnitSet != null)
			{
				UnitsManager.ApplyUnitSet(_rCloudUnitSet);
				_rCloudUnitSet = null;
			}
		}

		/// <summary>
		/// Launches the stored result URI when there is one. Reset runs in both branches, so the
		/// request ends whether or not a reply was launched.
		/// </summary>
		internal static void SendDataResult()
		{
			if (!String.IsNullOrEmpty(ResultToReturnUri))
			{
				ReturnTestResultToRequester = false;

				// The URI is copied to a local before Reset empties ResultToReturnUri. It is then
				// parsed and re-serialized through Android.Net.Uri before being launched.
				string previousSource = new String(ResultToReturnUri.ToArray());
				Reset();

				Android.Net.Uri uriObject = Android.Net.Uri.Parse(previousSource);
				ExternalLauncherService.Droid.ExternalLauncher.Current.LaunchUri(uriObject.ToString());
			}
			else
			{
				Reset();
			}
		}

		/// <summary>
		/// Returns an empty string when there is no ReturnUri or no test. Otherwise it returns
		/// "{ReturnUri}://rcloudresult?schema_version=1&amp;request_id={RequestId}&amp;data=..."
		/// where data is the JSON result turned into UTF-16 bytes, Base64-encoded, then
		/// URL-encoded. CreateResultDTO reads IncomingTestState.ResultsRequested, so this must run
		/// before Reset clears the state.
		/// </summary>
		internal static string CreateResponseUri(rCloudServiceClient.DataModel.Test test)
		{
			string responseUri = string.Empty;
			if (!string.IsNullOrEmpty(ReturnUri) && test != null)
			{
				string responseFormat = "{0}://rcloudresult?schema_version={1}&request_id={2}&data={3}";

				string dto = JsonConvert.SerializeObject(Instance.CreateResultDTO(test));
				// Encoding.Unicode writes two bytes per character, so a 3-character JSON becomes 6
				// bytes and 8 Base64 characters. UrlEncode then escapes the Base64 characters '+',
				// '/' and '=' so they survive as a query value.
				string encodedData = HttpUtility.UrlEncode(Convert.ToBase64String(Encoding.Unicode.GetBytes(dto)));

				responseUri = string.Format(responseFormat, ReturnUri, _currentSchemaVersion, RequestId, encodedData);
			}
			return responseUri;
		}
		#endregion

		#region  Private Instance Methods
		/// <summary>
		/// Builds a reply carrying only a result code and message, using the same URI layout and
		/// encoding as CreateResponseUri. It takes ReturnUri and RequestId as arguments rather than
		/// from the static properties, so it also works for requests that were never accepted. An
		/// empty returnUri gives an empty string.
		/// </summary>
		private string CreateCustomResultResponse(string returnUri, string requestId, EnumAppToAppResultCode resultCode, string resultMessage)
		{
			string responseUri = string.Empty;
			if (!string.IsNullOrEmpty(returnUri))
			{
				string responseFormat = "{0}://rcloudresult?schema_version={1}&request_id={2}&data={3}";

				AppToAppFanTestResultDTO result = new AppToAppFanTestResultDTO() { AppToAppResultCode = resultCode, ResultMessage = resultMessage };

				string dto = JsonConvert.SerializeObject(result);

				string encodedData = HttpUtility.UrlEncode(Convert.ToBase64String(Encoding.Unicode.GetBytes(dto)));

				responseUri = string.Format(responseFormat, returnUri, _currentSchemaVersion, requestId, encodedData);
			}
			return responseUri;
		}

		/// <summary>
		/// Fills only the result fields the requester listed in ResultsRequested and leaves the
		/// others unset. The per-standard result containers are created the first time any of their
		/// fields is needed.
		/// </summary>
		private AppToAppFanTestResultDTO CreateResultDTO(rCloudServiceClient.DataModel.Test test)
		{
			if (test == null)
				throw new ArgumentNullException("test");

			AppToAppFanTestResultDTO result = new AppToAppFanTestResultDTO();

			if (IncomingTestState.ResultsRequested.Contains("ach"))
			{
				result.ACH = test.AchResult;
			}

			// Filled only for duct tests: the flow is rounded to one decimal and scaled to 100
			// square feet. For example, a flow of 845.37 becomes 845.4, and with SquareFootage
			// 2000 it gives 845.4 × 0.05 = 42.27.
			if (IncomingTestState.ResultsRequested.Contains("cfm100sqft"))
			{
				if (test.IsDuctTest)
				{
					double cfm = Math.Round(test.AdjustedFlowResult, 1);
					double cfm100SqFt = (100.0 / test.SquareFootage);
					double result100SqFt = cfm * cfm100SqFt;
					result.CFM100sqft = Math.Round(result100SqFt, 2);
				}
			}

			if (IncomingTestState.ResultsRequested.Contains("cfm"))
			{
				result.CFM = test.AdjustedFlowResult;
			}

			if (IncomingTestState.ResultsRequested.Contains("cfmsqft"))
			{
				// Skipped unless both the flow and the envelope area are positive. For example,
				// 1200 / 4000 gives 0.3.
				if (test.AdjustedFlowResult > 0d && test.EnvelopeSurfaceArea > 0)
				{
					double cfmsqft = test.AdjustedFlowResult / test.EnvelopeSurfaceArea;
					result.CFMsqft = Math.Round(cfmsqft, 6);
				}
			}

			if (IncomingTestState.ResultsRequested.Contains("cmh"))
			{
				// Flow is converted from Units.CFM to Units.CMH and rounded to six decimals.
				double cmh = Conversion.UnitConvert(test.AdjustedFlowResult, Units.CFM, Units.CMH);
				result.CMH = Math.Round(cmh, 6);
			}

			if (IncomingTestState.ResultsRequested.Contains("elasqcm"))
			{
				// Effective leakage area is reported only for multipoint tests of either standard
				// version that have a result. The same converted value fills whichever containers
				// apply.
				if (test.Resnet380BlowerDoorTest?.IsMultiPointTest ?? false)
				{
					if (test.EffectiveLeakageAreaResult != null)
					{
						double elasqcm = Conversion.UnitConvert(test.EffectiveLeakageAreaResult.Value, Units.ELASQIN, Units.ELASQCM);
						if(result.Resnet380BlowerDoorTestResults == null)
						{
							result.Resnet380BlowerDoorTestResults = new AppToAppResnet380BlowerDoorTestResultDTO();
						}
						result.Resnet380BlowerDoorTestResults.ELAsqcm = Math.Round(elasqcm, 6);
					}
				}

				if (test.Resnet380_2019BlowerDoorTest?.IsMultiPointTest ?? false)
				{
					if (test.EffectiveLeakageAreaResult != null)
					{
						double elasqcm = Conversion.UnitConvert(test.EffectiveLeakageAreaResult.Value, Units.ELASQIN, Units.ELASQCM);
						if (result.Resnet380_2019BlowerDoorTestResults == null)
						{
							result.Resnet380_2019BlowerDoorTestResults = new AppToAppResnet380_2019BlowerDoorTestResultDTO();
						}
						result.Resnet380_2019BlowerDoorTestResults.ELAsqcm = Math.Round(elasqcm, 6);
					}
				}
			}

			if (IncomingTestState.ResultsRequested.Contains("elasqin"))
			{
				if (test.Resnet380BlowerDoorTest?.IsMultiPointTest ?? false)
				{
					if (test.EffectiveLeakageAreaResult != null)
					{
						if (result.Resnet380BlowerDoorTestResults == null)
						{
							result.Resnet380BlowerDoorTestResults = new AppToAppResnet380BlowerDoorTestResultDTO();
						}
						result.Resnet380BlowerDoorTestResults.ELAsqin = test.EffectiveLeakageAreaResult;
					}
				}

				if (test.Resnet380_2019BlowerDoorTest?.IsMultiPointTest ?? false)
				{
					if (test.EffectiveLeakageAreaResult != null)
					{
						if (result.Resnet380_2019BlowerDoorTestResults == null)
						{
							result.Resnet380_2019BlowerDoorTestResults = new AppToAppResnet380_2019BlowerDoorTestResultDTO();
						}
						result.Resnet380_2019BlowerDoorTestResults.ELAsqin = test.EffectiveLeakageAreaResult;
					}
				}
			}

			if (IncomingTestState.ResultsRequested.Contains("nla"))
			{
				if (test.Resnet380BlowerDoorTest?.IsMultiPointTest ?? false)
				{
					if (result.Resnet380BlowerDoorTestResults == null)
					{
						result.Resnet380BlowerDoorTestResults = new AppToAppResnet380BlowerDoorTestResultDTO();
					}
					// NLA is taken from the first test data set and is given only for multipoint
					// tests.
					result.Resnet380BlowerDoorTestResults.NLA = test.TestDataSets[0].NormalizedLeakageArea;
				}

				if (test.Resnet380_2019BlowerDoorTest?.IsMultiPointTest ?? false)
				{
					if (result.Resnet380_2019BlowerDoorTestResults == null)
					{
						result.Resnet380_2019BlowerDoorTestResults = new AppToAppResnet380_2019BlowerDoorTestResultDTO();
					}
					result.Resnet380_2019BlowerDoorTestResults.NLA = test.TestDataSets[0].NormalizedLeakageArea;
				}
			}

			if (IncomingTestState.ResultsRequested.Contains("slasqcm"))
			{
				if (test.Resnet380BlowerDoorTest != null)
				{
					if (result.Resnet380BlowerDoorTestResults == null)
					{
						result.Resnet380BlowerDoorTestResults = new AppToAppResnet380BlowerDoorTestResultDTO();
					}

					//Need to convert from x/sqft => y/sqcm
					double slasqcm = Conversion.UnitConvertPer(test.TestDataSets[0].SpecificLeakageAreaFloor, Units.ELASQIN,
					Units.ELASQCM, Units.SQFT, Units.SQCM);
					result.Resnet380BlowerDoorTestResults.SLAsqcm = Math.Round(slasqcm, 6);
				}

				if (test.Resnet380_2019BlowerDoorTest != null)
				{
					if (result.Resnet380_2019BlowerDoorTestResults == null)
					{
						result.Resnet380_2019BlowerDoorTestResults = new AppToAppResnet380_2019BlowerDoorTestResultDTO();
					}

					//Need to convert from x/sqft => y/sqcm
					double slasqcm = Conversion.UnitConvertPer(test.TestDataSets[0].SpecificLeakageAreaFloor, Units.ELASQIN,
					Units.ELASQCM, Units.SQFT, Units.SQCM);
					result.Resnet380_2019BlowerDoorTestResults.SLAsqcm = Math.Round(slasqcm, 6);
				}
			}


			if (IncomingTestState.ResultsRequested.Contains("slasqft"))
			{
				if(test.Resnet380BlowerDoorTest != null || test.Resnet380_2019BlowerDoorTest != null)
				{
					if (result.Resnet380BlowerDoorTestResults == null)
					{
						result.Resnet380BlowerDoorTestResults = new AppToAppResnet380BlowerDoorTestResultDTO();
					}
					result.Resnet380BlowerDoorTestResults.SLAsqft = test.TestDataSets[0].SpecificLeakageAreaFloor;
				}
				if (test.Resnet380_2019BlowerDoorTest != null || test.Resnet380_2019BlowerDoorTest != null)
				{
					if (result.Resnet380_2019BlowerDoorTestResults == null)
					{
						result.Resnet380_2019BlowerDoorTestResults = new AppToAppResnet380_2019BlowerDoorTestResultDTO();
					}
					result.Resnet380_2019BlowerDoorTestResults.SLAsqft = test.TestDataSets[0].SpecificLeakageAreaFloor;
				}
			}

			// TestTypeId is compared as text against the PassiveMultipoint enum value, so exhaust
			// fan results are sent only for passive multipoint tests.
			if (IncomingTestState.ResultsRequested.Contains("eftr")
				&& test.TestTypeId == ((int)TestTemplateIDs.PassiveMultipoint).ToString()
			   )
			{
				if (test.ExhaustFanTestDataSets != null && test.ExhaustFanTestDataSets.Length > 0)
				{
					// One result entry is added per exhaust fan data set, in the same order, with
					// its location name and measured flow.
					List < AppToAppResnet380ExhaustFanTestResultDTO > sl = new List<AppToAppResnet380ExhaustFanTestResultDTO>();

					for (int i=0; i < test.ExhaustFanTestDataSets.Length; i++)
					{
						AppToAppResnet380ExhaustFanTestResultDTO eftrResult = new AppToAppResnet380ExhaustFanTestResultDTO()
						{
							Location = test.ExhaustFanTestDataSets[i].LocationName,
							MeasuredFlowCFM = test.ExhaustFanTestDataSets[i].FlowResult
						};

						sl.Add(eftrResult);
					}

					result.Resnet380ExhaustFanTestResults = sl.ToArray();
				}
			}

			return result;
		}

		/// <summary>
		/// Launches a non-empty reply and then always calls Reset, so the request ends whether or
		/// not the requester supplied a return URI.
		/// </summary>
		private void SendCustomResultResponse(string resultToReturn)
		{
			if (!String.IsNullOrEmpty(resultToReturn))
			{
				ExternalLauncherService.Droid.ExternalLauncher.Current.LaunchUri(resultToReturn);
			}

			Reset();
		}
		#endregion
	}
}
