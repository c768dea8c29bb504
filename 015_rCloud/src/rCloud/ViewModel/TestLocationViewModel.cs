using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using BingMapsVerification;
using CommonCalcApp;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MvvmLightAppCompat.Threading;
using Newtonsoft.Json;
using PeldaRel;
using RalraRio.DTO;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Displayable;
using rCloud.Model;
using rCloud.Services;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloudMobile.Droid;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;
using ZennoLia;

namespace rCloud.ViewModel
{
    /// <summary>
    /// The test location of a new test: address, building, conditions and the tester's GPS fix.
    /// It validates them, verifies the address online, fetches the weather, keeps saved
    /// addresses, and hands the location to TestDataManager. Values are held in the current
    /// display units; TestManagerSetLocation converts them to the native units (ft, sq ft, cu ft,
    /// °F, mph).
    /// </summary>
    public class TestLocationViewModel : ViewModelBase
    {
        const string CLASSNAME = "TestLocationViewModel";
        const string UnitedStates = "United States";

        public enum AutoTestLocationType
        {
            NewLocation,
            Preloaded
        }

        IRcloudMobileServiceClient _azureService;
        IRcloudNavigationService _navigationService;
        ISelsatoGeoCodingAndWeatherService _locationService;
        List<BuildingType> _buildingTypeList = new List<BuildingType>();

        static readonly List<string> _statesList = new List<string>
        {
            "Alabama", "Alaska", "Arizona", "Arkansas", "California", "Colorado", "Connecticut", "Delaware", "District of Columbia",
            "Florida", "Georgia", "Hawaii", "Idaho", "Illinois", "Indiana", "Iowa", "Kansas", "Kentucky", "Louisiana", "Maine",
            "Maryland", "Massachusetts", "Michigan", "Minnesota", "Mississippi", "Missouri", "Montana", "Nebraska", "Nevada",
            "New Hampshire", "New Jersey", "New Mexico", "New York", "North Carolina", "North Dakota", "Ohio", "Oklahoma", "Oregon",
            "Pennsylvania", "Rhode Island", "South Carolina", "South Dakota", "Tennessee", "Texas", "Utah", "Vermont", "Virginia",
            "Washington", "West Virginia", "Wisconsin", "Wyoming"
        };

        static readonly List<string> _countriesList = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
            .Select(c => new RegionInfo(c.Name).EnglishName).Distinct().OrderBy(n => n).ToList();

        [JsonIgnore]
        [XmlIgnore]
        public TestLocationStrings VMStrings => App.AppStrings.TestLocation;

        public event EventHandler<PopupEventArgs> StartShowPopup;

        #region State
        AutoTestLocationType _testLocationType;
        public AutoTestLocationType TestLocationType { get => _testLocationType; set => Set(ref _testLocationType, value); }

        UnitConvertedTestLocation _preloadedLocation;
        /// <summary>
        /// A location picked from the main page; its values fill the fields.
        /// </summary>
        public UnitConvertedTestLocation PreloadedLocation
        {
            get => _preloadedLocation;
            set
            {
                if (Set(ref _preloadedLocation, value) && value != null)
                {
                    FillFromTestLocation(value, value.UnitConvertedElevation, value.UnitConvertedFloorArea, value.UnitConvertedVolume, value.UnitConvertedEnvelopeArea);
                }
            }
        }

        string _locationAddressNumber, _locationStreetName, _locationAddress2, _locationSuiteNumber, _locationCity, _locationState, _locationZip, _locationCountry = UnitedStates;
        public string LocationAddressNumber { get => _locationAddressNumber; set => Set(ref _locationAddressNumber, value); }
        public string LocationStreetName { get => _locationStreetName; set => Set(ref _locationStreetName, value); }
        public string LocationAddress2 { get => _locationAddress2; set => Set(ref _locationAddress2, value); }
        public string LocationSuiteNumber { get => _locationSuiteNumber; set => Set(ref _locationSuiteNumber, value); }
        public string LocationCity { get => _locationCity; set => Set(ref _locationCity, value); }
        public string LocationState { get => _locationState; set => Set(ref _locationState, value); }
        public string LocationZip { get => _locationZip; set => Set(ref _locationZip, value); }
        public string LocationCountry { get => _locationCountry; set => Set(ref _locationCountry, value); }

        bool _locationIsNewConstruction;
        public bool LocationIsNewConstruction { get => _locationIsNewConstruction; set => Set(ref _locationIsNewConstruction, value); }

        string _locationElevation, _locationFloorArea, _locationVolume, _locationYearBuilt, _locationEnvelopeSurfaceArea, _locationBuildingType;
        public string LocationElevation { get => _locationElevation; set => Set(ref _locationElevation, value); }
        public string LocationFloorArea { get => _locationFloorArea; set => Set(ref _locationFloorArea, value); }
        public string LocationVolume { get => _locationVolume; set => Set(ref _locationVolume, value); }
        public string LocationYearBuilt { get => _locationYearBuilt; set => Set(ref _locationYearBuilt, value); }
        public string LocationEnvelopeSurfaceArea { get => _locationEnvelopeSurfaceArea; set => Set(ref _locationEnvelopeSurfaceArea, value); }
        public string LocationBuildingType { get => _locationBuildingType; set => Set(ref _locationBuildingType, value); }

        string _locationIndoorTemp, _locationOutdoorTemp, _locationWindSpeed, _locationAtmosphericPressure;
        public string LocationIndoorTemp { get => _locationIndoorTemp; set => Set(ref _locationIndoorTemp, value); }
        public string LocationOutdoorTemp { get => _locationOutdoorTemp; set => Set(ref _locationOutdoorTemp, value); }
        public string LocationWindSpeed { get => _locationWindSpeed; set => Set(ref _locationWindSpeed, value); }
        /// <summary>
        /// Atmospheric pressure in kPa, the unit the test stores.
        /// </summary>
        public string LocationAtmosphericPressure { get => _locationAtmosphericPressure; set => Set(ref _locationAtmosphericPressure, value); }

        bool _weatherDataLoaded;
        public bool WeatherDataLoaded { get => _weatherDataLoaded; set => Set(ref _weatherDataLoaded, value); }

        UnitConvertedFoundLocation _foundLocation;
        public UnitConvertedFoundLocation FoundLocation { get => _foundLocation; set => Set(ref _foundLocation, value); }

        string _locationImageUri;
        public string LocationImageUri { get => _locationImageUri; set => Set(ref _locationImageUri, value); }

        UnitConvertedGeoPosition _validatedPosition;
        public UnitConvertedGeoPosition ValidatedPosition { get => _validatedPosition; set => Set(ref _validatedPosition, value); }

        double _validatedPositionVerifiedLocationDistance = -1;
        public double ValidatedPositionVerifiedLocationDistance { get => _validatedPositionVerifiedLocationDistance; set => Set(ref _validatedPositionVerifiedLocationDistance, value); }

        Uri _gpsLocationMapUri;
        public Uri GPSLocationMapUri { get => _gpsLocationMapUri; set => Set(ref _gpsLocationMapUri, value); }

        bool _isDataValidated;
        public bool IsDataValidated { get => _isDataValidated; set => Set(ref _isDataValidated, value); }
        #endregion

        #region Screen-only state
        [JsonIgnore]
        [XmlIgnore]
        public IEnumerable<string> BuildingTypes => _buildingTypeList.Select(b => b.Name);

        [JsonIgnore]
        [XmlIgnore]
        public List<string> CountriesList => _countriesList;

        [JsonIgnore]
        [XmlIgnore]
        public List<string> StatesList => _statesList;

        [JsonIgnore]
        [XmlIgnore]
        public ObservableCollection<UnitConvertedSavedAddress> SavedAddresses { get; } = new ObservableCollection<UnitConvertedSavedAddress>();

        UnitConvertedSavedAddress _selectedSavedAddress;
        [JsonIgnore]
        [XmlIgnore]
        public UnitConvertedSavedAddress SelectedSavedAddress
        {
            get => _selectedSavedAddress;
            set
            {
                if (Set(ref _selectedSavedAddress, value) && value != null && value.Id != DisplayableSavedAddress.None.Id)
                {
                    FillFromSavedAddress(value);
                }
            }
        }

        [JsonIgnore]
        [XmlIgnore]
        public List<string> ValidationErrors { get; } = new List<string>();
        // Each group's errors are worked out when read, so the location screen's rows are current
        // when one of its parts closes.
        [JsonIgnore]
        [XmlIgnore]
        public List<string> AddressValidationErrors => !LocationIsNewConstruction && !AddressFieldsValid
            ? new List<string> { VMStrings.YouMustEnterStreetCityZipCountry } : new List<string>();
        [JsonIgnore]
        [XmlIgnore]
        public List<string> BuildingValidationErrors
        {
            get
            {
                var errors = new List<string>();
                if (!IsNumber(LocationElevation, false, true))
                {
                    errors.Add(VMStrings.OneParameter.ElevationUnits(UnitsManager.CurrentUnitSet.LinearUnit.Display));
                }
                if (!IsNumber(LocationFloorArea, true, false))
                {
                    errors.Add(VMStrings.OneParameter.FloorAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display));
                }
                if (!IsNumber(LocationVolume, true, false))
                {
                    errors.Add(VMStrings.OneParameter.VolumeUnits(UnitsManager.CurrentUnitSet.CubicUnit.Display));
                }
                if (!IsNumber(LocationEnvelopeSurfaceArea, false, true))
                {
                    errors.Add(VMStrings.OneParameter.EnvelopeAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display));
                }
                return errors;
            }
        }
        [JsonIgnore]
        [XmlIgnore]
        public List<string> ConditionsValidationErrors
        {
            get
            {
                var errors = new List<string>();
                if (!IsNumber(LocationIndoorTemp, true, true))
                {
                    errors.Add(InsideTemperatureHeader);
                }
                if (!IsNumber(LocationOutdoorTemp, true, true))
                {
                    errors.Add(OutsideTemperatureHeader);
                }
                if (!IsNumber(LocationWindSpeed, false, false))
                {
                    errors.Add(WindSpeedHeader);
                }
                if (!IsNumber(LocationAtmosphericPressure, false, false))
                {
                    errors.Add(AtmosphericPressureHeader);
                }
                return errors;
            }
        }
        [JsonIgnore]
        [XmlIgnore]
        public List<string> GpsValidationErrors { get; } = new List<string>();

        [JsonIgnore]
        [XmlIgnore]
        public bool AddressFieldsValid => !string.IsNullOrWhiteSpace(LocationStreetName) && !string.IsNullOrWhiteSpace(LocationCity)
                                          && !string.IsNullOrWhiteSpace(LocationZip) && !string.IsNullOrWhiteSpace(LocationCountry);

        [JsonIgnore]
        [XmlIgnore]
        public string FormattedAddress => FoundLocation?.Location?.Address?.FormattedAddress
                                          ?? AddressHelper.DisplayFullAddress(LocationSuiteNumber, StreetAddress, LocationAddress2, LocationCity, LocationState, LocationZip);

        bool _validationInProgress;
        [JsonIgnore]
        [XmlIgnore]
        public bool ValidationInProgress { get => _validationInProgress; set => Set(ref _validationInProgress, value); }

        [JsonIgnore]
        [XmlIgnore]
        public bool OnlineLookupEnabled => App.IsOnline;

        [JsonIgnore]
        [XmlIgnore]
        public string InsideTemperatureHeader => VMStrings.OneParameter.InsideTempUnits(UnitsManager.CurrentUnitSet.TemperatureUnit.Display);
        [JsonIgnore]
        [XmlIgnore]
        public string OutsideTemperatureHeader => VMStrings.OneParameter.OutsideTempUnits(UnitsManager.CurrentUnitSet.TemperatureUnit.Display);
        [JsonIgnore]
        [XmlIgnore]
        public string WindSpeedHeader => VMStrings.OneParameter.WindSpeedUnits(UnitsManager.CurrentUnitSet.VelocityUnit.Display);
        [JsonIgnore]
        [XmlIgnore]
        public string AtmosphericPressureHeader => $"{VMStrings.BarometricPressure} (kPa)";

        [JsonIgnore]
        [XmlIgnore]
        public RelayCommand GoToNextPageCommand { get; }
        [JsonIgnore]
        [XmlIgnore]
        public RelayCommand GoToTemplateSelectionLastPageCommand { get; }
        [JsonIgnore]
        [XmlIgnore]
        public RelayCommand ClearFoundLocationCommand { get; }
        [JsonIgnore]
        [XmlIgnore]
        public RelayCommand ClearValidatedPositionCommand { get; }
        #endregion

        string StreetAddress => $"{LocationAddressNumber} {LocationStreetName}".Trim();
        static NumberFormatInfo NumberFormat => TranslationManager.CurrentCulture.NumberFormat;
        static bool LockedByTestStart => App.Locator.AutoTest.AutoTestStarted;

        public TestLocationViewModel(IRcloudMobileServiceClient azureService, IRcloudNavigationService navigationService, ISelsatoGeoCodingAndWeatherService locationService)
        {
            _azureService = azureService;
            _navigationService = navigationService;
            _locationService = locationService;

            GoToNextPageCommand = new RelayCommand(GoToNextPage);
            GoToTemplateSelectionLastPageCommand = new RelayCommand(GoToTemplateSelectionLastPage);
            ClearFoundLocationCommand = new RelayCommand(() => FoundLocation = null);
            ClearValidatedPositionCommand = new RelayCommand(() =>
            {
                ValidatedPosition = null;
                ValidatedPositionVerifiedLocationDistance = -1;
                GPSLocationMapUri = null;
            });

            Messenger.Default.Register<UserSettingsAddressesUpdatedMessage>(this, async msg => await LoadSavedAddressesAsync());
        }

        #region Navigation
        public void GoToTestLocationPage()
        {
            _navigationService.NavigateTo(TestLocationType == AutoTestLocationType.Preloaded ? "AutoTestLocationPreload" : "AutoTestNewLocation");
        }

        /// <summary>
        /// Exhaust fan templates skip the template parameters page, so going back from here goes
        /// to the test points page for them.
        /// </summary>
        private void GoToTemplateSelectionLastPage()
        {
            var template = App.Locator.TestSetup.AutoTestTemplate;
            _navigationService.NavigateTo(template?.EnclosureType == EnclosureType.ExhaustFan ? "NewTestTemplatePoints" : "NewTestTemplateParameters");
        }

        private void GoToNextPage()
        {
            ValidateData();
            if (!IsDataValidated)
            {
                StartShowPopup?.Invoke(this, new PopupEventArgs(TestLocationType == AutoTestLocationType.Preloaded
                    ? PopupEventArgsTarget.PreloadLocationValidationErrors
                    : LocationIsNewConstruction ? PopupEventArgsTarget.NewConstLocationValidationErrors : PopupEventArgsTarget.LocationValidationErrors));
                return;
            }

            // Once the test has started the location handed over before stays as it is.
            if (!LockedByTestStart)
            {
                TestManagerSetLocation();
            }

            _navigationService.NavigateTo(App.Locator.TestSetup.AutoTestTemplate?.DoComplianceRequirementsPreTest == true
                ? "ComplianceChecklist" : "AutoTestEquipmentSetup");
        }

        public async void OnTestLocationViewLoaded()
        {
            RaisePropertyChanged(nameof(OnlineLookupEnabled));
            await LoadBuildingTypesAsync();
            await LoadSavedAddressesAsync();
        }
        #endregion

        #region Validation
        /// <summary>
        /// Checks each group of fields; the location is valid when no group has an error.
        /// </summary>
        public void ValidateData()
        {
            ValidationErrors.Clear();
            GpsValidationErrors.Clear();

            ValidationErrors.AddRange(AddressValidationErrors.Concat(BuildingValidationErrors).Concat(ConditionsValidationErrors).Concat(GpsValidationErrors));
            IsDataValidated = ValidationErrors.Count == 0;
            RaisePropertyChanged(nameof(ValidationErrors));
        }

        /// <summary>
        /// A blank value passes unless required; a value must parse, and be above zero unless
        /// negatives are allowed (elevation, temperatures).
        /// </summary>
        static bool IsNumber(string value, bool required, bool allowNegative)
        {
            if (string.IsNullOrWhiteSpace(value) || value == App.AppStrings.TestLocation.NotAvailable)
            {
                return !required;
            }
            return double.TryParse(value, NumberStyles.Number, NumberFormat, out double number) && (allowNegative || number > 0);
        }

        static double? ParseOrNull(string value)
        {
            return double.TryParse(value, NumberStyles.Number, NumberFormat, out double number) ? number : (double?)null;
        }

        static string Display(double? value) => value?.ToString("0.##", NumberFormat) ?? string.Empty;

        static double? ToNative(string value, UnitInfo unit, Units nativeUnit)
        {
            double? number = ParseOrNull(value);
            return number.HasValue ? Conversion.UnitConvert(number.Value, unit.UnitEnum, nativeUnit) : (double?)null;
        }
        #endregion

        #region Setting dimensions from the template parameters page
        public void SetLocationFloorArea(double floorArea, Units units)
        {
            LocationFloorArea = Display(Conversion.UnitConvert(floorArea, units, UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum));
        }

        public void SetLocationEnvelopeArea(double envelopeArea, Units units)
        {
            LocationEnvelopeSurfaceArea = Display(Conversion.UnitConvert(envelopeArea, units, UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum));
        }

        public void SetLocationVolume(double volume, Units units)
        {
            LocationVolume = Display(Conversion.UnitConvert(volume, units, UnitsManager.CurrentUnitSet.CubicUnit.UnitEnum));
        }
        #endregion

        #region Handing the location to the test
        /// <summary>
        /// Builds the test's location, conditions and GPS fix in native units and gives them to
        /// TestDataManager.
        /// </summary>
        public void TestManagerSetLocation()
        {
            App.LogDebugMessage($"{CLASSNAME}.TestManagerSetLocation()");
            UnitSet units = UnitsManager.CurrentUnitSet;
            double[] coordinates = FoundLocation?.Location?.Point?.Coordinates;
            var location = new TestLocation
            {
                Id = TestLocationType == AutoTestLocationType.Preloaded ? PreloadedLocation?.Id : null,
                Address1 = StreetAddress,
                Address2 = LocationAddress2,
                SuiteNumber = LocationSuiteNumber,
                City = LocationCity,
                State = LocationState,
                Zip = LocationZip,
                Country = LocationCountry,
                IsNewConstruction = LocationIsNewConstruction,
                VerifiedAddress = FoundLocation?.Location?.Address?.FormattedAddress ?? PreloadedLocation?.VerifiedAddress,
                MapImageUrl = FoundLocation?.ImageUri ?? LocationImageUri,
                Lat = coordinates?.Length > 1 ? coordinates[0] : PreloadedLocation?.Lat,
                Long = coordinates?.Length > 1 ? coordinates[1] : PreloadedLocation?.Long,
                BuildingTypeId = _buildingTypeList.FirstOrDefault(b => b.Name == LocationBuildingType)?.Id ?? PreloadedLocation?.BuildingTypeId,
                Elevation = (int?)ToNative(LocationElevation, units.LinearUnit, Units.Feet).Map(Math.Round),
                SquareFootage = ToNative(LocationFloorArea, units.SquareInputUnit, Units.SquareFeet) ?? 0,
                Volume = ToNative(LocationVolume, units.CubicUnit, Units.CubicFeet) ?? 0,
                EnvelopeArea = ToNative(LocationEnvelopeSurfaceArea, units.SquareInputUnit, Units.SquareFeet),
                YearBuilt = int.TryParse(LocationYearBuilt, out int year) ? year : (int?)null
            };
            TestDataManager.SetTestLocation(location);

            TestDataManager.SetTestConditions(new LocationConditions(
                ToNative(LocationIndoorTemp, units.TemperatureUnit, Units.Fahrenheit) ?? 0,
                ToNative(LocationOutdoorTemp, units.TemperatureUnit, Units.Fahrenheit) ?? 0,
                ToNative(LocationWindSpeed, units.VelocityUnit, Units.MilesPerHour),
                ParseOrNull(LocationAtmosphericPressure)));

            if (ValidatedPosition?.Latitude != null && ValidatedPosition.Longitude != null)
            {
                TestDataManager.SetTestGpsLocation(ValidatedPosition.Latitude.Value, ValidatedPosition.Longitude.Value,
                    Conversion.UnitConvert(ValidatedPosition.Accuracy, ValidatedPosition.LinearUnit.UnitEnum, Units.Meters));
            }
            else
            {
                TestDataManager.ClearTestGpsLocation();
            }
        }

        /// <summary>
        /// Fills the location from an app-to-app request (imperial unless it says metric) and
        /// validates it.
        /// </summary>
        public async Task<bool> CreateFromIncomingTestDataAsync(AppToAppDTO data)
        {
            if (data == null)
            {
                return false;
            }

            UnitSet units = UnitsManager.CurrentUnitSet;
            bool metric = data.UseMetricUnits == true;
            Func<double?, Units, Units, UnitInfo, string> convert = (value, metricUnit, imperialUnit, target) =>
                value.HasValue ? Display(Conversion.UnitConvert(value.Value, metric ? metricUnit : imperialUnit, target.UnitEnum)) : string.Empty;

            LocationStreetName = data.Address1;
            LocationAddressNumber = string.Empty;
            LocationAddress2 = data.Address2;
            LocationCity = data.City;
            LocationState = data.State;
            LocationZip = data.Zip;
            LocationCountry = data.Country;
            LocationIsNewConstruction = data.IsNewConstruction == true;
            LocationFloorArea = convert(data.FloorArea, Units.SquareMeters, Units.SquareFeet, units.SquareInputUnit);
            LocationVolume = convert(data.Volume, Units.CubicMeters, Units.CubicFeet, units.CubicUnit);
            LocationYearBuilt = data.YearBuilt?.ToString();
            LocationIndoorTemp = convert(data.IndoorTemp, Units.Celsius, Units.Fahrenheit, units.TemperatureUnit);
            LocationOutdoorTemp = convert(data.OutdoorTemp, Units.Celsius, Units.Fahrenheit, units.TemperatureUnit);

            await LoadBuildingTypesAsync();
            LocationBuildingType = _buildingTypeList.FirstOrDefault(b => data.BuildingType != null && b.Id == ((int)data.BuildingType).ToString())?.Name ?? LocationBuildingType;

            ValidateData();
            return IsDataValidated;
        }
        #endregion

        #region Online lookups
        /// <summary>
        /// Looks the entered address up online; a found address fills the building values it has.
        /// </summary>
        public async Task VerifyLocationAddressAsync(bool keepGoing, bool logWarnings)
        {
            if (!App.IsOnline || ValidationInProgress)
            {
                return;
            }

            ValidationInProgress = true;
            try
            {
                FoundLocation found = await _locationService.FindLocationByAddressAsync(StreetAddress, LocationCity, LocationState, LocationZip,
                    LocationCountry, LocationSuiteNumber, LocationAddress2, BingMapsResponseConfidence.Medium);
                if (found != null && found.IsAddressVerified)
                {
                    FoundLocation = new UnitConvertedFoundLocation(found, UnitsManager.CurrentUnitSet);
                    LocationImageUri = FoundLocation.ImageUri;
                    FillIfEmpty(ref _locationElevation, FoundLocation.Elevation, nameof(LocationElevation));
                    FillIfEmpty(ref _locationFloorArea, FoundLocation.SquareFootage, nameof(LocationFloorArea));
                    FillIfEmpty(ref _locationVolume, FoundLocation.Volume, nameof(LocationVolume));
                    FillIfEmpty(ref _locationYearBuilt, FoundLocation.YearBuilt, nameof(LocationYearBuilt));
                }
                else
                {
                    FoundLocation = null;
                    if (logWarnings)
                    {
                        await App.ShowMessageAsync(LocationIsNewConstruction ? VMStrings.AddressNotFoundNewConstruction : VMStrings.UnableToVerifyAddress,
                            VMStrings.Address);
                    }
                }
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME}.VerifyLocationAddressAsync - Exception caught: {e.Message}");
            }
            finally
            {
                ValidationInProgress = false;
            }
        }

        void FillIfEmpty(ref string field, int value, string propertyName)
        {
            if (string.IsNullOrWhiteSpace(field) && value > 0)
            {
                field = value.ToString(NumberFormat);
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Current weather for the tester's fix, else the verified coordinates, else the zip code.
        /// </summary>
        public async Task GetLocationWeatherDataAsync()
        {
            if (!App.IsOnline)
            {
                return;
            }

            WeatherDataLoaded = false;
            IGeoPosition geoPosition = null;
            double[] coordinates = FoundLocation?.Location?.Point?.Coordinates;
            if (ValidatedPosition?.HasCoordinates == true)
            {
                geoPosition = ValidatedPosition;
            }
            else if (coordinates?.Length > 1)
            {
                geoPosition = new GeoPositionBase { Latitude = coordinates[0], Longitude = coordinates[1] };
            }
            else if (PreloadedLocation?.Lat != null && PreloadedLocation.Long != null)
            {
                geoPosition = new GeoPositionBase { Latitude = PreloadedLocation.Lat, Longitude = PreloadedLocation.Long };
            }

            IEnvironmentalConditions conditions = null;
            try
            {
                if (geoPosition != null)
                {
                    conditions = await _locationService.GetCurrentWeatherConditionsForLocationAsync(geoPosition);
                }
                else if (!string.IsNullOrEmpty(LocationZip))
                {
                    conditions = await _locationService.GetCurrentWeatherConditionsForZipcodeAsync(LocationZip);
                }
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME}.GetLocationWeatherDataAsync - Exception caught: {e.Message}");
            }

            if (conditions != null)
            {
                UnitSet units = UnitsManager.CurrentUnitSet;
                LocationOutdoorTemp = Display(Math.Round(Conversion.UnitConvert(conditions.OutdoorTempF, Units.Fahrenheit, units.TemperatureUnit.UnitEnum), 0));
                LocationWindSpeed = Display(Math.Round(Conversion.UnitConvert(conditions.WindSpeedMph, Units.MilesPerHour, units.VelocityUnit.UnitEnum), 0));
                LocationAtmosphericPressure = Display(Math.Round(conditions.AtmosphericPressurekPa, 2));
                WeatherDataLoaded = true;
            }
        }

        /// <summary>
        /// Takes a GPS fix for the tester and, when asked, compares it with the verified address.
        /// </summary>
        public async Task TryGPSValidateLocationAsync(bool useMetadataAddress)
        {
            if (LockedByTestStart)
            {
                return;
            }

            Xamarin.Essentials.Location location = await TryGetDeviceLocationAsync();
            if (location == null)
            {
                await App.ShowMessageAsync(VMStrings.UnableToGetLocationCheckSettings, VMStrings.GPS);
                return;
            }

            UnitSet units = UnitsManager.CurrentUnitSet;
            ValidatedPosition = new UnitConvertedGeoPosition(location, units.LinearUnit, units.VelocityUnit);
            GPSLocationMapUri = new Uri(_locationService.ReturnStaticMapUri(location.Latitude, location.Longitude));

            double[] coordinates = FoundLocation?.Location?.Point?.Coordinates;
            if (useMetadataAddress && coordinates?.Length > 1)
            {
                var address = new GeoPositionBase { Latitude = coordinates[0], Longitude = coordinates[1] };
                ValidatedPositionVerifiedLocationDistance = Math.Round(Conversion.UnitConvert(
                    GeoPositionBase.GetDistanceBetweenPoints(ValidatedPosition, address), Units.Meters, units.LinearUnit.UnitEnum), 0);
            }
        }

        /// <summary>
        /// Fills the address from the tester's GPS fix.
        /// </summary>
        public async Task GPSPopulateAddressAsync(bool overwrite, bool logWarnings)
        {
            Xamarin.Essentials.Location location = await TryGetDeviceLocationAsync();
            if (location == null || !App.IsOnline)
            {
                if (logWarnings)
                {
                    await App.ShowMessageAsync(location == null ? VMStrings.UnableToGetLocationCheckSettings : VMStrings.InternetConnectionRequiredTryAgain, VMStrings.GPS);
                }
                return;
            }

            ValidationInProgress = true;
            try
            {
                var position = new GeoPositionBase { Latitude = location.Latitude, Longitude = location.Longitude };
                FoundLocation found = await _locationService.FindLocationByGeopositionAsync(position, BingMapsResponseConfidence.Medium);
                Address address = found?.Location?.Address;
                if (address != null && (overwrite || string.IsNullOrWhiteSpace(LocationStreetName)))
                {
                    LocationAddressNumber = string.Empty;
                    LocationStreetName = address.AddressLine;
                    LocationCity = address.Locality;
                    LocationState = address.AdminDistrict;
                    LocationZip = address.PostalCode;
                    LocationCountry = address.CountryRegion;
                    FoundLocation = new UnitConvertedFoundLocation(found, UnitsManager.CurrentUnitSet);
                }
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME}.GPSPopulateAddressAsync - Exception caught: {e.Message}");
            }
            finally
            {
                ValidationInProgress = false;
            }
        }

        public Task GPSAutoPopulateAsync()
        {
            return GPSPopulateAddressAsync(false, false);
        }

        static async Task<Xamarin.Essentials.Location> TryGetDeviceLocationAsync()
        {
            try
            {
                return await Xamarin.Essentials.Geolocation.GetLocationAsync(
                    new Xamarin.Essentials.GeolocationRequest(Xamarin.Essentials.GeolocationAccuracy.Best, TimeSpan.FromSeconds(30)));
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME}.TryGetDeviceLocationAsync - Exception caught: {e.Message}");
                return null;
            }
        }
        #endregion

        #region Saved addresses
        async Task LoadBuildingTypesAsync()
        {
            try
            {
                _buildingTypeList = await UserDataManager.GetBuildingTypesAsync() ?? new List<BuildingType>();
                RaisePropertyChanged(nameof(BuildingTypes));
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME}.LoadBuildingTypesAsync - Exception caught: {e.Message}");
            }
        }

        async Task LoadSavedAddressesAsync()
        {
            List<DisplayableSavedAddress> addresses = await UserDataManager.GetSavedAddressesAsync();
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                SavedAddresses.Clear();
                SavedAddresses.Add(UnitConvertedSavedAddress.None);
                foreach (var address in addresses ?? new List<DisplayableSavedAddress>())
                {
                    SavedAddresses.Add(new UnitConvertedSavedAddress(address, UnitsManager.CurrentUnitSet));
                }
            });
        }

        /// <summary>
        /// Saves the entered address (with its building values in native units) under the given
        /// name, or updates the saved one that matches it.
        /// </summary>
        public async Task SaveAddressAsync(string name)
        {
            UnitSet units = UnitsManager.CurrentUnitSet;
            var address = new DisplayableSavedAddress
            {
                Name = string.IsNullOrWhiteSpace(name) ? StreetAddress : name,
                Address = StreetAddress,
                Address2 = LocationAddress2,
                SuiteNumber = LocationSuiteNumber,
                City = LocationCity,
                State = LocationState,
                Zipcode = LocationZip,
                Country = LocationCountry,
                ElevationFt = (int?)ToNative(LocationElevation, units.LinearUnit, Units.Feet).Map(Math.Round),
                FloorAreaSqFt = (int?)ToNative(LocationFloorArea, units.SquareInputUnit, Units.SquareFeet).Map(Math.Round),
                VolumeCuFt = (int?)ToNative(LocationVolume, units.CubicUnit, Units.CubicFeet).Map(Math.Round),
                EnvelopeSurfaceAreaSqFt = ToNative(LocationEnvelopeSurfaceArea, units.SquareInputUnit, Units.SquareFeet),
                YearBuilt = int.TryParse(LocationYearBuilt, out int year) ? year : (int?)null,
                TechnicianId = UserDataManager.Instance.CurrentUserTechnician?.Id
            };

            DisplayableSavedAddress match = await UserDataManager.FindAddressMatchAsync(address);
            bool saved = true;
            if (match != null)
            {
                address.Id = match.Id;
                address.Version = match.Version;
                await UserDataManager.UpdateAddressAsync(address);
            }
            else
            {
                saved = await UserDataManager.AddAddressAsync(address);
            }

            if (saved)
            {
                StartShowPopup?.Invoke(this, new PopupEventArgs(PopupEventArgsTarget.AddressSavedPopup));
            }
            else
            {
                await App.ShowMessageAsync(VMStrings.AddressSaveError, VMStrings.MySavedAddresses);
            }
        }

        void FillFromSavedAddress(UnitConvertedSavedAddress address)
        {
            LocationAddressNumber = string.Empty;
            LocationStreetName = address.Address;
            LocationAddress2 = address.Address2;
            LocationSuiteNumber = address.SuiteNumber;
            LocationCity = address.City;
            LocationState = address.State;
            LocationZip = address.Zipcode;
            LocationCountry = address.Country;
            LocationElevation = Display(address.ElevationFt);
            LocationFloorArea = Display(address.FloorAreaSqFt);
            LocationVolume = Display(address.VolumeCuFt);
            LocationEnvelopeSurfaceArea = Display(address.EnvelopeSurfaceAreaSqFt);
            LocationYearBuilt = address.YearBuilt?.ToString();
            FoundLocation = null;
        }

        void FillFromTestLocation(TestLocation location, double? elevation, double? floorArea, double? volume, double? envelopeArea)
        {
            LocationAddressNumber = string.Empty;
            LocationStreetName = location.Address1;
            LocationAddress2 = location.Address2;
            LocationSuiteNumber = location.SuiteNumber;
            LocationCity = location.City;
            LocationState = location.State;
            LocationZip = location.Zip;
            LocationCountry = location.Country;
            LocationIsNewConstruction = location.IsNewConstruction;
            LocationElevation = Display(elevation);
            LocationFloorArea = Display(floorArea);
            LocationVolume = Display(volume);
            LocationEnvelopeSurfaceArea = Display(envelopeArea);
            LocationYearBuilt = location.YearBuilt?.ToString();
            LocationImageUri = location.MapImageUrl;
            LocationBuildingType = _buildingTypeList.FirstOrDefault(b => b.Id == location.BuildingTypeId)?.Name;
        }
        #endregion

        #region State, strings and units
        /// <summary>
        /// Copies a saved state's values back (the view models are restored by copying
        /// properties).
        /// </summary>
        public Task RestoreStateAsync(TestLocationViewModel savedState)
        {
            if (savedState != null)
            {
                ViewModelLocator.RestoreViewModelFromState(savedState, this);
            }
            return Task.CompletedTask;
        }

        public void ReloadStringProperties()
        {
            RaisePropertyChanged(nameof(VMStrings));
            RaisePropertyChanged(nameof(InsideTemperatureHeader));
            RaisePropertyChanged(nameof(OutsideTemperatureHeader));
            RaisePropertyChanged(nameof(WindSpeedHeader));
            RaisePropertyChanged(nameof(AtmosphericPressureHeader));
        }

        /// <summary>
        /// Converts the entered values from the old display units to the new ones.
        /// </summary>
        public void SelectedUnitsChanged(UnitSet originalSet, UnitSet targetSet)
        {
            Func<string, UnitInfo, UnitInfo, string> convert = (value, from, to) =>
                ParseOrNull(value) is double number ? Display(Math.Round(Conversion.UnitConvert(number, from.UnitEnum, to.UnitEnum), 2)) : value;

            LocationElevation = convert(LocationElevation, originalSet.LinearUnit, targetSet.LinearUnit);
            LocationFloorArea = convert(LocationFloorArea, originalSet.SquareInputUnit, targetSet.SquareInputUnit);
            LocationEnvelopeSurfaceArea = convert(LocationEnvelopeSurfaceArea, originalSet.SquareInputUnit, targetSet.SquareInputUnit);
            LocationVolume = convert(LocationVolume, originalSet.CubicUnit, targetSet.CubicUnit);
            LocationIndoorTemp = convert(LocationIndoorTemp, originalSet.TemperatureUnit, targetSet.TemperatureUnit);
            LocationOutdoorTemp = convert(LocationOutdoorTemp, originalSet.TemperatureUnit, targetSet.TemperatureUnit);
            LocationWindSpeed = convert(LocationWindSpeed, originalSet.VelocityUnit, targetSet.VelocityUnit);
            FoundLocation?.SetUnits(targetSet);
            ValidatedPosition?.SetUnits(targetSet.LinearUnit, targetSet.VelocityUnit);
            ReloadStringProperties();
        }

        public void Reset()
        {
            TestLocationType = AutoTestLocationType.NewLocation;
            _preloadedLocation = null;
            LocationAddressNumber = LocationStreetName = LocationAddress2 = LocationSuiteNumber = LocationCity = LocationState = LocationZip = null;
            LocationCountry = UnitedStates;
            LocationIsNewConstruction = false;
            LocationElevation = LocationFloorArea = LocationVolume = LocationYearBuilt = LocationEnvelopeSurfaceArea = LocationBuildingType = null;
            LocationIndoorTemp = LocationOutdoorTemp = LocationWindSpeed = LocationAtmosphericPressure = null;
            WeatherDataLoaded = false;
            FoundLocation = null;
            LocationImageUri = null;
            ValidatedPosition = null;
            ValidatedPositionVerifiedLocationDistance = -1;
            GPSLocationMapUri = null;
            IsDataValidated = false;
            _selectedSavedAddress = null;
            ValidationErrors.Clear();
            GpsValidationErrors.Clear();
        }
        #endregion
    }

    static class NullableDoubleExtensions
    {
        internal static double? Map(this double? value, Func<double, double> map) => value.HasValue ? map(value.Value) : (double?)null;
    }
}
