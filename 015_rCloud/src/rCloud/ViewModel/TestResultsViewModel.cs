/*
 * Backs the test results screen. It validates the current test held by the shared TestDataManager
 * singleton, saves it online or only locally through UserDataManager, and reports the outcome in a
 * dialog. After a successful save it resets the test view models and the unit set and returns to
 * the main page. It also manages attached photos, test cancellation, navigation back to the test
 * or compliance checklist, and download of fan and gauge calibration certificates. IsBusy is the
 * shared guard: the submit and certificate paths return early while it is set and clear it on
 * every path after setting it, and OnlineStatusMessage handling swaps the cloud cancellation
 * source under a semaphore.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoTestManagement;
using CommonCalcApp;
using DialogService;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using LocalStorageAccess;
using MvvmLightAppCompat.Threading;
using Newtonsoft.Json;
using rCloud.Services;
using rCloud.TestClasses;
using rCloud.StringClasses;
using rCloudMobile.Droid;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;
using RalraRio.DTO;
using WelvaRo;
using System.Xml.Serialization;
using rCloud.Common;
using rCloud.DataManagement;

namespace rCloud.ViewModel
{
  /// <summary>
  /// Holds no test data of its own; the test and template are read live from
  /// TestDataManager.Instance, so every view model reading that singleton sees the same object this
  /// class edits and saves.
  /// </summary>
  public class TestResultsViewModel : ViewModelBase, IDisposable
  {

    /// <summary>
    /// Cloud client used only to read and validate the authentication token before deciding whether
    /// an online save is attempted.
    /// </summary>
    private IRcloudMobileServiceClient _azureService;
    private IRcloudNavigationService _navigationService;

    private const string CLASSNAME = "TestResultsViewModel";

    #region Properties

    public const string SelectedTestPropertyName = "SelectedTest";

    public const string SelectedTestPicturePropertyName = "SelectedTestPicture";

    private ICrossFileInfo _selectedTestPicture;

    public const string ComplianceResultItemsPropertyName = "ComplianceResultItems";

    public RelayCommand SubmitTestCommand { get; set; }
    public RelayCommand AddPhotoCommand { get; set; }
    public RelayCommand DeletePhotosCommand { get; set; }
    public RelayCommand CancelTestCommand { get; set; }
    public RelayCommand GetGaugeCertificateCommand { get; private set; }
    public RelayCommand GetFanCertificateCommand { get; private set; }

    public bool IsTestSaved
    {
      get
      {
        // A test counts as saved once it carries a non-empty Id; a test that has only been built
        // in the app has none.
        return (!string.IsNullOrEmpty(SelectedTest.Id));
      }
    }

    public Test SelectedTest
    {
      get { return TestDataManager.Instance.Test; }
    }

    public AutoTestTemplate SelectedTestTemplate
    {
      get
      {
        return TestDataManager.Instance.Template;
      }
    }

    public bool IsMultiPointTest
    {
      get
      {
        // With no template loaded the test is treated as single-point rather than failing.
        if (TestDataManager.Instance.Template == null)
        {
          return false;
        }
        else
        {
          return (TestDataManager.Instance.Template.TestPointsType == TestPoints.MultiPoint);
        }
      }
    }

    /// <summary>
    /// Replaced with a fresh source each time the online status changes. SubmitTestAsync refuses to
    /// start while the current source is cancelled.
    /// </summary>
    private CancellationTokenSource _cloudServiceCTS = new CancellationTokenSource();
    /// <summary>
    /// Initial count 1, so only one online-status change is processed at a time.
    /// </summary>
    private SemaphoreSlim _onlineStatusUpdating = new SemaphoreSlim(1);

    public TestDataManager TestManager
    {
      get
      {
        return TestDataManager.Instance;
      }
    }

    [JsonIgnore]
    [XmlIgnore]
    public ButtonAndDialogStrings DialogStrings
    {
      get { return App.AppStrings.ButtonsAndDialogs; }
    }

    [JsonIgnore]
    [XmlIgnore]
    public TestResultsStrings VMStrings
    {
      get { return App.AppStrings.TestResults; }
    }

    public ICrossFileInfo SelectedTestPicture
    {
      get
      {
        return _selectedTestPicture;
      }
      set
      {
        // Assigning the same picture again raises no change notification.
        if (_selectedTestPicture == value)
        {
          return;
        }
        _selectedTestPicture = value;
        RaisePropertyChanged(SelectedTestPicturePropertyName);
      }
    }

    /// <summary>
    /// Holds the photos currently selected in the UI; DeleteSelectedPhotos removes these from the
    /// test and then empties the collection.
    /// </summary>
    private readonly ObservableCollection<ICrossFileInfo> _selectedTestPhotos = new ObservableCollection<ICrossFileInfo>();

    public ObservableCollection<ICrossFileInfo> SelectedTestPhotos
    {
      get
      {
        return _selectedTestPhotos;
      }
    }

    private List<ComplianceRequirement> _complianceResultItems = new List<ComplianceRequirement>();

    public List<ComplianceRequirement> ComplianceResultItems
    {
      get
      {
        return _complianceResultItems;
      }
      set
      {
        if (_complianceResultItems == value)
        {
          return;
        }
        // A new list replaces the old one and raises a notification, but adding items to the
        // existing list raises none.
        _complianceResultItems = value;
        RaisePropertyChanged(ComplianceResultItemsPropertyName);
      }
    }

    public const string IsBusyPropertyName = "IsBusy";

    private bool _isBusy = false;
    [JsonIgnore]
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

        // The field is updated on the calling thread at once, so the guards in the submit and
        // certificate methods see the new value immediately. Only the change notification is
        // marshalled to the UI thread.
        _isBusy = value;
        DispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
          RaisePropertyChanged(IsBusyPropertyName);
        });
      }
    }

    public const string TestUploadInProgressPropertyName = "TestUploadInProgress";

    private bool _testUploadInProgress = false;
    [JsonIgnore]
    public bool TestUploadInProgress
    {
      get
      {
        return _testUploadInProgress;
      }

      set
      {
        if (_testUploadInProgress == value)
        {
          return;
        }

        // Set alongside IsBusy during SubmitTestAsync and cleared together with it on every exit
        // path after the save call.
        _testUploadInProgress = value;
        DispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
          RaisePropertyChanged(TestUploadInProgressPropertyName);
        });
      }
    }

    public const string TestSubmittedSuccessfullyPropertyName = "TestSubmittedSuccessfully";

    private bool _testSubmittedSuccessfully = false;
    public bool TestSubmittedSuccessfully
    {
      get
      {
        return _testSubmittedSuccessfully;
      }

      set
      {
        if (_testSubmittedSuccessfully == value)
        {
          return;
        }

        // Reset to false when a submit starts and when the user navigates back, and set to true
        // only after a save that reached online or local storage.
        _testSubmittedSuccessfully = value;
        DispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
          RaisePropertyChanged(TestSubmittedSuccessfullyPropertyName);
        });
      }
    }

    #endregion

    #region Constructor

    public TestResultsViewModel(IRcloudMobileServiceClient azureService, IRcloudNavigationService navService)
    {
      _azureService = azureService;
      _navigationService = navService;

      // The commands are created with false as the keepTargetAlive argument. The async lambdas
      // make each command fire and forget, so the caller does not wait for the task to finish.
      SubmitTestCommand = new RelayCommand(async () => await SubmitTestAsync(), false);
      AddPhotoCommand = new RelayCommand(async () => await AddTestPhotosAsync(), false);
      DeletePhotosCommand = new RelayCommand(DeleteSelectedPhotos, false);
      CancelTestCommand = new RelayCommand(async () => await CancelAutoTestAsync(), false);
      GetFanCertificateCommand = new RelayCommand(async () => await GetExcaliburCertificateAsync(), false);
      GetGaugeCertificateCommand = new RelayCommand(async () => await GetGaugeCertificateAsync(), false);

      // Every OnlineStatusMessage, whatever its content, triggers the cancel-and-replace of the
      // cloud cancellation source.
      Messenger.Default.Register<OnlineStatusMessage>(this, msg =>
      {
        OnlineStatusChanged();
      }, false);
    }

    private void OnlineStatusChanged()
    {
      // Blocks the calling thread until any earlier status change has finished, so two messages
      // cannot interleave the cancel and the replacement.
      _onlineStatusUpdating.Wait();
      try
      {
        // IsBusy is true only while the old source is cancelled and replaced. A submit already
        // running holds IsBusy too, and this handler turns it false without waiting for that
        // submit.
        IsBusy = true;

        // Cancel cloud tasks
        if (_cloudServiceCTS != null)
        {
          // Signals cancellation to any cloud work that took a token from the old source.
          _cloudServiceCTS.Cancel();
        }

        // Reset CancellationTokenSource for next use
        _cloudServiceCTS = new CancellationTokenSource();

        IsBusy = false;
      }
      catch (Exception ex)
      {
        // A failure is only logged; the semaphore is still released in finally, so later status
        // changes are not blocked.
        App.LogDebugMessage("TestResultsViewModel.OnlineStatusChanged - EXCEPTION caught: " + ex.Message);
      }
      finally
      {
        _onlineStatusUpdating.Release();
      }
    }


    #endregion

    /// <summary>
    /// Check if the test is saved locally or online
    /// </summary>
    /// <param name="test">Test object</param>
    /// <param name="saveLocalOnly">If Test is saved locally or online</param>
    /// <returns></returns>
    private async Task<bool> CheckTestDataIsSavedAsync(Test test, bool saveLocalOnly)
    {
      bool testDataIsSaved;

      // A local-only save is looked up in the pending uploads folder by the test's offline id.
      // Otherwise the check goes through UserDataManager against the test itself.
      if (saveLocalOnly)
      {
        // Check if the test files are in the pending uploads folder
        testDataIsSaved = await PendingUploadsFileManager.CheckPendingTestExistsAsync(test.GetOfflineId());
      }
      else
      {
        testDataIsSaved = await UserDataManager.CheckTestExistsAsync(test);
      }
      return testDataIsSaved;
    }

    /// <summary>
    /// Remove the backup folder for a test
    /// </summary>
    /// <param name="test">Test object</param>
    /// <returns></returns>
    private async Task RemoveBackupTestDataAsync(Test test)
    {
      await TestBackupFileManager.DeleteTestBackupAsync(test);
    }

    /// <summary>
    /// Check that the Test contains all required data and identify missing fields
    /// </summary>
    /// <returns>TestSubmissionReadyResult object with result info</returns>
    private TestSubmissionReadyResult IsTestReadyForUpload()
    {
      bool isRCloudClientExportReady = false;
      bool isAddressPresent = false;
      bool isInternalZoneValid = false;
      bool isDeviceSerialValid = false;
      bool isExhaustFanSerialValid = false;
      bool isExhaustFanGaugeSerialValid = false;
      bool isComplianceRequirementsOk = false;
      bool isTestPointZoneValid = false;
      bool isTestPointValid = false;
      bool isGaugeCalibrationValid = false;
      bool isFanCalibrationValid = false;
      List<string> errors = new List<string>();

      //Check Test Object
      isRCloudClientExportReady = TestDataManager.IsTestDataReadyToSubmit(TestDataManager.Instance.Test);

      // Only existing buildings need a verified address. A new-construction test passes this check
      // even with a blank address, while any other test with a blank or whitespace address adds an
      // error.
      if (!SelectedTest.TestLocation.IsNewConstruction && (string.IsNullOrWhiteSpace(SelectedTest.TestLocation.VerifiedAddress)))
      {
        errors.Add(App.AppStrings.Errors.AddressError);
        isAddressPresent = false;
      }
      else
      {
        isAddressPresent = true;
      }

      // The caller looks only at the Errors of this result. A non-empty list forces a local-only
      // save and puts the errors into the dialog text.
      return new TestSubmissionReadyResult(
        isRCloudClientExportReady,
        isComplianceRequirementsOk,
        isAddressPresent,
        isInternalZoneValid,
        isExhaustFanSerialValid,
        isDeviceSerialValid,
        isExhaustFanGaugeSerialValid,
        isGaugeCalibrationValid,
        isFanCalibrationValid,
        isTestPointZoneValid,
        isTestPointValid,
        errors);
    }

    /// <summary>
    /// Submits the test data to the cloud
    /// </summary>
    /// <returns></returns>
    internal async Task SubmitTestAsync()
    {
      App.LogDebugMessage($"TestResultsViewModel.SubmitTestAsync()");

      // Returns silently if a submit or certificate download is already running, or if the
      // cancellation source has been cancelled and not yet replaced.
      if (IsBusy || _cloudServiceCTS.IsCancellationRequested)
      {
        return;
      }

      IsBusy = true;
      TestUploadInProgress = true;
      TestSubmittedSuccessfully = false;

      if (SelectedTest == null)
      {
        // Busy flags are cleared before awaiting the dialog so the UI is not left locked while the
        // message is shown.
        IsBusy = false;
        TestUploadInProgress = false;
        await App.ShowMessageAsync(VMStrings.ErrorCollectingtestData, VMStrings.TestSaveError);
        return;
      }

      if (string.IsNullOrWhiteSpace(SelectedTest.LocationName))
      {
        // A blank location name ends the submit with the flags cleared and no message shown.
        IsBusy = false;
        TestUploadInProgress = false;
        return;
      }

      // Stores the trimmed name on the test, so the saved record and the later response Uri use it
      // without surrounding spaces.
      SelectedTest.LocationName = SelectedTest.LocationName.Trim();

      //Check for test type changed
      bool testTypeIdValid = int.TryParse(SelectedTest.TestTypeId, out int testTypeId);
      // An id that does not parse, or parses to 0, is left untouched. Any other id outside 1 to
      // the highest known test type id is replaced by the fixed id "11". For example, with known
      // ids 1 to 12, an id of "15" or "-2" becomes "11", and an id of "7" is kept.
      if (testTypeIdValid && testTypeId != 0)
      {
        var testTypes = (await UserDataManager.GetTestTypesAsync()).Select(x => Convert.ToInt32(x.Id)).ToList();
        var maxId = testTypes.Max();
        if (testTypeId < 1 || testTypeId > maxId)
        {
          SelectedTest.TestTypeId = "11";
        }
      }

      //Selected test picture
      if (SelectedTestPicture != null)
      {
        // Only the file name of the chosen picture is stored on the test, not its path.
        SelectedTest.Picture = SelectedTestPicture.Name;
      }

      //Update notes before the test is stored
      var autotestVM = App.Locator.AutoTest;
      // Notes are copied from the auto test view model or, for exhaust fan tests, from the exhaust
      // fan view model, before the save so the stored test includes them.
      var exhaustTestVM = App.Locator.ExhaustFanTest;
      if (!SelectedTest.IsExhaustFanTest)
      {
        TestDataManager.SetTestNotes(autotestVM.AutoTestNotes);
      }
      else
      {
        TestDataManager.SetTestNotes(exhaustTestVM.AutoTestNotes);
      }

      //Save Test
      TestSaveResult saveResult = null;
      // resultMsg may already hold the validation errors before the save runs. The result mapping
      // below keeps a non-empty message in its local and failure branches, so those errors reach
      // the dialog.
      string resultMsg = "";
      string resultTitle = "";
      bool saveSuccess = false;
      bool saveLocalOnly = false;
      bool authenticationError = false; // service authentication failed
      // Validation and the token check run only when connectivity is confirmed. Without
      // connectivity the test is saved locally and the dialog later uses the could-not-connect
      // wording.
      if (App.RecheckConnectivity())
      {
        TestSubmissionReadyResult testCheck = IsTestReadyForUpload();
        if (testCheck.Errors.Length != 0)
        {
          saveLocalOnly = true;
          string errs = "";
          errs = string.Join(Environment.NewLine, testCheck.Errors);
          resultMsg = VMStrings.TheFollowingErrorsFoundWithTest + Environment.NewLine + errs + VMStrings.YourTestDataSavedLocally;
        }

        // A missing or invalid token still lets the save go ahead, but only locally. The
        // authenticationError flag later chooses a dialog message without the connectivity
        // wording.
        if (string.IsNullOrWhiteSpace(_azureService.AuthenticationTokenString)
            || !_azureService.IsUserAuthenticationValid(_azureService.AuthenticationTokenString))
        {
          authenticationError = true;
          saveLocalOnly = true;
        }
      }
      else
      {
        saveLocalOnly = true;
      }
      // Any exception leaves saveResult null, so the mapping below takes the failure branch.
      // Because the catch wrote resultMsg, that branch keeps this message instead of the generic
      // one.
      try
      {
        saveResult = await UserDataManager.SaveTestWithResultAsync(SelectedTest, saveLocalOnly);
      }
      catch (OperationCanceledException oce)
      {
        App.LogAppException(oce);
        resultMsg = VMStrings.OneParameter.TestDataNotSavedMessage(VMStrings.OnlineStatusChanged);
        resultTitle = DialogStrings.Error;
        saveSuccess = false;
      }
      catch (AggregateException ag)
      {
        App.LogAppException(ag);
        resultMsg = VMStrings.OneParameter.TestDataNotSavedMessage(VMStrings.OnlineStatusChanged);
        resultTitle = DialogStrings.Error;
        saveSuccess = false;
      }
      catch (Exception ex)
      {
        App.LogAppException(ex);
        resultMsg = VMStrings.OneParameter.TestDataNotSavedMessage(ex.Message);
        resultTitle = DialogStrings.Error;
        saveSuccess = false;
      }
      finally
      {
        // Device sleep is enabled again whether the save succeeded or threw.
        App.EnableDeviceSleep();
      }

      // The busy flags are cleared before the result dialog is awaited, so the UI is usable while
      // the message is open.
      IsBusy = false;
      TestUploadInProgress = false;

      if (saveResult != null)
      {
        App.LogDebugMessage($"TestResultsViewModel.SubmitTestAsync - saveResult = {JsonConvert.SerializeObject(saveResult)}");
      }
      else
      {
        App.LogDebugMessage($"TestResultsViewModel.SubmitTestAsync - saveResult is null");
      }

      //Set UI Feedback Message and result
      if (saveResult != null && saveResult.TestDataSaved.ContainsFlag(EnumDataSaveResult.Online))
      {
        // Online takes precedence over Local when both flags are set. PhotosSaved is three-state:
        // null gives the plain success text, true the photos-saved text, and false the text
        // reporting a photo error.
        saveSuccess = true;
        if (!saveResult.PhotosSaved.HasValue)
        {
          resultMsg = VMStrings.TestDataSavedSuccessfully;
        }
        else if (saveResult.PhotosSaved.Value)
        {
          resultMsg = VMStrings.TestDataPhotosSaved;
        }
        else
        {
          resultMsg = VMStrings.TestDataSavedPhotoError;
        }
        resultTitle = DialogStrings.Success;
      }
      else if (saveResult != null && saveResult.TestDataSaved.ContainsFlag(EnumDataSaveResult.Local))
      {
        // A local-only save still counts as a success, so the rest of the success path runs and
        // the app leaves the results page. Only the title tells the user the upload did not
        // happen.
        saveSuccess = true;
        if (string.IsNullOrEmpty(resultMsg))
        {
          if (authenticationError)
          {
            resultMsg = VMStrings.YourTestDataSavedLocally;
          }
          else
          {
            resultMsg = VMStrings.CouldntConnectToUpload + " " + VMStrings.YourTestDataSavedLocally;
          }
        }
        resultTitle = VMStrings.CouldntUpload;
      }
      else
      {
        saveSuccess = false;
        if (string.IsNullOrEmpty(resultMsg))
        {
          // The generic message is used only when nothing earlier, such as validation errors or a
          // caught exception, has filled resultMsg.
          resultMsg = VMStrings.SomethingWrongTestNotSaved;
        }
        resultTitle = DialogStrings.Error;
      }

      if (!saveSuccess && App.GetNetworkName().StartsWith("DM32-"))
      {
        // When a failed save happens while the device is on a network whose name starts with
        // "DM32-", an extra tip is appended after a blank line.
        resultMsg += Environment.NewLine + Environment.NewLine + VMStrings.DM32WifiUploadErrorTip;
      }
      await App.ShowMessageAsync(resultMsg, resultTitle);

      if (saveSuccess)
      {
        TestSubmittedSuccessfully = true;

        //If app should return to caller, prompt to select response
        if (IncomingAppDataManager.ReturnTestResultToRequester)
        {
          // When no request source name is known, the fixed label "External app" is used in the
          // prompt and as the dialog title.
          var source = (!string.IsNullOrEmpty(IncomingAppDataManager.RequestSource)) ? IncomingAppDataManager.RequestSource : "External app";
          if (await App.ShowMessageAsync($"Return result to {source}?", source, new DialogCommand(DialogStrings.Yes),
                  new DialogCommand(DialogStrings.No)) == DialogStrings.Yes)
          {
            // Create test return result Uri
            IncomingAppDataManager.ResultToReturnUri = IncomingAppDataManager.CreateResponseUri(SelectedTest);
          }
          else
          {
            IncomingAppDataManager.Reset();
          }

        }
        else if (IncomingAppDataManager.IncomingTestState != null)
        {
          // Incoming request state is cleared even when the requester asked for no returned
          // result, so it does not carry into the next test.
          IncomingAppDataManager.Reset();
        }

        //Remove saved state file
        App.LogDebugMessage($"TestResultsViewModel.SubmitTestAsync - Test data saved. Discarding saved test state");
        // The saved app state that OnViewLoadedAsync wrote is removed now that the test itself is
        // stored. A failure here is only logged and does not undo the successful submit.
        try { await UserDataManager.DeleteAppStateAsync(); }
        catch (Exception ex)
        {
          App.LogDebugMessage($"TestResultsViewModel.SubmitTestAsync - Error deleting state file: " + ex.Message);
        }

        if (!SelectedTest.IsExhaustFanTest)
        {
          // TestSaved is set before Reset on whichever view model owns the test type, so its state
          // reflects that the finished test was stored.
          autotestVM.TestSaved = true;
          autotestVM.Reset();
        }
        else
        {
          var exhaustFanTestVM = App.Locator.ExhaustFanTest;
          // For exhaust fan tests the reset-gauge lock on the passive auto test is released before
          // that view model is reset.
          exhaustTestVM.PassiveAutoTest.UnlockResetGauge();
          exhaustFanTestVM.TestSaved = true;
          exhaustFanTestVM.Reset();
        }

        // Units are restored before navigating, so the next test starts with the flow-per-area
        // unit from test setup.
        ResetUnitSet();

        _navigationService.NavigateToMainPage(new MainPageSyncArgs(false));
      }
      else
      {
        TestSubmittedSuccessfully = false;
      }
    }

    internal async Task AddTestPhotosAsync()
    {
      // The limit is checked against the files already attached, once, before the picker is shown.
      if (TestDataManager.Instance.AutoTestImageFiles.Count >= 6)
      {
        await App.ShowMessageAsync(VMStrings.OnlySixPhotos, VMStrings.PhotoLimitReached);
        return;
      }

      List<ICrossFileInfo> photos = await App.PickPhotosAsync();
      var tempFolder = await UserDataManager.TryGetTempFolderAsync();
      if (tempFolder != null)
      {
        foreach (var photoFile in photos)
        {
          if (photoFile != null)
          {
            try
            {

              // Copy photos into the temp folder
              string fileName = photoFile.Name;

              // Delete file if it already exists in temp folder
              var existingFiles = (await tempFolder.TryGetFilesAsync()).Select(x => x.Name).ToArray();
              // A file with the same name already in the temp folder is deleted first, so the copy
              // does not collide with it.
              if (existingFiles.Contains(fileName)) await (await tempFolder.GetFileAsync(fileName)).DeleteAsync();

              ICrossFileInfo testAttachmentFile = await photoFile.CopyAsync(tempFolder);

              //if not already in list, add to list
              if (!TestManager.Test.ImagePaths.Contains(testAttachmentFile.Path))
              {
                // The copy's path is compared with the test's ImagePaths, so picking the same
                // photo twice adds it only once.
                TestDataManager.AddAutoTestImageFile(testAttachmentFile);
              }
            }
            catch (UnauthorizedAccessException ex)
            {
              await App.ShowMessageAsync(
                string.Format(VMStrings.RcloudCouldntOpenFileFromPath, $"\"{photoFile.Path}\"") +
                Environment.NewLine + VMStrings.TryMovingFileTryAgain, ex.Message);
              // An access error shows the file path and stops the loop. Photos copied before it
              // stay attached, and no SelectedTest change notification is raised.
              return;
            }
          }
        }
      }
      // Raises the SelectedTest notification so bindings re-read the test and show the updated
      // image list. This also runs when no temp folder was available and nothing was copied.
      RaisePropertyChanged(TestResultsViewModel.SelectedTestPropertyName);
    }

    void DeleteSelectedPhotos()
    {
      // Walks the selection from last to first, removing each selected file from the test data;
      // the selection collection itself is emptied after the loop.
      for (var i = SelectedTestPhotos.Count - 1; i >= 0; i--)
      {
        TestDataManager.RemoveAutoTestImageFile(SelectedTestPhotos[i]);
      }

      SelectedTestPhotos.Clear();
    }

    private void ResetUnitSet()
    {
      // The flow-per-area unit is taken from the value test setup remembered, not from the current
      // unit set.
      Units testSetupSnapshotUnit = App.Locator.TestSetup.PreviouslySetFlowPerAreaUnits;

      // Every other unit, and the units type, is copied from the current unit set.
      UnitInfo cubicUnit = UnitsManager.CurrentUnitSet.CubicUnit;
      UnitInfo flowPerAreaUnit = new UnitInfo(testSetupSnapshotUnit);
      UnitInfo flowUnit = UnitsManager.CurrentUnitSet.FlowUnit;
      UnitInfo linearUnit = UnitsManager.CurrentUnitSet.LinearUnit;
      UnitInfo massFlowUnit = UnitsManager.CurrentUnitSet.MassFlowUnit;
      UnitInfo massUnit = UnitsManager.CurrentUnitSet.MassUnit;
      UnitInfo pressureUnit = UnitsManager.CurrentUnitSet.PressureUnit;
      UnitInfo squareInputUnit = UnitsManager.CurrentUnitSet.SquareInputUnit;
      UnitInfo squareLeakageUnit = UnitsManager.CurrentUnitSet.SquareLeakageUnit;
      UnitInfo squarePermeabilityUnit = UnitsManager.CurrentUnitSet.SquarePermeabilityUnit;
      UnitInfo temperatureUnit = UnitsManager.CurrentUnitSet.TemperatureUnit;
      UnitType unitsType = UnitsManager.CurrentUnitSet.UnitsType;
      UnitInfo velocityUnit = UnitsManager.CurrentUnitSet.VelocityUnit;

      UnitSet unitSet = new UnitSet(unitsType, massUnit, linearUnit, squareInputUnit, squareLeakageUnit, squarePermeabilityUnit, cubicUnit, flowUnit, temperatureUnit, pressureUnit, massFlowUnit, flowPerAreaUnit, velocityUnit);
      // Applying the rebuilt set puts back only the remembered flow-per-area unit while the user's
      // other unit choices stay as they are.
      UnitsManager.ApplyUnitSet(unitSet);
    }

    internal Task CancelAutoTestAsync()
    {
      // Units are restored before the test is cancelled, matching what a successful submit does.
      ResetUnitSet();
      return TestDataManager.CancelAutoTestAsync();
    }

    // Methods  ---------------------------------------------------------------

    #region Navigation

    /// <summary>
    /// Called from UI - navigates back to the test or compliance checklist
    /// </summary>
    internal void NavigateBack()
    {
      var testSetup = App.Locator.TestSetup;
      var complianceChecklist = App.Locator.ComplianceChecklist;

      // Leaving the results page clears the success flag so a stale true does not carry back into
      // the test flow.
      TestSubmittedSuccessfully = false;

      // A template that runs the compliance requirements before the test skips the checklist here
      // and returns to the test view. With no template at all, both null-conditional checks are
      // false and the last branch returns to the test view as well.
      if (testSetup.AutoTestTemplate?.DoComplianceRequirementsPreTest == true)
      {
        testSetup.GoToTestView();
      }
      else if (testSetup.AutoTestTemplate?.ComplianceRequirements?.Count > 0)
      {
        // The checklist is shown only for templates whose requirements are checked after the test
        // and that have at least one requirement.
        _navigationService.NavigateTo("ComplianceChecklist");
      }
      else
      {
        testSetup.GoToTestView();
      }
    }


    #endregion

    #region Events


    internal async Task OnViewLoadedAsync()
    {
      // Saves app state each time the results view loads. SubmitTestAsync deletes this state after
      // a successful save.
      await UserDataManager.TrySaveAppStateAsync();
    }

    #endregion


    #region IDisposable Support
    /// <summary>
    /// Makes repeated Dispose calls no-ops.
    /// </summary>
    private bool disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        if (disposing)
        {
          // Disposes the cancellation source and the semaphore and unregisters from the messenger,
          // so no later OnlineStatusMessage reaches the disposed semaphore.
          _cloudServiceCTS?.Dispose();
          _onlineStatusUpdating?.Dispose();
          Messenger.Default.Unregister(this);
        }

        disposedValue = true;
      }
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
      // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
      Dispose(true);
    }

    #endregion

    #region Get Certificate Methods

    internal async Task GetExcaliburCertificateAsync()
    {
      // A missing test or a null or empty fan serial makes the request return silently, as does a
      // download already in progress.
      string fanSerial = SelectedTest?.FanSerial;

      //Confirm fan serial has valid data
      if (IsBusy || string.IsNullOrEmpty(fanSerial))
      {
        return;
      }

      // If not online, let user know
      if (!App.IsOnline)
      {
        // The offline check comes before IsBusy is set, so this early return leaves the busy state
        // unchanged.
        await App.ShowMessageAsync(VMStrings.InternetConnectionRequiredTryAgain, VMStrings.NoInternet);
        return;
      }

      IsBusy = true;
      string excaliburCalibrationFileName = "";
      try
      {

      // The lookup returns an object carrying the certificate number, or null when no certificate
      // exists for this fan serial.
      var existingId = await UserDataManager.CheckExcaliburDataExistsForFanAsync(fanSerial);
      if (existingId != null)
      {
        //Always add a pdf extension at the end of the file name
        excaliburCalibrationFileName = existingId.CertificateNumber + ".pdf";

        // The result's first item tells whether the download succeeded and the second is the local
        // path passed to the PDF viewer. For example, certificate number "C100" gives the file
        // name "C100.pdf".
        var filenamePathTuple = await UserDataManager.DownloadExcaliburCertificatePdfAsync(fanSerial, excaliburCalibrationFileName);
        if (filenamePathTuple.Item1)
        {
          App.OpenPdfFile(filenamePathTuple.Item2, excaliburCalibrationFileName);
        }
        else
        {
          await App.ShowMessageAsync(VMStrings.CertificateFileDownloadError, DialogStrings.Error);
        }
      }
      else
      {
        // When no certificate exists, the message names the serial and appends a fixed disclaimer
        // after a blank line.
        await App.ShowMessageAsync(
          VMStrings.OneParameter.FanCertificateForSerialNotFound(fanSerial) +
          Environment.NewLine + Environment.NewLine + VMStrings.SelsatoFanCertificateDisclaimer, DialogStrings.NotFound);
      }
      }
      catch (Exception ex)
      {
        // Lookup, download and viewer failures are all logged and shown with the same
        // download-error message as a failed download.
        App.LogAppException(ex);
        await App.ShowMessageAsync(VMStrings.CertificateFileDownloadError, DialogStrings.Error);
      }
      finally
      {
        // IsBusy is cleared however the lookup or download ends, so later certificate requests
        // are not blocked.
        IsBusy = false;
      }
    }
    internal async Task GetGaugeCertificateAsync()
    {
      // Follows the same steps as the fan certificate request but uses the gauge serial and the
      // gauge calibration lookup and download calls.
      string gaugeSerial = SelectedTest?.GaugeSerial;

      //Confirm gauge serial has valid data
      if (IsBusy || string.IsNullOrEmpty(gaugeSerial))
      {
        return;
      }


      // If not online, let user know
      if (!App.IsOnline)
      {
        await App.ShowMessageAsync(VMStrings.InternetConnectionRequiredTryAgain, VMStrings.NoInternet);
        return;
      }

      IsBusy = true;
      string gaugeCalibrationFileName = "";
      try
      {

      // Null means no calibration record exists for this gauge serial, which leads to the
      // not-found message below.
      var existingId = await UserDataManager.CheckCalibrationDataExistsForGaugeAsync(gaugeSerial);
      if (existingId != null)
      {
        //Always add a pdf extension at the end of the file name
        gaugeCalibrationFileName = existingId.CertificateNumber + ".pdf";

        // The first item of the result tells whether the download succeeded and the second is the
        // local file path. The name is the certificate number with ".pdf" appended.
        var filenamePathTuple = await UserDataManager.DownloadGaugeCalibrationCertificatePdfAsync(gaugeSerial, gaugeCalibrationFileName);
        if (filenamePathTuple.Item1)
        {
          App.OpenPdfFile(filenamePathTuple.Item2, gaugeCalibrationFileName);
        }
        else
        {
          await App.ShowMessageAsync(VMStrings.CertificateFileDownloadError, DialogStrings.Error);
        }
      }
      else
      {
        // Unlike the fan case, the not-found message for a gauge carries no extra disclaimer.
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
        // Cleared on every path after IsBusy was set, including thrown exceptions, so the next
        // certificate or submit request is not refused.
        IsBusy = false;
      }
    }

    #endregion
  }
}
