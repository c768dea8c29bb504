using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CommonCalcApp;
using DM32SDKBase;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using MvvmLightAppCompat.Threading;
using Newtonsoft.Json;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Displayable;
using rCloud.Model;
using rCloud.Services;
using rCloud.StringClasses;
using rCloudMobile.Droid;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;

namespace rCloud.ViewModel
{
    /// <summary>
    /// The technician's profile: info, saved door fans (with their flow parameters and
    /// certificates) and saved addresses. Address values are shown in the display units and kept
    /// in native units (ft, sq ft, cu ft).
    /// </summary>
    public class UserProfileViewModel : ViewModelBase
    {
        const string CLASSNAME = "UserProfileViewModel";

        IRcloudMobileServiceClient _azureService;
        IRcloudNavigationService _navigationService;

        [JsonIgnore]
        [XmlIgnore]
        public UserProfileStrings VMStrings => App.AppStrings.UserProfile;

        public event EventHandler<PopupEventArgs> StartShowPopup;

        string _technicianName, _technicianEmail, _technicianCompanyName;
        public string TechnicianName { get => _technicianName; set => Set(ref _technicianName, value); }
        public string TechnicianEmail { get => _technicianEmail; set => Set(ref _technicianEmail, value); }
        public string TechnicianCompanyName { get => _technicianCompanyName; set => Set(ref _technicianCompanyName, value); }

        bool _isBusy;
        public bool IsBusy { get => _isBusy; set => Set(ref _isBusy, value); }

        public List<string> ValidationErrors { get; } = new List<string>();

        #region Fans
        public ObservableCollection<DisplayableDoorFan> MyDoorFans { get; } = new ObservableCollection<DisplayableDoorFan>();

        DisplayableDoorFan _editDoorFan;
        public DisplayableDoorFan EditDoorFan { get => _editDoorFan; set => Set(ref _editDoorFan, value); }

        /// <summary>
        /// Fan models a gauge of the current firmware knows.
        /// </summary>
        public IEnumerable<Device> CurrentDevices => DM32ManagerBase.GetDeviceList(GaugeFirmwareVersion, App.IsDM32XAndroid);
        public IEnumerable<Device> NewFanDevices => CurrentDevices;
        static string GaugeFirmwareVersion => App.Locator.EquipmentSetup?.ConnectedGauge?.FirmwareVersion;

        string _newDoorFanName, _newDoorFanSerialNumber, _newDoorFanModel;
        public string NewDoorFanName { get => _newDoorFanName; set => Set(ref _newDoorFanName, value); }
        public string NewDoorFanSerialNumber { get => _newDoorFanSerialNumber; set => Set(ref _newDoorFanSerialNumber, value); }
        public string NewDoorFanModel { get => _newDoorFanModel; set => Set(ref _newDoorFanModel, value); }
        bool _newFanNoSerialChecked;
        public bool NewFanNoSerialChecked { get => _newFanNoSerialChecked; set => Set(ref _newFanNoSerialChecked, value); }
        #endregion

        #region Addresses
        public ObservableCollection<UnitConvertedSavedAddress> MyAddresses { get; } = new ObservableCollection<UnitConvertedSavedAddress>();

        UnitConvertedSavedAddress _editSavedAddress;
        public UnitConvertedSavedAddress EditSavedAddress { get => _editSavedAddress; set => Set(ref _editSavedAddress, value); }

        string _newAddressName, _newAddressAddress, _newAddressAddress2, _newAddressSuiteNumber, _newAddressCity, _newAddressState, _newAddressZipCode, _newAddressCountry;
        public string NewAddressName { get => _newAddressName; set => Set(ref _newAddressName, value); }
        public string NewAddressAddress { get => _newAddressAddress; set => Set(ref _newAddressAddress, value); }
        public string NewAddressAddress2 { get => _newAddressAddress2; set => Set(ref _newAddressAddress2, value); }
        public string NewAddressSuiteNumber { get => _newAddressSuiteNumber; set => Set(ref _newAddressSuiteNumber, value); }
        public string NewAddressCity { get => _newAddressCity; set => Set(ref _newAddressCity, value); }
        public string NewAddressState { get => _newAddressState; set => Set(ref _newAddressState, value); }
        public string NewAddressZipCode { get => _newAddressZipCode; set => Set(ref _newAddressZipCode, value); }
        public string NewAddressCountry { get => _newAddressCountry; set => Set(ref _newAddressCountry, value); }

        int? _newAddressFloorArea, _newAddressElevation, _newAddressVolume, _newAddressYearBuilt;
        public int? NewAddressFloorArea { get => _newAddressFloorArea; set => Set(ref _newAddressFloorArea, value); }
        public int? NewAddressElevation { get => _newAddressElevation; set => Set(ref _newAddressElevation, value); }
        public int? NewAddressVolume { get => _newAddressVolume; set => Set(ref _newAddressVolume, value); }
        public int? NewAddressYearBuilt { get => _newAddressYearBuilt; set => Set(ref _newAddressYearBuilt, value); }
        double? _newAddressEnvelopeSurfaceArea;
        public double? NewAddressEnvelopeSurfaceArea { get => _newAddressEnvelopeSurfaceArea; set => Set(ref _newAddressEnvelopeSurfaceArea, value); }

        /// <summary>
        /// Set by the address screens: tells whether their number fields hold numbers.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public Func<bool> CheckNewAddressNumericFieldsValid { get; set; }
        [JsonIgnore]
        [XmlIgnore]
        public Func<bool> CheckEditAddressNumericFieldsValid { get; set; }

        public string ElevationHeaderText => VMStrings.OneParameter.ElevationUnits(UnitsManager.CurrentUnitSet.LinearUnit.Display);
        public string FloorAreaHeaderText => VMStrings.OneParameter.FloorAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display);
        public string VolumeHeaderText => VMStrings.OneParameter.VolumeUnits(UnitsManager.CurrentUnitSet.CubicUnit.Display);
        public string EnvelopeSurfaceAreaText => VMStrings.OneParameter.EnvelopeSurfaceAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display);
        #endregion

        [JsonIgnore]
        [XmlIgnore]
        public RelayCommand GoToEditProfileCommand { get; }
        [JsonIgnore]
        [XmlIgnore]
        public RelayCommand GoToEditFlowEPCommand { get; }

        public UserProfileViewModel(IRcloudMobileServiceClient azureService, IRcloudNavigationService navigationService)
        {
            _azureService = azureService;
            _navigationService = navigationService;

            // The code holds no address of the online profile, so this opens nothing.
            GoToEditProfileCommand = new RelayCommand(async () => await App.ShowMessageAsync(VMStrings.IOS.ViewOnline, VMStrings.UserProfileTitle));
            GoToEditFlowEPCommand = new RelayCommand(() =>
            {
                if (EditDoorFan?.FlowEPFan == null) return;
                // The editor works on a new-record copy: the fan's own parameters stay as they
                // were, for the editor's change checks and resets, and a save adds a new record.
                SimpleIoc.Default.GetInstance<EditFlowEPViewModel>().SetupEditableItems(EditDoorFan.FlowEPFan.Clone(true));
                _navigationService.NavigateTo("EditFlowEP");
            });
        }

        /// <summary>
        /// Shows the technician and reloads the fans and addresses.
        /// </summary>
        public async Task GetUserProfileDetailsAsync(Technician technician)
        {
            App.LogDebugMessage($"{CLASSNAME}.GetUserProfileDetailsAsync()");
            TechnicianName = technician?.FullName;
            TechnicianEmail = technician?.EmailAddress;
            TechnicianCompanyName = technician?.CompanyName;
            await LoadDoorFansAsync();
            await LoadAddressesAsync();
        }

        async Task LoadDoorFansAsync()
        {
            List<DisplayableDoorFan> fans = await UserDataManager.GetDoorFansAsync(!App.IsOnline);
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                MyDoorFans.Clear();
                foreach (var fan in fans ?? new List<DisplayableDoorFan>()) MyDoorFans.Add(fan);
            });
        }

        async Task LoadAddressesAsync()
        {
            List<DisplayableSavedAddress> addresses = await UserDataManager.GetSavedAddressesAsync();
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                MyAddresses.Clear();
                foreach (var address in addresses ?? new List<DisplayableSavedAddress>())
                    MyAddresses.Add(new UnitConvertedSavedAddress(address, UnitsManager.CurrentUnitSet));
            });
        }

        #region Fans
        /// <summary>
        /// Saves a new fan; a serial or name already saved is refused with a message.
        /// </summary>
        public async Task<bool> AddUserDoorFanAsync(string serialNumber, string model, string name)
        {
            if (string.IsNullOrWhiteSpace(name) || (string.IsNullOrWhiteSpace(serialNumber) && !NewFanNoSerialChecked))
            {
                await App.ShowMessageAsync(VMStrings.YouMustEnterNameSerial, VMStrings.NewTestFan);
                return false;
            }
            if (MyDoorFans.Any(f => !string.IsNullOrEmpty(serialNumber) && f.SerialNumber == serialNumber))
            {
                await App.ShowMessageAsync(VMStrings.AFanWithSerialAlreadySaved, VMStrings.AlreadySaved);
                return false;
            }
            if (MyDoorFans.Any(f => f.Name == name))
            {
                await App.ShowMessageAsync(VMStrings.AFanWithNameAlreadySaved, VMStrings.AlreadySaved);
                return false;
            }

            IsBusy = true;
            try
            {
                var fan = new DisplayableDoorFan { SerialNumber = serialNumber, Model = model, Name = name, TechnicianId = UserDataManager.Instance.CurrentUserTechnician?.Id };
                bool added = await UserDataManager.AddDoorFanAsync(fan);
                if (added)
                {
                    Messenger.Default.Send(new SavedDoorFansChangedMessage(fan, SavedDataChangeType.Add));
                    await LoadDoorFansAsync();
                    ResetNewDoorFanFields();
                }
                return added;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task UpdateDoorFanAsync(DisplayableDoorFan fan, bool reload)
        {
            if (fan == null) return;
            IsBusy = true;
            try
            {
                await UserDataManager.UpdateDoorfanAsync(fan);
                Messenger.Default.Send(new SavedDoorFansChangedMessage(fan, SavedDataChangeType.Update));
                if (reload)
                {
                    await LoadDoorFansAsync();
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task<bool> DeleteUserDoorFanAsync(DisplayableDoorFan fan)
        {
            if (fan == null) return false;
            string answer = await App.ShowMessageAsync(VMStrings.AreYouSureDeleteDoorFan, VMStrings.ConfirmDelete,
                new DialogService.DialogCommand(App.AppStrings.ButtonsAndDialogs.Yes), new DialogService.DialogCommand(App.AppStrings.ButtonsAndDialogs.No), null);
            if (answer != App.AppStrings.ButtonsAndDialogs.Yes) return false;

            IsBusy = true;
            try
            {
                bool removed = await UserDataManager.RemoveDoorfanAsync(fan);
                if (removed)
                {
                    Messenger.Default.Send(new SavedDoorFansChangedMessage(fan, SavedDataChangeType.Delete));
                    EditDoorFan = null;
                    await LoadDoorFansAsync();
                }
                return removed;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The edit screen may close unless it has changes not yet saved.
        /// </summary>
        public async Task<bool> CloseEditDoorFanUIConfirmedAsync()
        {
            var saved = MyDoorFans.FirstOrDefault(f => f.Id == EditDoorFan?.Id);
            if (EditDoorFan != null && saved != null && saved != EditDoorFan && saved.Name != EditDoorFan.Name)
            {
                await App.ShowMessageAsync(VMStrings.YouMustSavePendingChanges, VMStrings.EditFan);
                return false;
            }
            return true;
        }

        public Task ShowMissingSerialMessageAsync()
        {
            return App.ShowMessageAsync(VMStrings.ValidSerialRequiredToCustomizeParameters, VMStrings.FanFlowEquationParameters);
        }

        /// <summary>
        /// Fetches the calibrated flow parameters of the fan's serial from the service.
        /// </summary>
        public async Task LoadExcaliburFlowParametersAsync(DisplayableDoorFan fan)
        {
            if (fan == null) return;
            if (!App.IsOnline)
            {
                await App.ShowMessageAsync(VMStrings.InternetConnectionRequiredTryAgain, VMStrings.NoInternet);
                return;
            }
            IsBusy = true;
            try
            {
                FlowEPFan flowEPFan = await UserDataManager.GetExcaliburFlowEPFanAsync(fan, false);
                if (flowEPFan != null)
                {
                    fan.FlowEPFan = new UnitConvertedFlowEPFan(flowEPFan, UnitsManager.CurrentUnitSet.FlowUnit);
                    Messenger.Default.Send(new SavedDoorFansChangedMessage(fan, SavedDataChangeType.Update));
                    await App.ShowMessageAsync(VMStrings.CalibrationDataDownloaded, VMStrings.FanFlowEquationParameters);
                }
                else
                {
                    await App.ShowMessageAsync(VMStrings.TwoParameter.NoCalibrationDataFoundForModelSerial(fan.Model, fan.SerialNumber), VMStrings.CalibrationDataDownloadError);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task ResetToFactoryDefaultFlowParametersAsync(DisplayableDoorFan fan)
        {
            if (fan == null) return;
            string answer = await App.ShowMessageAsync(VMStrings.ResetToFactoryDefaultWarningQ, VMStrings.ResetToFactoryDefault,
                new DialogService.DialogCommand(App.AppStrings.ButtonsAndDialogs.Yes), new DialogService.DialogCommand(App.AppStrings.ButtonsAndDialogs.No), null);
            if (answer != App.AppStrings.ButtonsAndDialogs.Yes) return;

            IsBusy = true;
            try
            {
                // A copy of the factory parameters is stored for the fan, in place of its other parameters.
                FlowEPFan factoryDefault = await UserDataManager.CloneFactoryDefaultFlowEPFanForModelAsync(fan.Model);
                int selsatoFanId;
                if (factoryDefault != null && fan.TryGetSelsatoFanId(out selsatoFanId) && await UserDataManager.AddFactoryDefaultFlowEPForFan(factoryDefault, fan, selsatoFanId))
                {
                    fan.FlowEPFan = new UnitConvertedFlowEPFan(factoryDefault, UnitsManager.CurrentUnitSet.FlowUnit);
                    Messenger.Default.Send(new SavedDoorFansChangedMessage(fan, SavedDataChangeType.Update));
                }
                else
                {
                    await App.ShowMessageAsync(App.GetResourceString("UnableToResetToFactoryDefaults"), VMStrings.ResetToFactoryDefault);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task GetExcaliburCertificateAsync(DisplayableDoorFan fan)
        {
            if (fan == null) return;
            IsBusy = true;
            try
            {
                string fileName = $"{fan.SerialNumber}.pdf";
                Tuple<bool, string> result = await UserDataManager.DownloadExcaliburCertificatePdfAsync(fan.SerialNumber, fileName);
                if (result != null && result.Item1)
                {
                    App.OpenPdfFile(result.Item2, fileName);
                }
                else
                {
                    await App.ShowMessageAsync(VMStrings.OneParameter.FanCertificateForSerialNotFound(fan.SerialNumber), VMStrings.CertificateFileDownloadError);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void ResetNewDoorFanFields()
        {
            NewDoorFanName = NewDoorFanSerialNumber = NewDoorFanModel = null;
            NewFanNoSerialChecked = false;
        }
        #endregion

        #region Addresses
        /// <summary>
        /// Saves the new address, its building values converted from the display units to native
        /// ones; the address fields and number fields are checked first.
        /// </summary>
        public async Task<bool> AddNewAddressAsync()
        {
            ValidationErrors.Clear();
            if (string.IsNullOrWhiteSpace(NewAddressAddress) || string.IsNullOrWhiteSpace(NewAddressCity) || string.IsNullOrWhiteSpace(NewAddressZipCode))
            {
                ValidationErrors.Add(VMStrings.YouMustEnterAddressDetails);
            }
            if (CheckNewAddressNumericFieldsValid != null && !CheckNewAddressNumericFieldsValid())
            {
                ValidationErrors.Add(App.AppStrings.Errors.Invalid);
            }
            if (ValidationErrors.Count > 0)
            {
                StartShowPopup?.Invoke(this, new PopupEventArgs(PopupEventArgsTarget.SavedAddressValidationErrors));
                return false;
            }

            UnitSet units = UnitsManager.CurrentUnitSet;
            var address = new DisplayableSavedAddress
            {
                Name = NewAddressName,
                Address = NewAddressAddress,
                Address2 = NewAddressAddress2,
                SuiteNumber = NewAddressSuiteNumber,
                City = NewAddressCity,
                State = NewAddressState,
                Zipcode = NewAddressZipCode,
                Country = NewAddressCountry,
                ElevationFt = ToNativeInt(NewAddressElevation, units.LinearUnit, Units.Feet),
                FloorAreaSqFt = ToNativeInt(NewAddressFloorArea, units.SquareInputUnit, Units.SquareFeet),
                VolumeCuFt = ToNativeInt(NewAddressVolume, units.CubicUnit, Units.CubicFeet),
                EnvelopeSurfaceAreaSqFt = NewAddressEnvelopeSurfaceArea.HasValue
                    ? Conversion.UnitConvert(NewAddressEnvelopeSurfaceArea.Value, units.SquareInputUnit.UnitEnum, Units.SquareFeet) : (double?)null,
                YearBuilt = NewAddressYearBuilt,
                TechnicianId = UserDataManager.Instance.CurrentUserTechnician?.Id
            };

            if (await UserDataManager.AddressExistsAsync(address))
            {
                await App.ShowMessageAsync(VMStrings.AddressAlreadySaved, VMStrings.AlreadySaved);
                return false;
            }

            IsBusy = true;
            try
            {
                bool added = await UserDataManager.AddAddressAsync(address);
                if (added)
                {
                    await LoadAddressesAsync();
                    ResetNewAddressFields();
                }
                return added;
            }
            finally
            {
                IsBusy = false;
            }
        }

        static int? ToNativeInt(double? value, UnitInfo unit, Units nativeUnit)
        {
            return value.HasValue ? (int)Math.Round(Conversion.UnitConvert(value.Value, unit.UnitEnum, nativeUnit), 0) : (int?)null;
        }

        /// <summary>
        /// Saves an edited address; its values are in the display units, so a copy converted back
        /// to native units is what gets stored.
        /// </summary>
        public async Task<bool> UpdateAddressAsync(UnitConvertedSavedAddress address)
        {
            ValidationErrors.Clear();
            if (address == null) return false;
            if (CheckEditAddressNumericFieldsValid != null && !CheckEditAddressNumericFieldsValid())
            {
                ValidationErrors.Add(App.AppStrings.Errors.Invalid);
                StartShowPopup?.Invoke(this, new PopupEventArgs(PopupEventArgsTarget.SavedAddressValidationErrors));
                return false;
            }

            IsBusy = true;
            try
            {
                var native = address.Clone();
                native.SetUnits(UnitsManager.RCloudNativeUnits);
                await UserDataManager.UpdateAddressAsync(native.ToDisplayableSavedAddress());
                await LoadAddressesAsync();
                return true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task DeleteUserAddressAsync(UnitConvertedSavedAddress address)
        {
            if (address == null) return;
            IsBusy = true;
            try
            {
                if (await UserDataManager.RemoveAddressAsync(address.ToDisplayableSavedAddress()))
                {
                    EditSavedAddress = null;
                    await LoadAddressesAsync();
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void ResetNewAddressFields()
        {
            NewAddressName = NewAddressAddress = NewAddressAddress2 = NewAddressSuiteNumber = NewAddressCity = NewAddressState = NewAddressZipCode = NewAddressCountry = null;
            NewAddressFloorArea = NewAddressElevation = NewAddressVolume = NewAddressYearBuilt = null;
            NewAddressEnvelopeSurfaceArea = null;
        }
        #endregion

        public void SelectedUnitsChanged(UnitSet originalSet, UnitSet targetSet)
        {
            foreach (var address in MyAddresses) address.SetUnits(targetSet);
            EditSavedAddress?.SetUnits(targetSet);
            RaisePropertyChanged(nameof(ElevationHeaderText));
            RaisePropertyChanged(nameof(FloorAreaHeaderText));
            RaisePropertyChanged(nameof(VolumeHeaderText));
            RaisePropertyChanged(nameof(EnvelopeSurfaceAreaText));
        }

        /// <summary>
        /// Runs off the UI thread on sign-out, so the lists are cleared there.
        /// </summary>
        public void Reset()
        {
            TechnicianName = TechnicianEmail = TechnicianCompanyName = null;
            EditDoorFan = null;
            EditSavedAddress = null;
            ValidationErrors.Clear();
            ResetNewDoorFanFields();
            ResetNewAddressFields();
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                MyDoorFans.Clear();
                MyAddresses.Clear();
            });
        }
    }
}
