using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Model;
using ExternalLauncherService.Droid;
using MimeKit;
using MvvmLightAppCompat.Threading;
using rCloudServiceClient.DataModel;
using LocalStorageAccess;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using rCloud.Services;
using rCloudMobile.Droid;
using Newtonsoft.Json;
using System.Xml.Serialization;
using RalraRio.DTO;
using rCloud.StringClasses;

namespace rCloud.ViewModel
{
	/// <summary>
	/// View model for one saved fan test: exposes its photos, map launch, certificate downloads and
	/// PDF report, and keeps IsOnline in step with OnlineStatusMessage broadcasts.
	/// </summary>
	public class FanTestViewModel : ViewModelBase
	{
		const string CLASSNAME = "FanTestViewModel";

		readonly IRcloudNavigationService _navService;



		// the message shown in the dialog when user is asked to set the location image
		private string _setLocationImageTextMessage = "";

		public event EventHandler PdfReportStreamLoaded;

		public event EventHandler<ImagesLoadedEventArgs> ImagesLoaded;

		///<summary>
		/// The <see cref="CurrentFanTest" /> property's name.
		///</summary>
		public const string CurrentFanTestPropertyName = "CurrentFanTest";

		FanTest _currentFanTest;
		public FanTest CurrentFanTest
		{
			get
			{
				return _currentFanTest;
			}
		}

		///<summary>
		/// The pdfStream property's name.
		///</summary>
		public const string PdfReportStreamPropertyName = "PdfReportStream";

		MemoryStream _pdfReportStream = null;
		[JsonIgnore()]
		[XmlIgnore()]
		public MemoryStream PdfReportStream
		{
			get { return _pdfReportStream; }
			set
			{
				if (_pdfReportStream == value)
				{
					return;
				}

				_pdfReportStream = value;
				// Bindings may be on the UI thread, and this setter can be reached from a
				// background continuation, so the change is raised on the UI thread.
				DispatcherHelper.CheckBeginInvokeOnUI(
					() =>
						{
							RaisePropertyChanged(PdfReportStreamPropertyName);
						});
			}
		}

		///<summary>
		/// The TestPhotoUris property's name.
		///</summary>
		public const string TestPhotoUrisPropertyName = "TestPhotoUris";

		List<string> _testPhotoUris = new List<string>();


		public List<string> TestPhotoUris
		{
			get { return _testPhotoUris; }
			set
			{
				if (_testPhotoUris == value)
				{
					return;
				}

				_testPhotoUris = value;
				// Clear and Add in CreateImageUrisAsync change the list in place and do not pass
				// through this setter, so no change event is raised for them; the ImagesLoaded
				// event carries those updates instead.
				RaisePropertyChanged(TestPhotoUrisPropertyName);
			}
		}

		///<summary>
		/// The IsOnline property's name.
		///</summary>
		public const string IsOnlinePropertyName = "IsOnline";

		bool _isOnline = false;
		public bool IsOnline
		{
			get
			{
				return _isOnline;
			}
			set
			{
				if (_isOnline == value)
				{
					return;
				}
				_isOnline = value;
				DispatcherHelper.CheckBeginInvokeOnUI(() =>
				{
					RaisePropertyChanged(IsOnlinePropertyName);
				});
			}
		}


		public const string IsBusyPropertyName = "IsBusy";

		bool _isBusy = false;
		[JsonIgnore()]
		public bool IsBusy
		{
			get
			{
				return _isBusy;
			}
			set
			{
				if (_isBusy == value)
				{
					return;
				}
				_isBusy = value;
				DispatcherHelper.CheckBeginInvokeOnUI(() =>
				{
					RaisePropertyChanged(IsBusyPropertyName);
				});
			}
		}

		public const string SetLocationImageTextMessagePropertyName = "SetLocationImageTextMessage";
		public string SetLocationImageTextMessage
		{
			get
			{
				return _setLocationImageTextMessage;
			}
			set
			{
				if (_setLocationImageTextMessage == value)
				{
					return;
				}

				_setLocationImageTextMessage = value;
				RaisePropertyChanged(SetLocationImageTextMessagePropertyName);
			}
		}



		/// <summary>
		/// Gets the number of photos of the current test.
		/// </summary>
		public int CurrentTestPhotosCount
		{
			get
			{
				// The stand-alone Picture counts as one photo besides ImagePaths, so a test with 3
				// image paths and a Picture reports 4; a null Test gives 0.
				return (CurrentFanTest?.Test?.ImagePaths.Count ?? 0) + (CurrentFanTest?.Test?.Picture != null ? 1 : 0);
			}

		}

		[JsonIgnore()]
		[XmlIgnore()]
		public FanTestStrings VMStrings
        {
            get
            {
                return App.AppStrings.FanTest;
            }
        }

		[JsonIgnore()]
		[XmlIgnore()]
		public ButtonAndDialogStrings DialogStrings
		{
			get
			{
				return App.AppStrings.ButtonsAndDialogs;
			}
		}

		public RelayCommand DownloadPhotosCommand { get; set; }

		/// <summary>
		/// Gets the location map command.
		/// </summary>
		public RelayCommand LaunchMapCommand { get; set; }

		/// <summary>
		/// Gets the SetAsLocationImageCommand command.
		/// </summary>
		public RelayCommand SetAsLocationImageCommand { get; set; }

		/// <summary>
		/// Gets the ViewFanTest command
		/// </summary>
		public RelayCommand GoToCurrentFanTestViewCommand { get; set; }

		public RelayCommand GetGaugeCertificateCommand { get; private set; }

		public RelayCommand GetFanCertificateCommand { get; private set; }

		/// <summary>
		/// Initializes a new instance of the FanTestViewModel class.
		/// </summary>
		public FanTestViewModel(IRcloudNavigationService navigationService)
		{
			_navService = navigationService;

			DownloadPhotosCommand = new RelayCommand(async () => await DownloadPhotosAsync());

			LaunchMapCommand = new RelayCommand(LaunchTestLocationMap);

			GoToCurrentFanTestViewCommand = new RelayCommand(GoToCurrentFanTestView);

			GetFanCertificateCommand = new RelayCommand(async () => await GetExcaliburCertificateAsync());

			GetGaugeCertificateCommand = new RelayCommand(async () => await GetGaugeCertificateAsync());

			// update the online status when a status message is received
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<OnlineStatusMessage>(
			this,
			(msg) =>
			{
				OnlineStatusChanged(msg);
			});

			// Sets the starting value, since only later status messages reach the handler
			// registered above.
			GetOnlineStatus();

		}

		void GoToCurrentFanTestView()
		{
			if (CurrentFanTest != null)
			{
				_navService.NavigateTo("FanTestView");
			}
		}

		public async Task SetCurrentFanTestAsync(FanTest fanTest)
		{
			var fanTestTitle = fanTest != null ? fanTest.Title : "null";
			App.LogDebugMessage($"{CLASSNAME}.SetCurrentFanTestAsync(fanTest:{fanTestTitle})");
			if (fanTest == null)
			{
				_currentFanTest = null;
				return;
			}
			// Returning here leaves the previous test as CurrentFanTest and raises no change,
			// unlike the null fanTest case above, which clears it.
			if (fanTest.Test == null)
            {
				App.LogDebugMessage($"{CLASSNAME}.SetCurrentFanTestAsync() - fanTest.Test is NULL. Aborting.");
				return;
			}
			// A null TestLocation is not fatal here; LaunchTestLocationMap reads TestLocation only
			// when the test's own GPS pair is missing or zero.
			if (fanTest.Test.TestLocation == null)
			{
				App.LogDebugMessage($"{CLASSNAME}.SetCurrentFanTestAsync() - TestLocation is NULL. Looking up test data.");
				await LookupTestDataAsync(fanTest);
			}
            // Photo URIs are built before the test becomes current, so ImagesLoaded fires while
            // CurrentFanTest still holds the previous test.
            await CreateImageUrisAsync(fanTest.Test);

			_currentFanTest = fanTest;
			RaisePropertyChanged(CurrentFanTestPropertyName);
		}

		#region Data Plot Methods

		private async Task LookupTestDataAsync(FanTest fanTest)
		{
			// A failed lookup keeps the test the caller already holds.
			fanTest.Test = await UserDataManager.LookupTestAsync(fanTest.Test.Id, false) ?? fanTest.Test;
		}


		void OnImagesLoaded(IList<string> imageUris)
		{
			ImagesLoaded?.Invoke(this, new ImagesLoadedEventArgs(imageUris));
		}
		void OnPdfReportStreamLoaded()
		{
			PdfReportStreamLoaded?.Invoke(this, new EventArgs());
		}

		#endregion

		#region Navigation Methods

		/// <summary>
		/// Launches the test location map.
		/// </summary>
		async void LaunchTestLocationMap()
		{
			// Maps are not offered on DM32X devices, so an error dialog is shown instead.
			if (App.IsDM32XAndroid)
			{
				await App.ShowMessageAsync(App.AppStrings.ButtonsAndDialogs.Error, App.AppStrings.TestLocation.MapUnavailable);
				return;
			}

			double latCoord = 0d;
			double longCoord = 0d;
			string locationPin = "";

			// A test's own GPS counts only when both values are present and non-zero; a zero on
			// either axis falls back to the location's coordinates.
			if (CurrentFanTest.Test.GpsLat != null && CurrentFanTest.Test.GpsLat != 0 && CurrentFanTest.Test.GpsLon != null && CurrentFanTest.Test.GpsLon != 0)
			{
				// use the actual, expanded, verified, place Address and GPS
				latCoord = CurrentFanTest.Test.GpsLat.Value;
				longCoord = CurrentFanTest.Test.GpsLon.Value;
				locationPin = VMStrings.OneParameter.TechniciansVerifiedLocationForTestX(CurrentFanTest.Test.LocationName);
			}
			else
			{
				// the test location has verified, place Address (or identifiable name) and GPS or something is wrong
				if (CurrentFanTest.Test.TestLocation != null && CurrentFanTest.Test.TestLocation.HasCoordinates && CurrentFanTest.Test.TestLocation.Lat != 0 && CurrentFanTest.Test.TestLocation.Long != 0)
				{
					// use the verified, place Address and GPS
					latCoord = CurrentFanTest.Test.TestLocation.Lat.Value;
					longCoord = CurrentFanTest.Test.TestLocation.Long.Value;
					locationPin = VMStrings.OneParameter.VerifiedLocationOfAddressX(CurrentFanTest.Test.TestLocation.DisplayAddress);
				}
				else
				{
					// nothing verified
					return;
				}
			}
			ExternalLauncher.Current.LaunchMap(locationPin, latCoord, longCoord);
		}

		#endregion

		#region Data Picture Methods

		internal async Task CreateImageUrisAsync(Test test)
		{
			App.LogDebugMessage($"FanTestViewModel.CreateImageUris(Test Id:{test?.Id})");

			// if the Test is null or has no test photos
			if (test == null || String.IsNullOrEmpty(test.Id) || !test.HasPictures)
			{
				TestPhotoUris.Clear();
				OnImagesLoaded(TestPhotoUris);
				return;
			}

			var folderPath = UserDataManager.TryGetUserFolderPath();
			// The folder lookup runs before the path is checked, so it may be handed a null or
			// empty path.
			var desktopFolder = await FileHelpers.TryGetFolderFromPathAsync(folderPath);
			// if the User's folder isn't accessible
			if (String.IsNullOrEmpty(folderPath))
			{
				TestPhotoUris.Clear();
				OnImagesLoaded(TestPhotoUris);
				return;
			}

			// attempt to get or create the Test folder
			ICrossFolderInfo testFolder;
			try
			{
				var testFolderPath = Path.Combine(folderPath, test.Id);
				testFolder = await FileHelpers.TryGetFolderFromPathAsync(testFolderPath);
				// The folder is created only when it is missing on disk and the user folder
				// resolved; otherwise testFolder keeps the lookup result, which may be null.
				if (!Directory.Exists(testFolderPath) && desktopFolder != null)
				{
					testFolder = await desktopFolder.TryCreateFolderAsync(test.Id);
				}
			}
			catch (Exception excep)
			{
				App.LogAppException(new Exception("Non-fatal exception in FanTestViewModel.CreateImages", excep));
				testFolder = null;
			}

			// if the Test folder is accessible
			if (testFolder != null)
			{
				// clear out the existing array
				TestPhotoUris.Clear();

				// get the list of image files in the Test folder
				var images = await testFolder.TryGetFilesAsync();

				// if there are any files
				if (images.Count > 0)
				{
					// for each file
					foreach (var image in images)
					{
						// if the image is not in the Test list
						if (!TestPhotoUris.Contains(image.Path))
						{
							// add to the Test list
							TestPhotoUris.Add(image.Path);
						}
					}
				}
			}
			// in all cases, notify the View of the image list, empty or not
			OnImagesLoaded(TestPhotoUris);
		}

		#endregion


		#region Event Handler Methods

		/// <summary>
		/// Loads the online status.
		/// </summary>
		private void OnlineStatusChanged(OnlineStatusMessage msg)
		{
			GetOnlineStatus();
		}

		/// <summary>
		/// Loads the online status.
		/// </summary>
		void GetOnlineStatus()
		{
			IsOnline = App.IsOnline;
		}


		#endregion

		#region Public Methods

		internal async Task DownloadPhotosAsync()
		{
			// IsBusy stays true if the download or folder scan throws, since it is not reset in a
			// finally block.
			IsBusy = true;
			await UserDataManager.ForceDownloadTestPhotosAsync(CurrentFanTest.Test);
			await CreateImageUrisAsync(CurrentFanTest.Test);
			IsBusy = false;
		}

		internal async Task CheckDownloadPhotosAsync(Test test)
		{
			IsBusy = true;
			await UserDataManager.CheckDownloadTestPhotosAsync(test);
			await CreateImageUrisAsync(test);
			IsBusy = false;
		}

		/// <summary>
		/// Unlike CheckDownloadPhotosAsync, this leaves IsBusy alone, because
		/// CreateCurrentTestReportAsync already owns the spinner.
		/// </summary>
		internal async Task CheckDownloadPhotosForTestReportAsync(Test test)
		{
			await UserDataManager.CheckDownloadTestPhotosForReportAsync(test);
			await CreateImageUrisAsync(test);
		}

		#endregion

		#region Certificate Data Download Methods
		internal async Task GetExcaliburCertificateAsync()
		{
			var fanSerial = CurrentFanTest?.Test?.FanSerial;
			// IsBusy keeps a second tap from starting a parallel download while one is running.
			if (IsBusy || string.IsNullOrEmpty(fanSerial))
			{
				return;
			}
			if (!App.IsOnline)
			{
				await App.ShowMessageAsync(VMStrings.InternetConnectionRequiredTryAgain, VMStrings.NoInternet);
				return;
			}

			// start spinner
			IsBusy = true;
			var ln = VMStrings;
			var fileName = "";
			try
			{
			var certificateResult = await UserDataManager.CheckExcaliburDataExistsForFanAsync(fanSerial);
			if (certificateResult != null)
			{
				// certificate found
				// create filename from certificateNum				
				fileName = $"{certificateResult.CertificateNumber}.pdf";

				// download file
				var downloadResult = await UserDataManager.DownloadExcaliburCertificatePdfAsync(fanSerial, fileName);
				if (downloadResult.Item1)
				{
					// if successful, show pdf viewer
					App.OpenPdfFile(downloadResult.Item2, fileName);
				}
				else
				{
					await App.ShowMessageAsync(ln.CertificateFileDownloadError, DialogStrings.Error);
				}
			}
			else
			{
				// no certificate record found
				await App.ShowMessageAsync($"{ln.OneParameter.FanCertificateForSerialNotFound(fanSerial)}{Environment.NewLine}{Environment.NewLine}{ln.SelsatoFanCertificateDisclaimer}", DialogStrings.NotFound);
			}

			}
			catch (Exception ex)
			{
				App.LogAppException(ex);
				await App.ShowMessageAsync(VMStrings.CertificateFileDownloadError, DialogStrings.Error);
			}
			finally
			{
				// stop spinner
				IsBusy = false;
			}
		}

		internal async Task GetGaugeCertificateAsync()
		{
			var gaugeSerial = CurrentFanTest?.Test?.GaugeSerial;
			// Same guard as the fan certificate: no request while busy or when the test has no
			// gauge serial.
			if (IsBusy || string.IsNullOrEmpty(gaugeSerial))
			{
				return;
			}
			if (!App.IsOnline)
			{
				await App.ShowMessageAsync(VMStrings.InternetConnectionRequiredTryAgain, VMStrings.NoInternet);
				return;
			}

			// start spinner
			IsBusy = true;
			string fileName = "";
			try
			{
			var certificateResult = await UserDataManager.CheckCalibrationDataExistsForGaugeAsync(gaugeSerial);
			if (certificateResult != null)
			{
				// certificate found
				// create filename from certificateNum				
				fileName = $"{certificateResult.CertificateNumber}.pdf";

				// download file
				var downloadResult = await UserDataManager.DownloadGaugeCalibrationCertificatePdfAsync(gaugeSerial, fileName);
				if (downloadResult.Item1)
				{
					// if successful, show pdf viewer
					App.OpenPdfFile(downloadResult.Item2, fileName);
				}
				else
				{
					await App.ShowMessageAsync(VMStrings.CertificateFileDownloadError, DialogStrings.Error);
				}
			}
			else
			{
				// no certificate record found
				await App.ShowMessageAsync(VMStrings.OneParameter.GaugeCertificateForSerialNotFound(gaugeSerial), DialogStrings.NotFound);
			}

			}
			catch (Exception ex)
			{
				App.LogAppException(ex);
				await App.ShowMessageAsync(VMStrings.CertificateFileDownloadError, DialogStrings.Error);
			}
			finally
			{
				// stop spinner
				IsBusy = false;
			}
		}
		#endregion

		#region Create Test Report

		internal async Task CreateCurrentTestReportAsync()
		{
			// disable app, start spinner
			IsBusy = true;
			// get local settings
			var showPhotos = AppSettings.IncludePhotosInReport;
			// if we include photos and test has any, ensure they are all downloaded before making report
			if (showPhotos && CurrentFanTest.Test.HasPictures)
			{
				await CheckDownloadPhotosForTestReportAsync(CurrentFanTest.Test);
			}
			try
			{
				PdfReportStream = PDFReporting.CreatePDFReport(CurrentFanTest.Test, showPhotos, TestPhotoUris);
			}
			catch (Exception excep)
			{
				// A failed report is logged, and PdfReportStream keeps its previous value, so
				// listeners receive the event below either way.
				App.LogAppException(excep, false);
			}
			// Raised even when creation failed, so the view always hears that the report step has
			// finished.
			OnPdfReportStreamLoaded();
			IsBusy = false;
		}

		#endregion
	}
}
