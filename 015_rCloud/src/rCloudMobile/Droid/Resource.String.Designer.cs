#pragma warning disable 1591

namespace rCloudMobile.Droid
{
	public partial class Resource
	{
		public partial class String
		{
			public const int A2AAllowTest = 2131689472;

			public const int A2ACancelTest = 2131689473;

			public const int A2ACorruptData = 2131689474;

			public const int A2ACurrentlyBusy = 2131689475;

			public const int A2ACurrentlyRunningATest = 2131689476;

			public const int A2ADifferentUser = 2131689477;

			public const int A2ANotSupported = 2131689478;

			public const int A2APreparingToStartTest = 2131689479;

			public const int A2ASettingUpTest = 2131689480;

			public const int A2ATestRequestReceived = 2131689481;

			public const int A2AWrongUser = 2131689482;

			public const int AFanWithNameAlreadySaved = 2131689484;

			public const int AFanWithSerialAlreadySaved = 2131689485;

			public const int ABTMessage = 2131689483;

			public const int ANewVersionOfRCloudHelpAvailable = 2131689487;

			public const int ANSI_RESNET_ICC_380_2016 = 2131689486;

			public const int APSADDesignConcentrationTable = 2131689488;

			public const int ARangeError = 2131689489;

			public const int ASTMManual = 2131689490;

			public const int ASTMSoftwareVersion = 2131689491;

			public const int ASTM_ABTSoftwareVersion = 2131689492;

			public const int ATTMA = 2131689493;

			public const int ATTMA1DMPBlowerDoorTest = 2131689494;

			public const int ATTMA2DMPBlowerDoorTest = 2131689495;

			public const int ATTMABlowerDoorTest = 2131689496;

			public const int ATTMALodgementTool = 2131689497;

			public const int ATTMAManual = 2131689498;

			public const int Abort = 2131689499;

			public const int AbortPressurePoint = 2131689500;

			public const int About = 2131689501;

			public const int AboutFantestic = 2131689502;

			public const int AboutSelsato = 2131689503;

			public const int Accept = 2131689504;

			public const int AcceptAndSubmit = 2131689505;

			public const int AcceptedDate = 2131689506;

			public const int Account = 2131689507;

			public const int AccountActivatedPasswordSuccessfullyUpdated = 2131689508;

			public const int AccountAlreadyActivated = 2131689509;

			public const int AccountChangesSavedSuccessfully = 2131689510;

			public const int AccountEmailAddressNotFound = 2131689511;

			public const int AccountEquipment = 2131689512;

			public const int AccountHasBeenFrozenBySelsato = 2131689513;

			public const int AccountHasNotBeenActivated = 2131689514;

			public const int AccountManager = 2131689515;

			public const int AccountNotActivated = 2131689516;

			public const int AccountRegistratonSuccessful = 2131689517;

			public const int Accuracy = 2131689518;

			public const int AccuracyAdjustmentFactor = 2131689519;

			public const int AccuracyLevel = 2131689520;

			public const int AccuracyLevelInvalid = 2131689521;

			public const int AccuracyLevelReduced = 2131689522;

			public const int AccuracyLevelStandard = 2131689523;

			public const int AccuracyOfBuildingMeasurements = 2131689524;

			public const int AccuracyOfBuildingMeasurementsEnv = 2131689525;

			public const int AccuracyOfBuildingMeasurementsExplained = 2131689526;

			public const int AccuracyOfBuildingMeasurementsFloor = 2131689527;

			public const int AccuracyOfBuildingMeasurementsRangeError = 2131689528;

			public const int AccuracyOfBuildingMeasurementsVol = 2131689529;

			public const int AccuracyOfBuildingMeasurementsWarning = 2131689530;

			public const int Ach50LessThan = 2131689531;

			public const int Ach50LessThanOrEqualTo = 2131689532;

			public const int AchRefNumLessThan = 2131689533;

			public const int AchRefNumLessThanOrEqualTo = 2131689534;

			public const int AcquiringBaselineReadingN = 2131689535;

			public const int AcquiringBaselineReadingNUnits = 2131689536;

			public const int Actions = 2131689537;

			public const int ActivateAndResetPassword = 2131689538;

			public const int ActivateUserAccount = 2131689539;

			public const int ActivationEmailSentInstructions = 2131689540;

			public const int ActualPa = 2131689541;

			public const int ActualPressureUnits = 2131689542;

			public const int Add = 2131689543;

			public const int AddAdditionalTest = 2131689544;

			public const int AddAdditionalTestExplanation = 2131689545;

			public const int AddBCLATest = 2131689546;

			public const int AddCorrectionFactor = 2131689547;

			public const int AddCreditCard = 2131689548;

			public const int AddDoorFan = 2131689549;

			public const int AddEquipment = 2131689550;

			public const int AddFanLocation = 2131689551;

			public const int AddIPAddress = 2131689552;

			public const int AddLicensing = 2131689553;

			public const int AddLine = 2131689554;

			public const int AddLowerLeaksTest = 2131689555;

			public const int AddNewFan = 2131689556;

			public const int AddNewGauge = 2131689557;

			public const int AddNewRow = 2131689558;

			public const int AddNotesHere = 2131689559;

			public const int AddPhoto = 2131689560;

			public const int AddPhotos = 2131689561;

			public const int AddRCloudLicensingSubscription = 2131689562;

			public const int AddSavedLocation = 2131689563;

			public const int AddTechnicianEmailAddresses = 2131689564;

			public const int AddTechnicianEmailAddressesDetailed = 2131689565;

			public const int AddTechnicians = 2131689566;

			public const int AddToMyAddresses = 2131689567;

			public const int AddUpperLeaksTest = 2131689568;

			public const int AddUsersViewCompanyData = 2131689569;

			public const int AddUsersViewCompanyDataDetailed = 2131689570;

			public const int AddViewers = 2131689571;

			public const int AddingAgentExplanation = 2131689572;

			public const int AddingRequiredDevice = 2131689573;

			public const int AdditionalBuildingInfo = 2131689574;

			public const int AdditionalFiles = 2131689575;

			public const int AdditionalTestParameters = 2131689576;

			public const int AdditionalVentAreaNeeded = 2131689577;

			public const int Address = 2131689578;

			public const int Address1 = 2131689579;

			public const int Address1Tooltip = 2131689580;

			public const int Address2 = 2131689581;

			public const int Address2Tooltip = 2131689582;

			public const int AddressAlreadySaved = 2131689583;

			public const int AddressCityStateEtcRequired = 2131689584;

			public const int AddressCouldntBeVerified = 2131689585;

			public const int AddressError = 2131689586;

			public const int AddressFilter = 2131689587;

			public const int AddressNameOptional = 2131689588;

			public const int AddressNotFoundNewConstruction = 2131689589;

			public const int AddressNumber = 2131689590;

			public const int AddressSaveError = 2131689591;

			public const int AddressSearchResultsForAddress = 2131689592;

			public const int AddressVerified = 2131689593;

			public const int AddressVerifiedQ = 2131689594;

			public const int AdjustTargetHighBaseline = 2131689596;

			public const int AdjustTargetsForHighBaseline = 2131689597;

			public const int AdjustedCFM = 2131689598;

			public const int AdjustedFlow = 2131689599;

			public const int AdjustedFlowNAt50Pa = 2131689600;

			public const int AdjustedFlowNAtRefUnits = 2131689601;

			public const int AdjustmentFactor = 2131689602;

			public const int Addresses = 2131689595;

			public const int Administration = 2131689603;

			public const int AdvancedOptions = 2131689604;

			public const int AdvancedSettings = 2131689605;

			public const int Aerial = 2131689606;

			public const int AerialWithLabels = 2131689607;

			public const int AerosolCalculationInformation = 2131689608;

			public const int AerosolFinalDensityTooltip = 2131689609;

			public const int AerosolFinalMassPerVolumeTooltip = 2131689610;

			public const int AerosolTitleISO = 2131689611;

			public const int AerosolTitleNFPA = 2131689612;

			public const int AerosolTooHighFinalWarning = 2131689613;

			public const int Agent = 2131689614;

			public const int AgentISO = 2131689615;

			public const int AgentInfo = 2131689616;

			public const int AgentInfoISO = 2131689617;

			public const int AgentNFPA = 2131689618;

			public const int AgentQuantityBy = 2131689619;

			public const int AgentQuantityByISO = 2131689620;

			public const int AgentsWithPressureRegulatingValve = 2131689621;

			public const int AgreeExplanation = 2131689622;

			public const int AhuFlowDeteminationMethod = 2131689623;

			public const int AirChangesAt50 = 2131689624;

			public const int AirChangesAtNPa = 2131689625;

			public const int AirChangesAtNPressureUnits = 2131689626;

			public const int AirChangesPerHour = 2131689627;

			public const int AirDensity = 2131689628;

			public const int AirFlow1RefPa = 2131689629;

			public const int AirFlow2RefPa = 2131689630;

			public const int AirFlowAt10PaNL = 2131689631;

			public const int AirFlowAt4 = 2131689632;

			public const int AirFlowAt4FR = 2131689633;

			public const int AirFlowAt50ATTMA = 2131689634;

			public const int AirFlowAt50Pa = 2131689635;

			public const int AirFlowAt50PaFR = 2131689636;

			public const int AirFlowAtNPaISO9972 = 2131689637;

			public const int AirFlowAtSTPMinus75Pa = 2131689638;

			public const int AirFlowAtSTPPlus75Pa = 2131689639;

			public const int AirLeakageReduction = 2131689640;

			public const int AirLeakageTest = 2131689641;

			public const int AirPermeabilityAt50ATTMA = 2131689642;

			public const int AirPermeabilityLessThan = 2131689643;

			public const int AirPermeabilityLessThanOrEqualTo = 2131689644;

			public const int AirPermeabilityQ50 = 2131689645;

			public const int AirPermeabilityTargetInvalid = 2131689646;

			public const int Airflow = 2131689647;

			public const int AllGauges = 2131689648;

			public const int AllItemsMustBeInCompiance = 2131689649;

			public const int AllTests = 2131689650;

			public const int AllTestsUploaded = 2131689651;

			public const int AllowedError = 2131689652;

			public const int AlreadyConnected = 2131689653;

			public const int AlreadyExistsXUserNotAdded = 2131689654;

			public const int AlreadyFPLDataEntered = 2131689655;

			public const int AlreadyHaveLatestParameters = 2131689656;

			public const int AlreadyLoggedInWebsiteUser = 2131689657;

			public const int AlreadySaved = 2131689658;

			public const int Alteration = 2131689659;

			public const int AlterationUsingSmokeTest = 2131689660;

			public const int Amount = 2131689661;

			public const int AmountLeakageForVenting = 2131689662;

			public const int AnAddressWithNameAlreadySaved = 2131689663;

			public const int And = 2131689664;

			public const int AndAdd = 2131689665;

			public const int AnotherUserXLoggedInYDetailed = 2131689666;

			public const int AppInstallPath = 2131689667;

			public const int AppLog = 2131689668;

			public const int AppUpToDate = 2131689669;

			public const int AppUpdateAvailable = 2131689670;

			public const int AppUpdatedPleaseRestart = 2131689671;

			public const int Application = 2131689672;

			public const int ApplicationFlowDirection = 2131689673;

			public const int ApplicationInfo = 2131689674;

			public const int ApplicationName = 2131689675;

			public const int ApplicationTitle = 2131689676;

			public const int Apply = 2131689677;

			public const int ApplyCalibratedFlowFitsQ = 2131689678;

			public const int ApplyUpdatesNowQ = 2131689679;

			public const int AreYouSure = 2131689680;

			public const int AreYouSureCancelTest = 2131689681;

			public const int AreYouSureCreateSet = 2131689682;

			public const int AreYouSureDeleteDoorFan = 2131689683;

			public const int AreYouSureDeleteSet = 2131689684;

			public const int AreYouSureDeleteTest = 2131689685;

			public const int AreYouSureDeleteTests = 2131689686;

			public const int Area = 2131689687;

			public const int AreaLeakage = 2131689688;

			public const int AreaPermeability = 2131689689;

			public const int AreaServedDuctSystemSqFt = 2131689690;

			public const int AreaServedDuctSystemUnits = 2131689691;

			public const int AsNew = 2131689692;

			public const int AskForSupport = 2131689693;

			public const int AssignedTo = 2131689694;

			public const int AssociatedFiles = 2131689695;

			public const int AtPressure = 2131689696;

			public const int AtmosphericPressure = 2131689697;

			public const int AtmosphericPressureTooltip = 2131689698;

			public const int AttachProjectFiles = 2131689699;

			public const int AttachTestFiles = 2131689700;

			public const int Attached = 2131689701;

			public const int AttemptingTargetNPa = 2131689702;

			public const int AuthCodeOrUserIDEmpty = 2131689703;

			public const int AuthenticateAccount = 2131689704;

			public const int AutoDiscoveryWarning = 2131689705;

			public const int AutoHide = 2131689706;

			public const int AutoLoginFailed = 2131689707;

			public const int AutoRepeat = 2131689708;

			public const int AutoRepeatTestStarting = 2131689709;

			public const int AutoRepeatsRemaining = 2131689710;

			public const int AutoSave = 2131689711;

			public const int AutoSaveDone = 2131689712;

			public const int AutoTest = 2131689713;

			public const int AutoTestCancelled = 2131689714;

			public const int AutoTestComplete = 2131689715;

			public const int AutoTestCompleted = 2131689716;

			public const int AutoTestErrorConditionsMissing = 2131689717;

			public const int AutoTestErrorDoorFanSerialMissing = 2131689718;

			public const int AutoTestErrorGaugeNotConnected = 2131689719;

			public const int AutoTestErrorGaugeSerialMissing = 2131689720;

			public const int AutoTestErrorSquareFootageMissing = 2131689721;

			public const int AutoTestErrorTemplageMissing = 2131689722;

			public const int AutoTestErrorTestLocationInfoInvalid = 2131689723;

			public const int AutoTestErrorTestLocationInfoMissing = 2131689724;

			public const int AutoTestErrorUnableToStartTest = 2131689725;

			public const int AutoTestErrorVolumeMissing = 2131689726;

			public const int AutoTestInfo = 2131689727;

			public const int AutoTestSettings = 2131689728;

			public const int AutoTestStepN = 2131689729;

			public const int AutoTestStepN1 = 2131689730;

			public const int AutoTestTimeout = 2131689731;

			public const int AutoTestWithNSteps = 2131689732;

			public const int AutoZeroingGauge = 2131689733;

			public const int AvailableTCPGauges = 2131689734;

			public const int Average = 2131689735;

			public const int AverageAirFlowAt75Pa = 2131689736;

			public const int AverageAirFlowAtPa = 2131689737;

			public const int AverageBarometricPressure = 2131689738;

			public const int AverageBaseline = 2131689739;

			public const int AverageBaselineAbsoluteValueLimitExceeded = 2131689740;

			public const int AverageBaselineUnits = 2131689741;

			public const int AverageBiasPressureFinal = 2131689742;

			public const int AverageBiasPressureInitial = 2131689743;

			public const int AverageCFMPerSqFt75Pa = 2131689744;

			public const int AverageError = 2131689745;

			public const int AverageErrorIsNPa = 2131689746;

			public const int AverageFlowPerAreaAt = 2131689747;

			public const int AveragePressureFinal = 2131689748;

			public const int AveragePressureInitial = 2131689749;

			public const int AverageValues = 2131689750;

			public const int AverageWindSpeed = 2131689751;

			public const int BCLAHoldTime = 2131689752;

			public const int BCLAMixingHoldTime = 2131689753;

			public const int BCLATest = 2131689754;

			public const int BRangeError = 2131689755;

			public const int Back = 2131689756;

			public const int BackDoor = 2131689757;

			public const int BackToSignIn = 2131689758;

			public const int BackgroundDataSyncComplete = 2131689759;

			public const int BackgroundSyncInProgress = 2131689760;

			public const int BackgroundSyncMessageLine1 = 2131689761;

			public const int BackgroundSyncMessageLine2 = 2131689762;

			public const int BackgroundSyncMessageLine3 = 2131689763;

			public const int BackgroundSyncMessageLine4 = 2131689764;

			public const int BadELAInBCLATest = 2131689765;

			public const int BadLowerLeaksTest = 2131689766;

			public const int BadReadingReceived = 2131689767;

			public const int BadUpperLeaksTest = 2131689768;

			public const int BarometricPressure = 2131689769;

			public const int BarometricPressureFrom = 2131689770;

			public const int BarometricRangeError = 2131689771;

			public const int BasedOnNCuFt = 2131689772;

			public const int BasedOnNVolumeUnits = 2131689773;

			public const int Baseline = 2131689774;

			public const int BaselineAvgNRangeNRangeCalcPressureUnits = 2131689775;

			public const int BaselineAvgNpaRangeNPaRangeCalc = 2131689776;

			public const int BaselineBeforeSamples = 2131689777;

			public const int BaselineDuration = 2131689778;

			public const int BaselinePa = 2131689779;

			public const int BaselinePressure = 2131689780;

			public const int BaselinePressureDoesntMeetRequirements = 2131689781;

			public const int BaselinePressureFinal = 2131689782;

			public const int BaselinePressureInitial = 2131689783;

			public const int BaselinePressureMeetsReducedRequirements = 2131689784;

			public const int BaselinePressureTestWarning = 2131689785;

			public const int BaselinePressures = 2131689786;

			public const int BaselineRange = 2131689787;

			public const int BaselineRangeUnits = 2131689788;

			public const int BaselineSample = 2131689789;

			public const int BaselineSamples = 2131689790;

			public const int BaselineStartWarningLine2 = 2131689791;

			public const int BaselineUnits = 2131689792;

			public const int Basic = 2131689793;

			public const int Basics = 2131689794;

			public const int BelowCeilingLeakageArea = 2131689795;

			public const int BelowCeilingLeakageAt = 2131689796;

			public const int BiasAtHoldTime = 2131689797;

			public const int BiasDuringHoldDefinition = 2131689798;

			public const int BiasDuringHoldTooltip = 2131689799;

			public const int BiasHighWarningISO = 2131689800;

			public const int BiasHighWarningNFPA = 2131689801;

			public const int BiasPoint = 2131689802;

			public const int BiasPoints = 2131689803;

			public const int BiasPressure = 2131689804;

			public const int BiasPressureAtDischarge = 2131689805;

			public const int BiasPressureAtTest = 2131689806;

			public const int BiasPressureAutotest = 2131689807;

			public const int BiasPressureFinal = 2131689808;

			public const int BiasPressureHeader = 2131689809;

			public const int BiasPressureInitial = 2131689810;

			public const int BiasPressuresFor = 2131689811;

			public const int BiasStabilityRequired = 2131689812;

			public const int BiasWarning = 2131689813;

			public const int BiasWarningNegative = 2131689814;

			public const int BiasWarningPositive = 2131689815;

			public const int BillingInformation = 2131689816;

			public const int BingMapsKey = 2131689817;

			public const int Bldg_Agricultural = 2131689818;

			public const int Bldg_AirConditioner = 2131689819;

			public const int Bldg_AirExchangeHeatPump = 2131689820;

			public const int Bldg_Altitude_Measured_From = 2131689821;

			public const int Bldg_AnalysisInformation = 2131689822;

			public const int Bldg_Annex = 2131689823;

			public const int Bldg_AnnexInfo = 2131689824;

			public const int Bldg_ApartmentBuilding = 2131689825;

			public const int Bldg_Assembly = 2131689826;

			public const int Bldg_BalancedFans = 2131689827;

			public const int Bldg_BoundaryConditions = 2131689828;

			public const int Bldg_Boundary_Conditions = 2131689829;

			public const int Bldg_BrickBlock = 2131689830;

			public const int Bldg_Building = 2131689831;

			public const int Bldg_BuildingAndTestConditionTool = 2131689832;

			public const int Bldg_BuildingElements = 2131689833;

			public const int Bldg_BuildingInformation = 2131689834;

			public const int Bldg_BuildingPermitNumber = 2131689835;

			public const int Bldg_BuildingSetUp = 2131689836;

			public const int Bldg_BuildingSystems = 2131689837;

			public const int Bldg_BurningBioGas = 2131689838;

			public const int Bldg_BurningWaste = 2131689839;

			public const int Bldg_BurningWood = 2131689840;

			public const int Bldg_CeilingExterior = 2131689841;

			public const int Bldg_CeilingInsulationMaterial = 2131689842;

			public const int Bldg_CeilingInterior = 2131689843;

			public const int Bldg_CeilingStructuralMaterial = 2131689844;

			public const int Bldg_ChooseBldgType = 2131689845;

			public const int Bldg_ChooseBuildingCondition = 2131689846;

			public const int Bldg_ChooseMeasurementSource = 2131689847;

			public const int Bldg_Civic_Information = 2131689848;

			public const int Bldg_Client = 2131689849;

			public const int Bldg_ClientInformation = 2131689850;

			public const int Bldg_ClosedCellFoam = 2131689851;

			public const int Bldg_Combination = 2131689852;

			public const int Bldg_Commercial = 2131689853;

			public const int Bldg_CompositeSiding = 2131689854;

			public const int Bldg_Concrete = 2131689855;

			public const int Bldg_ConstructionMethod = 2131689856;

			public const int Bldg_ConstructionYear = 2131689857;

			public const int Bldg_CoolingSystem = 2131689858;

			public const int Bldg_Datasets = 2131689859;

			public const int Bldg_DatasetsIncluded = 2131689860;

			public const int Bldg_DimensionalLumber2x4 = 2131689861;

			public const int Bldg_DimensionalLumber2x6 = 2131689862;

			public const int Bldg_Dimensional_Uncertainty = 2131689863;

			public const int Bldg_Duplex = 2131689864;

			public const int Bldg_Efficiency = 2131689865;

			public const int Bldg_ElectricBaseboardRadiators = 2131689866;

			public const int Bldg_ElectricBoilerHydronicRadiators = 2131689867;

			public const int Bldg_ElectricBoilerHydronicUnderfloor = 2131689868;

			public const int Bldg_ElectricCondensingBoilerHydronicRadiators = 2131689869;

			public const int Bldg_ElectricCondensingBoilerHydronicUnderfloor = 2131689870;

			public const int Bldg_ElectricCondensingFurnaceForcedAir = 2131689871;

			public const int Bldg_ElectricFurnaceForcedAir = 2131689872;

			public const int Bldg_ElectricIRHeaters = 2131689873;

			public const int Bldg_ElectricOilFilledRadiators = 2131689874;

			public const int Bldg_ElectricRadiators = 2131689875;

			public const int Bldg_ElectricityFromCoal = 2131689876;

			public const int Bldg_ElectricityFromGas = 2131689877;

			public const int Bldg_ElectricityFromHydro = 2131689878;

			public const int Bldg_ElectricityFromNuclear = 2131689879;

			public const int Bldg_ElectricityFromOil = 2131689880;

			public const int Bldg_ElectricityFromSolar = 2131689881;

			public const int Bldg_ElectricityFromTidalAction = 2131689882;

			public const int Bldg_ElectricityFromWaste = 2131689883;

			public const int Bldg_ElectricityFromWind = 2131689884;

			public const int Bldg_EnclosureSpecificTestID = 2131689885;

			public const int Bldg_EnclosureTestedInformation = 2131689886;

			public const int Bldg_EnclosureTestsIncludedInformation = 2131689887;

			public const int Bldg_EnclosureUse = 2131689888;

			public const int Bldg_EnergyRecoveryVentilation = 2131689889;

			public const int Bldg_EnvelopeQualityDiagnostics = 2131689890;

			public const int Bldg_Envelope_Area = 2131689891;

			public const int Bldg_EquipmentIncluded = 2131689892;

			public const int Bldg_ExhaustOnly = 2131689893;

			public const int Bldg_ExportToDOCX = 2131689894;

			public const int Bldg_ExportToINIVE = 2131689895;

			public const int Bldg_ExposedCeilingArea = 2131689896;

			public const int Bldg_ExposedFloorArea = 2131689897;

			public const int Bldg_ExposedWallArea = 2131689898;

			public const int Bldg_FibreglassBatts = 2131689899;

			public const int Bldg_FloorExterior = 2131689900;

			public const int Bldg_FloorInsulationMaterial = 2131689901;

			public const int Bldg_FloorInterior = 2131689902;

			public const int Bldg_FloorStructuralMaterial = 2131689903;

			public const int Bldg_Floor_Area = 2131689904;

			public const int Bldg_Floor_Area_Habitable = 2131689905;

			public const int Bldg_Floor_Area_U = 2131689906;

			public const int Bldg_ForcedAir = 2131689907;

			public const int Bldg_Fourplex = 2131689908;

			public const int Bldg_Gas = 2131689909;

			public const int Bldg_GasBoilerHydronicRadiators = 2131689910;

			public const int Bldg_GasBoilerHydronicUnderfloor = 2131689911;

			public const int Bldg_GasBoilerSteamRadiators = 2131689912;

			public const int Bldg_GasCondensingBoilerHydronicRadiators = 2131689913;

			public const int Bldg_GasCondensingBoilerHydronicUnderfloor = 2131689914;

			public const int Bldg_GasCondensingFurnaceForcedAir = 2131689915;

			public const int Bldg_GasDistrictHeatHydronicRadiators = 2131689916;

			public const int Bldg_GasDistrictHeatSteamRadiators = 2131689917;

			public const int Bldg_GasFurnaceForcedAir = 2131689918;

			public const int Bldg_GeneralComments = 2131689919;

			public const int Bldg_GeoExchangeHeatPump = 2131689920;

			public const int Bldg_GeoThermalHeatPump = 2131689921;

			public const int Bldg_GypsumBoard = 2131689922;

			public const int Bldg_HeatDistribution = 2131689923;

			public const int Bldg_HeatPump = 2131689924;

			public const int Bldg_HeatPumpForcedAirBatteryElectricBackup = 2131689925;

			public const int Bldg_HeatPumpForcedAirElectricBackup = 2131689926;

			public const int Bldg_HeatPumpForcedAirGasBackup = 2131689927;

			public const int Bldg_HeatPumpHydronicBatteryElectricBackup = 2131689928;

			public const int Bldg_HeatPumpHydronicElectricBackup = 2131689929;

			public const int Bldg_HeatPumpHydronicGasBackup = 2131689930;

			public const int Bldg_HeatRecoveryVentilation = 2131689931;

			public const int Bldg_HeatSource = 2131689932;

			public const int Bldg_HeatedVolume = 2131689933;

			public const int Bldg_HeatingSystem = 2131689934;

			public const int Bldg_Height_of_Envelope = 2131689935;

			public const int Bldg_HydronicRadiators = 2131689936;

			public const int Bldg_HydronicUnderfloor = 2131689937;

			public const int Bldg_IndividualHouse = 2131689938;

			public const int Bldg_Industrial = 2131689939;

			public const int Bldg_InfoForEnclosureX = 2131689940;

			public const int Bldg_Laser = 2131689941;

			public const int Bldg_Legal = 2131689942;

			public const int Bldg_LocationID = 2131689943;

			public const int Bldg_MDF = 2131689944;

			public const int Bldg_Manual = 2131689945;

			public const int Bldg_Metal = 2131689946;

			public const int Bldg_MobileHome = 2131689947;

			public const int Bldg_MultipleEnclosureMultipleInstance = 2131689948;

			public const int Bldg_MultipleEnclosureSingleInstance = 2131689949;

			public const int Bldg_None = 2131689950;

			public const int Bldg_Of = 2131689951;

			public const int Bldg_Oil = 2131689952;

			public const int Bldg_OilBoilerHydronicRadiators = 2131689953;

			public const int Bldg_OilBoilerHydronicUnderfloor = 2131689954;

			public const int Bldg_OilCondensingBoilerHydronicRadiators = 2131689955;

			public const int Bldg_OilCondensingBoilerHydronicUnderfloor = 2131689956;

			public const int Bldg_OilCondensingFurnaceForcedAir = 2131689957;

			public const int Bldg_OilFurnaceForcedAir = 2131689958;

			public const int Bldg_OpenCellFoam = 2131689959;

			public const int Bldg_OrientedStrandBoard = 2131689960;

			public const int Bldg_Other = 2131689961;

			public const int Bldg_OtherConvection = 2131689962;

			public const int Bldg_OtherElectric = 2131689963;

			public const int Bldg_OtherGas = 2131689964;

			public const int Bldg_OtherOil = 2131689965;

			public const int Bldg_OtherRadiant = 2131689966;

			public const int Bldg_OtherSolar = 2131689967;

			public const int Bldg_OtherSteam = 2131689968;

			public const int Bldg_Page = 2131689969;

			public const int Bldg_ParticleBoard = 2131689970;

			public const int Bldg_Passive = 2131689971;

			public const int Bldg_PelletStove = 2131689972;

			public const int Bldg_Plywood = 2131689973;

			public const int Bldg_RValue = 2131689974;

			public const int Bldg_RammedEarth = 2131689975;

			public const int Bldg_RenovationYear = 2131689976;

			public const int Bldg_ReportInformation = 2131689977;

			public const int Bldg_ReportPreview = 2131689978;

			public const int Bldg_ReportReferenceNumber = 2131689979;

			public const int Bldg_Residential = 2131689980;

			public const int Bldg_ResultAnalysis = 2131689981;

			public const int Bldg_RockWoolBatts = 2131689982;

			public const int Bldg_Rowhouse = 2131689983;

			public const int Bldg_Rrn = 2131689984;

			public const int Bldg_SerialNumber = 2131689985;

			public const int Bldg_SingleEnclosureMultipleInstance = 2131689986;

			public const int Bldg_SingleEnclosureSingleInstance = 2131689987;

			public const int Bldg_SolarThermal = 2131689988;

			public const int Bldg_SolarThermalHydronicUnderfloorBatteryElectricBackup = 2131689989;

			public const int Bldg_SolarThermalHydronicUnderfloorElectricBackup = 2131689990;

			public const int Bldg_SolarThermalHydronicUnderfloorGasBackup = 2131689991;

			public const int Bldg_SteamRadiators = 2131689992;

			public const int Bldg_Steel = 2131689993;

			public const int Bldg_SteelFrame = 2131689994;

			public const int Bldg_StickBalloonFrame = 2131689995;

			public const int Bldg_StickPlatformFrame = 2131689996;

			public const int Bldg_StructuralInsulatedPanel = 2131689997;

			public const int Bldg_Stucco = 2131689998;

			public const int Bldg_SupplementaryInformation = 2131689999;

			public const int Bldg_TestChooser = 2131690000;

			public const int Bldg_TestMethod = 2131690001;

			public const int Bldg_TestObjective = 2131690002;

			public const int Bldg_Tester = 2131690003;

			public const int Bldg_TesterBusinessInformation = 2131690004;

			public const int Bldg_Thermography = 2131690005;

			public const int Bldg_Tile = 2131690006;

			public const int Bldg_Timber = 2131690007;

			public const int Bldg_TimberFrame = 2131690008;

			public const int Bldg_Trusses = 2131690009;

			public const int Bldg_Type = 2131690010;

			public const int Bldg_Uncertainty = 2131690011;

			public const int Bldg_Uprn = 2131690012;

			public const int Bldg_Use = 2131690013;

			public const int Bldg_VentilationAirFlow = 2131690014;

			public const int Bldg_VentilationSystem = 2131690015;

			public const int Bldg_Vinyl = 2131690016;

			public const int Bldg_WallExterior = 2131690017;

			public const int Bldg_WallInsulationMaterial = 2131690018;

			public const int Bldg_WallInterior = 2131690019;

			public const int Bldg_WallStructuralMaterial = 2131690020;

			public const int Bldg_WasteDistrictHeatHydronicRadiators = 2131690021;

			public const int Bldg_WasteDistrictHeatSteamRadiators = 2131690022;

			public const int Bldg_WasteHeatExchangeHeatPump = 2131690023;

			public const int Bldg_WholeHouseMultipleInstance = 2131690024;

			public const int Bldg_WholeHouseSingleInstance = 2131690025;

			public const int Bldg_Wood = 2131690026;

			public const int Bldg_WoodBoiler = 2131690027;

			public const int Bldg_Woodstove = 2131690028;

			public const int BlowerDoor = 2131690029;

			public const int BlowerDoorMode = 2131690030;

			public const int BlowerDoorModeExplanation = 2131690031;

			public const int BlowerDoorPressureResult = 2131690032;

			public const int BlowerDoorTest = 2131690033;

			public const int BlowerDoors = 2131690034;

			public const int BlueTubeAcrossDuct = 2131690035;

			public const int Boost = 2131690036;

			public const int BoostExplanation = 2131690037;

			public const int Building = 2131690038;

			public const int Building1 = 2131690039;

			public const int BuildingAddress = 2131690040;

			public const int BuildingAndAgent = 2131690041;

			public const int BuildingAndAgentISO = 2131690042;

			public const int BuildingAndCustomer = 2131690043;

			public const int BuildingAndDuct = 2131690044;

			public const int BuildingDescription = 2131690045;

			public const int BuildingExposureToWind = 2131690046;

			public const int BuildingGaugePressure = 2131690047;

			public const int BuildingGaugePressureUSACE = 2131690048;

			public const int BuildingGaugePressureVsFLow = 2131690049;

			public const int BuildingHeightAboveGround = 2131690050;

			public const int BuildingInfo = 2131690051;

			public const int BuildingInformation = 2131690052;

			public const int BuildingInitialSample = 2131690053;

			public const int BuildingLeakageTarget = 2131690054;

			public const int BuildingLeakageTargetInvalid = 2131690055;

			public const int BuildingPressureUnits = 2131690056;

			public const int BuildingPressureVsTime = 2131690057;

			public const int BuildingPressures = 2131690058;

			public const int BuildingPressuresFrom = 2131690059;

			public const int BuildingPressurization = 2131690060;

			public const int BuildingStoreys = 2131690061;

			public const int BuildingTestPressure = 2131690062;

			public const int BuildingType = 2131690063;

			public const int BuildingUse = 2131690064;

			public const int BusinessHours = 2131690065;

			public const int CATitle24 = 2131690066;

			public const int CATitle24BlowerDoorTest = 2131690067;

			public const int CATitle24DuctTest = 2131690068;

			public const int CATitle24MPBlowerDoorTest = 2131690069;

			public const int CATitle24RepeatedBlowerDoorTest = 2131690070;

			public const int CATitle24SPBlowerDoorTest = 2131690071;

			public const int CATitle24SPDuctTest = 2131690072;

			public const int CCAddressInstructions = 2131690073;

			public const int CCCityInstructions = 2131690074;

			public const int CCCountryInstructions = 2131690075;

			public const int CCExpiryInstructions = 2131690076;

			public const int CCFirstNameInstructions = 2131690077;

			public const int CCLastNameInstructions = 2131690078;

			public const int CCNumberInstructions = 2131690079;

			public const int CCStateInstructions = 2131690080;

			public const int CCV = 2131690081;

			public const int CCVInstructions = 2131690082;

			public const int CCZipInstructions = 2131690083;

			public const int CFM = 2131690084;

			public const int CFM50CFMAt50Pa = 2131690085;

			public const int CFMAt50Pa = 2131690086;

			public const int CFMLessThan = 2131690087;

			public const int CFMLessThanOrEqualTo = 2131690088;

			public const int CFMPerSqFtMinus75 = 2131690089;

			public const int CFMPerSqFtPassLevel = 2131690090;

			public const int CFMPerSqFtPlus75 = 2131690091;

			public const int CFMRefNumCFMAtRefPressureUnits = 2131690092;

			public const int CFMResult = 2131690093;

			public const int CFMSqFtAt50Pa = 2131690094;

			public const int CGSBComplianceCorrelation = 2131690095;

			public const int CGSBComplianceFlowExponent = 2131690096;

			public const int CGSBComplianceMaxError = 2131690097;

			public const int CGSBComplianceStandardError = 2131690098;

			public const int CGSBComplianceValidTest = 2131690099;

			public const int CGSBManual = 2131690100;

			public const int CKAuthorizeWithEnteredSiteKey = 2131690101;

			public const int CKClickToAuthorize = 2131690102;

			public const int CKClickToGetSiteCode = 2131690103;

			public const int CKCopySiteCodeBelowAndSendToSelsato = 2131690104;

			public const int CKEnterDetailsAndClickAuthorizeButton = 2131690105;

			public const int CKErrorGettingSiteCode = 2131690106;

			public const int CKPasteInSiteKeyReceivedAbove = 2131690107;

			public const int CKPurchaseSerialNumber = 2131690108;

			public const int CKSoftwareAuthorized = 2131690109;

			public const int CKSoftwareNotAuthorized = 2131690110;

			public const int CRangeError = 2131690111;

			public const int CalcDurationsTooltip = 2131690112;

			public const int CalcTestPointDuration = 2131690113;

			public const int Calculate = 2131690114;

			public const int CalculationWarnings = 2131690115;

			public const int Calculators = 2131690116;

			public const int Calibration = 2131690117;

			public const int CalibrationCertificate = 2131690118;

			public const int CalibrationCertificates = 2131690119;

			public const int CalibrationDataDownloadError = 2131690120;

			public const int CalibrationDataDownloaded = 2131690121;

			public const int CalibrationDate = 2131690122;

			public const int CalibrationDateIsNotValid = 2131690123;

			public const int CalibrationNotes = 2131690124;

			public const int CalibrationReportSearchBySerialNumber = 2131690125;

			public const int CalibrationReportSearchWarning = 2131690126;

			public const int CalibrationReports = 2131690127;

			public const int CalibrationUnits = 2131690128;

			public const int Can = 2131690129;

			public const int CanViewAllCompanyTests = 2131690130;

			public const int Cancel = 2131690131;

			public const int CancelAndExit = 2131690132;

			public const int CancelRCloudSubscription = 2131690133;

			public const int CancelTest = 2131690134;

			public const int CancelTheTest = 2131690135;

			public const int CancelledRCloudSubscription = 2131690136;

			public const int CancellingRCloudSubscription = 2131690137;

			public const int CancellingRCloudWarning1 = 2131690138;

			public const int CancellingRCloudWarning2 = 2131690139;

			public const int CancellingRCloudWarning3 = 2131690140;

			public const int Cannot = 2131690141;

			public const int CannotBeEmpty = 2131690142;

			public const int CannotChangeDeviceTestInProgress = 2131690143;

			public const int CannotInviteViewerSelsato = 2131690144;

			public const int CannotRemoveTheOwnerRole = 2131690145;

			public const int CannotRetreiveCountryList = 2131690146;

			public const int CantEditSerialModelSavedFanWarning = 2131690147;

			public const int CantMergeViaController = 2131690148;

			public const int CantUploadWhileOffline = 2131690149;

			public const int CapslockIsOn = 2131690150;

			public const int Capture = 2131690151;

			public const int CaptureCompletedSuccessfully = 2131690152;

			public const int CaptureDataAutomatically = 2131690153;

			public const int CapturingReadingsForNSecondsN = 2131690154;

			public const int CellularDataNetwork = 2131690155;

			public const int CenterToLoc = 2131690156;

			public const int CertificateAlreadyDownloaded = 2131690157;

			public const int CertificateDownloadSuccess = 2131690158;

			public const int CertificateFileDownloadError = 2131690159;

			public const int CertificateNumber = 2131690160;

			public const int CertificateUpdateSuccess = 2131690161;

			public const int CertifiedTo = 2131690162;

			public const int Change = 2131690163;

			public const int ChangeDirection = 2131690164;

			public const int ChangeFan = 2131690165;

			public const int ChangeHERSRaterAccreditationID = 2131690166;

			public const int ChangeLanguage = 2131690167;

			public const int ChangePassword = 2131690168;

			public const int ChangePasswordInstructions = 2131690169;

			public const int ChangeRange = 2131690170;

			public const int ChangeRangeDirections = 2131690171;

			public const int ChangeRangeNeeded = 2131690172;

			public const int ChangeRangeNeededMulti = 2131690173;

			public const int ChangeRangeOpenInstructions = 2131690174;

			public const int ChangeRangeSmallerInstructions = 2131690175;

			public const int ChangeStandard = 2131690176;

			public const int ChangeTestAtLocationDetails = 2131690177;

			public const int ChangeTestLocationDetails = 2131690178;

			public const int ChangeTestSetDirectionQ = 2131690179;

			public const int ChangeUnits = 2131690180;

			public const int ChangeUserAccountInformation = 2131690181;

			public const int ChangeUserRoleWithCompany = 2131690182;

			public const int ChangeVentingEquationToEnable = 2131690183;

			public const int ChangesWillBeLost = 2131690184;

			public const int ChangingDeviceWillInvalidateTest = 2131690185;

			public const int CheckDM2Attached = 2131690186;

			public const int CheckEnteredEmailAddress = 2131690187;

			public const int CheckEquipment = 2131690188;

			public const int CheckEquipmentSetupBeforeTesting = 2131690189;

			public const int CheckForDriverUpdates = 2131690190;

			public const int CheckForUSBMenuTooltip = 2131690191;

			public const int CheckForUpdates = 2131690192;

			public const int CheckUSBDrivers = 2131690193;

			public const int CheckUsernamePassword = 2131690194;

			public const int CheckVersion = 2131690195;

			public const int CheckYourConnectionAndReload = 2131690196;

			public const int CheckingDm32Connection = 2131690197;

			public const int CheckingNetwork = 2131690198;

			public const int CheckingTestDirection = 2131690199;

			public const int CheckingTestDirectionFailure = 2131690200;

			public const int ChooseACalibrationDate = 2131690201;

			public const int ChooseADateRange = 2131690202;

			public const int ChooseAnAppMode = 2131690203;

			public const int ChooseAnXTryAgain = 2131690204;

			public const int ChooseDoorFan = 2131690205;

			public const int ChooseOne = 2131690206;

			public const int ChoosePeakPressureFormula = 2131690207;

			public const int ChooseRange = 2131690208;

			public const int City = 2131690209;

			public const int CityStateEtc = 2131690210;

			public const int Clear = 2131690211;

			public const int ClearAll = 2131690212;

			public const int ClearData = 2131690213;

			public const int ClearDataChangePoints = 2131690214;

			public const int ClearDataExplanation = 2131690215;

			public const int ClearDataQuestion = 2131690216;

			public const int ClearDataStartTestExplanation = 2131690217;

			public const int ClearDataStartTestQuestion = 2131690218;

			public const int ClearTargetColumn = 2131690219;

			public const int ClickContinueWhenReady = 2131690220;

			public const int ClickForMoreInfo = 2131690221;

			public const int ClickHereToUpdate = 2131690222;

			public const int ClickToOpenRightClickForOptions = 2131690223;

			public const int ClimateZone = 2131690224;

			public const int Close = 2131690225;

			public const int CloseProject = 2131690226;

			public const int CloseTest = 2131690227;

			public const int Closed = 2131690228;

			public const int CodeStandard = 2131690229;

			public const int CoefficientK = 2131690230;

			public const int CoefficientLabelISO = 2131690231;

			public const int CoefficientLabelNFPA = 2131690232;

			public const int Collect = 2131690233;

			public const int CollectDataPoint = 2131690234;

			public const int CollectingData = 2131690235;

			public const int CollectingDataNofXPoints = 2131690236;

			public const int CollectionPointTimeout = 2131690237;

			public const int CollectionTimeoutInstructions = 2131690238;

			public const int ColumnPressureISOWarning = 2131690239;

			public const int ColumnPressureTooltipISO = 2131690240;

			public const int ColumnPressureTooltipNFPA = 2131690241;

			public const int CombinedResult = 2131690242;

			public const int CombinedResults = 2131690243;

			public const int CombinedTestData = 2131690244;

			public const int CombinedUncertainty = 2131690245;

			public const int ComingSoon = 2131690246;

			public const int Commercial = 2131690247;

			public const int CommercialReferencePressure = 2131690248;

			public const int Common = 2131690249;

			public const int CommonControl = 2131690250;

			public const int CommonControlExplanation = 2131690251;

			public const int Company = 2131690252;

			public const int CompanyAccountChangesSavedSuccessfully = 2131690253;

			public const int CompanyAddress = 2131690254;

			public const int CompanyAddress1Tooltip = 2131690255;

			public const int CompanyAddress2 = 2131690256;

			public const int CompanyAddress2Tooltip = 2131690257;

			public const int CompanyBillingChangesSavedSuccessfully = 2131690258;

			public const int CompanyCityTooltip = 2131690259;

			public const int CompanyCountry = 2131690260;

			public const int CompanyCountryRequired = 2131690261;

			public const int CompanyCountryTooltip = 2131690262;

			public const int CompanyEmailAddress = 2131690263;

			public const int CompanyInfoNotSetForX = 2131690264;

			public const int CompanyName = 2131690265;

			public const int CompanyNameTooltip = 2131690266;

			public const int CompanyPhoneTooltip = 2131690267;

			public const int CompanyRole = 2131690268;

			public const int CompanyStateProvinceTooltip = 2131690269;

			public const int CompanyTestViewers = 2131690270;

			public const int CompanyTests = 2131690271;

			public const int CompanyUserInvitations = 2131690272;

			public const int CompanyUsers = 2131690273;

			public const int CompanyViewerInvitations = 2131690274;

			public const int CompanyWithIdNotFound = 2131690275;

			public const int CompanyZipPostalTooltip = 2131690276;

			public const int ComplementaryLicense = 2131690277;

			public const int Complete = 2131690278;

			public const int CompletelyNewSystem = 2131690279;

			public const int Compliance = 2131690280;

			public const int ComplianceBelgium = 2131690281;

			public const int ComplianceBiasTotalDuration = 2131690282;

			public const int ComplianceCorrelation = 2131690283;

			public const int ComplianceDistanceBetweenTargets = 2131690284;

			public const int ComplianceEnteredValueIsInvalid = 2131690285;

			public const int ComplianceNumberOfTargets = 2131690286;

			public const int ComplianceSlopeN = 2131690287;

			public const int ComplianceSummary = 2131690288;

			public const int ComplianceTargetDuration = 2131690289;

			public const int ComplianceVerification = 2131690290;

			public const int Compliant = 2131690291;

			public const int CondenserCapacity = 2131690292;

			public const int CondenserCapacityInvalid = 2131690293;

			public const int CondenserCapacityTon = 2131690294;

			public const int ConditionedFloorArea = 2131690295;

			public const int ConditionedFloorAreaRangeError = 2131690296;

			public const int ConditionedFloorAreaSqFt = 2131690297;

			public const int ConditionedFloorAreaUnits = 2131690298;

			public const int Conditions = 2131690299;

			public const int Confidence = 2131690300;

			public const int ConfidenceInterval = 2131690301;

			public const int ConfidenceLimits = 2131690302;

			public const int ConfirmChangeCustomFEParameters = 2131690303;

			public const int ConfirmDelete = 2131690304;

			public const int ConfirmDeleteCertificate = 2131690305;

			public const int ConfirmEmail = 2131690306;

			public const int ConfirmPassword = 2131690307;

			public const int ConfirmTestCancel = 2131690308;

			public const int ConfirmUpdateCertificate = 2131690309;

			public const int Confirmed = 2131690310;

			public const int Connect = 2131690311;

			public const int ConnectAnyway = 2131690312;

			public const int ConnectToAGauge = 2131690313;

			public const int ConnectToGaugeToSelectFan = 2131690314;

			public const int ConnectToTestGaugeToEnableFanSelection = 2131690315;

			public const int ConnectToYourGauge = 2131690316;

			public const int ConnectToYourTestGauge = 2131690317;

			public const int Connected = 2131690318;

			public const int ConnectedGauge = 2131690319;

			public const int ConnectedNetworkChanged = 2131690320;

			public const int ConnectedTestEquipment = 2131690321;

			public const int ConnectedToGauge = 2131690322;

			public const int ConnectingToGauge = 2131690323;

			public const int ContactWebSupport = 2131690324;

			public const int ContainedInApp = 2131690325;

			public const int ContinualMixing = 2131690326;

			public const int ContinualMixingISO = 2131690327;

			public const int ContinualMixingNFPA = 2131690328;

			public const int ContinualMixingTooltip = 2131690329;

			public const int Continue = 2131690330;

			public const int ContinueQuestion = 2131690331;

			public const int ContinueWithClose = 2131690332;

			public const int ContinueWithDataCollection = 2131690333;

			public const int ContinuingToReachNReadings = 2131690334;

			public const int CoolingSystemMethod = 2131690335;

			public const int Copy = 2131690336;

			public const int CopyExportId = 2131690337;

			public const int CorrectedFlow = 2131690338;

			public const int CorrectedFlowAt50Pa = 2131690339;

			public const int CorrectedFlowAtRefUnits = 2131690340;

			public const int CorrectedFlowLessThan = 2131690341;

			public const int CorrectedFlowLessThanOrEqualTo = 2131690342;

			public const int CorrectedFlowRate = 2131690343;

			public const int CorrectedFlowRateATTMA = 2131690344;

			public const int CorrectedFlowRateFR = 2131690345;

			public const int CorrectedFlowRateVenv = 2131690346;

			public const int CorrectedFlowVm = 2131690347;

			public const int CorrelationR = 2131690348;

			public const int CorrelationR2 = 2131690349;

			public const int CouldntConnectToUpload = 2131690350;

			public const int CouldntContactRcloud = 2131690351;

			public const int CouldntFindAddressMatchNewConstruction = 2131690352;

			public const int CouldntGetAllTestData = 2131690353;

			public const int CouldntGetCompanyInfo = 2131690354;

			public const int CouldntGetFanModelInfo = 2131690355;

			public const int CouldntGetTechnicianInfo = 2131690356;

			public const int CouldntGetTestLocationInfo = 2131690357;

			public const int CouldntGetWeather = 2131690358;

			public const int CouldntReconnectToGauge = 2131690359;

			public const int CouldntUpload = 2131690360;

			public const int Country = 2131690361;

			public const int CountryTooltip = 2131690362;

			public const int County = 2131690363;

			public const int CoverFansForBias = 2131690364;

			public const int CoverFansForBiasTooltip = 2131690365;

			public const int CreateAnAccount = 2131690366;

			public const int CreateNewAccount = 2131690367;

			public const int CreateNewDoorFan = 2131690368;

			public const int CreateNewFan = 2131690369;

			public const int CreateNewFile = 2131690370;

			public const int CreateNewProjectUsingTest = 2131690371;

			public const int CreateNewSet = 2131690372;

			public const int CreateNewSetSuggestion = 2131690373;

			public const int CreateNewTest = 2131690374;

			public const int CreateRCloudAccountTooltip = 2131690375;

			public const int CreateShortcut = 2131690376;

			public const int CreatedOn = 2131690377;

			public const int CreatedWith = 2131690378;

			public const int CreditCardNumber = 2131690379;

			public const int CreditCardsStored = 2131690380;

			public const int CurrentStep = 2131690381;

			public const int CurrentSubscriptions = 2131690382;

			public const int CurrentUserNotAuthCredentials = 2131690383;

			public const int CurrentlyUsing = 2131690384;

			public const int Custom = 2131690385;

			public const int CustomFlowEquationParameters = 2131690386;

			public const int CustomUnits = 2131690387;

			public const int CustomerInfo = 2131690388;

			public const int CustomizeReportTemplate = 2131690389;

			public const int CustomizeReportsManual = 2131690390;

			public const int DM2DLLVersion = 2131690391;

			public const int DM2DriverNotInstalled = 2131690392;

			public const int DM2DriverNotInstalledExplanation = 2131690393;

			public const int DM3220ANotForTestingBuildings = 2131690394;

			public const int DM32ConnectedTapResume = 2131690395;

			public const int DM32Connection = 2131690396;

			public const int DM32ConnectionError = 2131690397;

			public const int DM32DisconnectedPausingTest = 2131690398;

			public const int DM32DisconnectedReconnecting = 2131690399;

			public const int DM32HotspotIpAddress = 2131690400;

			public const int DM32NotForTestingAbove = 2131690401;

			public const int DM32WifiUploadErrorTip = 2131690402;

			public const int DM32XManual = 2131690403;

			public const int DM32XQuickGuide = 2131690404;

			public const int DM32XTutorialVideos = 2131690405;

			public const int DRangeError = 2131690406;

			public const int Dark = 2131690407;

			public const int DataExistsForThisFan = 2131690408;

			public const int DataPointCompleted = 2131690409;

			public const int DataResultOfTesting = 2131690410;

			public const int DataSyncError = 2131690411;

			public const int DataToCollect = 2131690412;

			public const int DatasetNotUsed = 2131690413;

			public const int DatasetUsed = 2131690414;

			public const int Date = 2131690415;

			public const int DateLastTest = 2131690416;

			public const int DebugLogging = 2131690417;

			public const int Default = 2131690418;

			public const int DefaultAirflowMethod = 2131690419;

			public const int DefaultBusyText = 2131690420;

			public const int DefaultProtocol = 2131690421;

			public const int DefaultsForStandard = 2131690422;

			public const int Delete = 2131690423;

			public const int DeleteCorruptedTestData = 2131690424;

			public const int DeleteDoorFan = 2131690425;

			public const int DeleteDoorFanQuestion = 2131690426;

			public const int DeleteExistingPoint = 2131690427;

			public const int DeleteExistingPointDirections = 2131690428;

			public const int DeleteFan = 2131690429;

			public const int DeleteLine = 2131690430;

			public const int DeleteLineQuestion = 2131690431;

			public const int DeleteProject = 2131690432;

			public const int DeleteSelectedTests = 2131690433;

			public const int DeleteSet = 2131690434;

			public const int DeleteTest = 2131690435;

			public const int DeleteTestData = 2131690436;

			public const int DeleteTestDataQuestion = 2131690437;

			public const int DeleteThisSet = 2131690438;

			public const int DeleteThisTest = 2131690439;

			public const int DeltaMinusOne = 2131690440;

			public const int DeltaMinusTwo = 2131690441;

			public const int DeltaPlusOne = 2131690442;

			public const int DeltaPlusTwo = 2131690443;

			public const int DemoExpired = 2131690444;

			public const int DemoExpiredOn = 2131690445;

			public const int DemoExpiredToLite = 2131690446;

			public const int DemoLicense = 2131690447;

			public const int DemoTechnician = 2131690448;

			public const int DepressurizationSet = 2131690449;

			public const int Depressurize = 2131690450;

			public const int DepressurizeResults = 2131690451;

			public const int DepressurizeTestDectected = 2131690452;

			public const int DepressurizeTestSet = 2131690453;

			public const int DescendingAreaAtProtectedHeight = 2131690454;

			public const int DescendingAreaAtProtectedHeightTooltip = 2131690455;

			public const int DescendingInterface = 2131690456;

			public const int DescendingInterfaceISO = 2131690457;

			public const int DescendingInterfaceNFPA = 2131690458;

			public const int DescendingInterfaceTooltip = 2131690459;

			public const int DescendingNonStandard = 2131690460;

			public const int DescendingVolumeAtProtectedHeightTooltip = 2131690461;

			public const int DescendingVolumeBelowProtectedHeight = 2131690462;

			public const int Description = 2131690463;

			public const int DesignConcDisclaimer = 2131690464;

			public const int DesignConcentration = 2131690465;

			public const int DesignConcentrationISO = 2131690466;

			public const int DesignConcentrationNFPA = 2131690467;

			public const int DesignConcentrationSuggestion = 2131690468;

			public const int DesignConcentrationTooltipISO = 2131690469;

			public const int DesignConcentrationTooltipNFPA = 2131690470;

			public const int DesignGreaterThanInitialNeedMoreAgent = 2131690471;

			public const int DetailedResults = 2131690472;

			public const int Device = 2131690473;

			public const int DeviceCommunicationError = 2131690474;

			public const int DeviceHotspot = 2131690475;

			public const int Devices = 2131690476;

			public const int DidYouNotGetActivationQ = 2131690477;

			public const int DimensionUnitsLabel = 2131690478;

			public const int Dimensions = 2131690479;

			public const int Direction = 2131690480;

			public const int DirectionIsDepressurize = 2131690481;

			public const int DirectionIsPressurize = 2131690482;

			public const int Discard = 2131690483;

			public const int DiscardChangesQ = 2131690484;

			public const int DischargeModelType = 2131690485;

			public const int DischargeModelUsed = 2131690486;

			public const int DischargeTime = 2131690487;

			public const int DischargeTimeTooltip = 2131690488;

			public const int DischargeType = 2131690489;

			public const int Disconnect = 2131690490;

			public const int DisconnectedFromGauge = 2131690491;

			public const int DisconnectedGauges = 2131690492;

			public const int DisconnectingGaugeWillCancelTest = 2131690493;

			public const int DiscoverEquipmentInformation = 2131690494;

			public const int DoEnclosureDesign = 2131690495;

			public const int DoNotShowAgain = 2131690496;

			public const int DoNotShowWarningAgain = 2131690497;

			public const int DoYouWantToKeepBaseline = 2131690498;

			public const int Domestic = 2131690499;

			public const int Done = 2131690500;

			public const int DontConnect = 2131690501;

			public const int DoorFan = 2131690502;

			public const int DoorFanActual = 2131690503;

			public const int DoorFanAdded = 2131690504;

			public const int DoorFanModel = 2131690505;

			public const int DoorFanNotOnGauge = 2131690506;

			public const int DoorFans = 2131690507;

			public const int DownloadApp = 2131690508;

			public const int DownloadNow = 2131690509;

			public const int DownloadPhotos = 2131690510;

			public const int DualDirectionMultiPoint = 2131690511;

			public const int DualDirectionMultiPointBlowerDoorTest = 2131690512;

			public const int DucTesters = 2131690513;

			public const int Duct = 2131690514;

			public const int DuctAchievedClassLabel = 2131690515;

			public const int DuctAchievedFlow = 2131690516;

			public const int DuctAchievedFlowAt = 2131690517;

			public const int DuctAchievedLeakageClass = 2131690518;

			public const int DuctArea = 2131690519;

			public const int DuctAreaNeedsProperPercent = 2131690520;

			public const int DuctAreaNeedsProperValue = 2131690521;

			public const int DuctAreaNeedsProperValueHouse = 2131690522;

			public const int DuctAreaTested = 2131690523;

			public const int DuctCircular = 2131690524;

			public const int DuctClass = 2131690525;

			public const int DuctCmaxCalc = 2131690526;

			public const int DuctConstructionClass = 2131690527;

			public const int DuctGeneralAreaTested = 2131690528;

			public const int DuctInducedPressure = 2131690529;

			public const int DuctJointAndAreaNeedProperValues = 2131690530;

			public const int DuctKmaxCalc = 2131690531;

			public const int DuctLeakageAllowedInvalid = 2131690532;

			public const int DuctLeakageCalculatorTool = 2131690533;

			public const int DuctLeakageCalculatorWindowTitle = 2131690534;

			public const int DuctLeakageFactorInvalid = 2131690535;

			public const int DuctLeakageRateLessThanEqualTo = 2131690536;

			public const int DuctLeakageTestConditions = 2131690537;

			public const int DuctLeakageTestMethod = 2131690538;

			public const int DuctLength = 2131690539;

			public const int DuctMaxPressureInfo = 2131690540;

			public const int DuctPressure = 2131690541;

			public const int DuctPressureNotAchieved = 2131690542;

			public const int DuctPressureSMACNA = 2131690543;

			public const int DuctPressureTooHigh = 2131690544;

			public const int DuctPressureTooVariable = 2131690545;

			public const int DuctRectangular = 2131690546;

			public const int DuctRoundArea = 2131690547;

			public const int DuctRoundLeakageClass = 2131690548;

			public const int DuctSMACNAFAtAchievedPressure = 2131690549;

			public const int DuctSMACNAFAtSpecifiedPressure = 2131690550;

			public const int DuctSMACNARequiredFAt = 2131690551;

			public const int DuctSMACNATestPass = 2131690552;

			public const int DuctSMACNATotalAllowedFlow = 2131690553;

			public const int DuctSealClass = 2131690554;

			public const int DuctSetConformanceLabel = 2131690555;

			public const int DuctSetTestPressure = 2131690556;

			public const int DuctShape = 2131690557;

			public const int DuctSquareArea = 2131690558;

			public const int DuctSquareLeakageClass = 2131690559;

			public const int DuctSystemAreaRangeError = 2131690560;

			public const int DuctSystemComplianceCategory = 2131690561;

			public const int DuctSystemInstaller = 2131690562;

			public const int DuctSystemManufacturer = 2131690563;

			public const int DuctTest = 2131690564;

			public const int DuctTestConformanceLabel = 2131690565;

			public const int DuctTestFailed = 2131690566;

			public const int DuctTestPassLabel = 2131690567;

			public const int DuctTestPressureInfo = 2131690568;

			public const int DuctTestingManual = 2131690569;

			public const int DuctTests = 2131690570;

			public const int DuctTimeGreaterThan300s = 2131690571;

			public const int DuctUseLeakageCostCalculatorToIncludeInOutputs = 2131690572;

			public const int DuctWrongRefPressureForBuilding = 2131690573;

			public const int DuctWrongTestPressure = 2131690574;

			public const int Ducts = 2131690575;

			public const int Duration = 2131690576;

			public const int EFLARefPa = 2131690577;

			public const int ELALessThan = 2131690578;

			public const int ELALessThanOrEqualTo = 2131690579;

			public const int ELAReferencePressure = 2131690580;

			public const int EN13829BEManual = 2131690581;

			public const int EN13829DEManual = 2131690582;

			public const int EN13829EUSoftwareVersion = 2131690583;

			public const int EN13829FRFrenchManual = 2131690584;

			public const int EN13829FRManual = 2131690585;

			public const int EN13829Manual = 2131690586;

			public const int EN13829SEManual = 2131690587;

			public const int EN13829SoftwareVersion = 2131690588;

			public const int EN2019DesignConcentrationTable = 2131690589;

			public const int ENDesignConcentrationTable = 2131690590;

			public const int ENManual = 2131690591;

			public const int EQLA = 2131690592;

			public const int EQLA75Pa = 2131690593;

			public const int EQLAMinus75Pa = 2131690594;

			public const int EQLAPlus75Pa = 2131690595;

			public const int EQLARefPa = 2131690596;

			public const int EULAMenuLabel = 2131690597;

			public const int Edit = 2131690598;

			public const int EditAddress = 2131690599;

			public const int EditDoorFan = 2131690600;

			public const int EditEquipment = 2131690601;

			public const int EditFan = 2131690602;

			public const int EditGauge = 2131690603;

			public const int EditParameters = 2131690604;

			public const int EditTechnicians = 2131690605;

			public const int EditTest = 2131690606;

			public const int Edited = 2131690607;

			public const int EffectiveLeakageAreaAt4 = 2131690608;

			public const int EffectiveLeakageAreaAt4B = 2131690609;

			public const int EffectiveLeakageAreaAtNPa = 2131690610;

			public const int EffectiveLeakageAreaISOAtNPa = 2131690611;

			public const int Elevation = 2131690612;

			public const int ElevationAboveSeaLevel = 2131690614;

			public const int ElevationASLUnits = 2131690613;

			public const int ElevationError = 2131690615;

			public const int ElevationFt = 2131690616;

			public const int ElevationNFtAreaNFtVolumeNFt = 2131690617;

			public const int ElevationNUnitsAreaNUnitsEnvelopeAreaNUnitsVolumeNUnits = 2131690618;

			public const int ElevationNUnitsAreaNUnitsVolumeNUnits = 2131690619;

			public const int ElevationRangeError = 2131690620;

			public const int ElevationUnits = 2131690621;

			public const int Email = 2131690622;

			public const int EmailAddress = 2131690623;

			public const int EmailAddress1 = 2131690624;

			public const int EmailAddressInvalid = 2131690625;

			public const int EmailAddressNonExist = 2131690626;

			public const int EmailAlreadyInUse = 2131690627;

			public const int EmailAndPasswordEmpty = 2131690628;

			public const int EmailTestBodyText = 2131690629;

			public const int EmailTestErrorText = 2131690630;

			public const int EmailTestSubjectText = 2131690631;

			public const int EmailTestTitle = 2131690632;

			public const int EmailToAuthenticateTo = 2131690633;

			public const int EmailToSendResetLinkLabel = 2131690634;

			public const int EmailXInvalid = 2131690635;

			public const int Employee = 2131690636;

			public const int EmployeeManagement = 2131690637;

			public const int EmployeeRoleDescription = 2131690638;

			public const int EmployeeViewer = 2131690639;

			public const int EnableAutoRepeat = 2131690640;

			public const int Enclosure = 2131690641;

			public const int EnclosureArea = 2131690642;

			public const int EnclosureConditions = 2131690643;

			public const int EnclosureDescription = 2131690644;

			public const int EnclosureDesign = 2131690645;

			public const int EnclosureIntegrityTest = 2131690646;

			public const int EnclosurePressureLimit = 2131690647;

			public const int EnclosurePressureLimitHeader = 2131690648;

			public const int EnclosureVolume = 2131690649;

			public const int EndUserLicenseAgreement = 2131690650;

			public const int EnterAdditionalComplianceParameters = 2131690651;

			public const int EnterAdditionalParametersForTest = 2131690652;

			public const int EnterAdditionalParametersForTestX = 2131690653;

			public const int EnterAgentQuantity = 2131690654;

			public const int EnterBuildingAndAgentDetailsAboveToEnable = 2131690655;

			public const int EnterBuildingInformation = 2131690656;

			public const int EnterBuildingLeakageTargetRequired = 2131690657;

			public const int EnterConcentrations = 2131690658;

			public const int EnterCustomFanCoefficients = 2131690659;

			public const int EnterCustomParameters = 2131690660;

			public const int EnterDataManually = 2131690661;

			public const int EnterEmailAgainInstructions = 2131690662;

			public const int EnterFanSerial = 2131690663;

			public const int EnterLicenseDetails = 2131690664;

			public const int EnterNameEmailCompany = 2131690665;

			public const int EnterNameForTest = 2131690666;

			public const int EnterNewPasswordDetailed = 2131690667;

			public const int EnterOneEmployeePerLineDetailed = 2131690668;

			public const int EnterPlannedDischargeRate = 2131690669;

			public const int EnterPostTestConditions = 2131690670;

			public const int EnterRequiredComplianceParameters = 2131690671;

			public const int EnterSearchTerm = 2131690672;

			public const int EnterTestCriteria = 2131690673;

			public const int EnterTestNotes = 2131690674;

			public const int EnterTestNotesHere = 2131690675;

			public const int EnterTested = 2131690676;

			public const int EnterTextToSearch = 2131690677;

			public const int EnterUntested = 2131690678;

			public const int EnvelopeArea = 2131690679;

			public const int EnvelopeAreaRangeError = 2131690680;

			public const int EnvelopeAreaUnits = 2131690681;

			public const int EnvelopeFlowISO9972 = 2131690682;

			public const int EnvelopeSurfaceAreaError = 2131690683;

			public const int EnvironmentalConditions = 2131690684;

			public const int EnvironmentalsNotInCompliance = 2131690685;

			public const int Equipment = 2131690686;

			public const int EquipmentNotSpecified = 2131690687;

			public const int EquipmentNotSpecifiedInstructions = 2131690688;

			public const int EquipmentSetup = 2131690689;

			public const int EquivalentLeakageArea = 2131690690;

			public const int EquivalentLeakageAreaQ50 = 2131690691;

			public const int Error = 2131690692;

			public const int ErrorActivatingXAlreadyLoggedYOneTimeLinkZ = 2131690693;

			public const int ErrorAtNTooHigh = 2131690694;

			public const int ErrorAuthAndCookieInstructions = 2131690695;

			public const int ErrorCannotGetPicturesForTest = 2131690696;

			public const int ErrorCollectingtestData = 2131690697;

			public const int ErrorContactWebSupport = 2131690698;

			public const int ErrorCreatingAccount = 2131690699;

			public const int ErrorCreatingX = 2131690700;

			public const int ErrorDisplayingExcalibrationReport = 2131690701;

			public const int ErrorEmailCannotBeRegistered = 2131690702;

			public const int ErrorGettingAuthID = 2131690703;

			public const int ErrorGettingSavedAddresses = 2131690704;

			public const int ErrorInBuildingTestReport = 2131690705;

			public const int ErrorInBuildingTestReportWithReason = 2131690706;

			public const int ErrorInCancellingSubscriptionCompanyLicensing = 2131690707;

			public const int ErrorInCancellingSubscriptionCompanySubscription = 2131690708;

			public const int ErrorInCancellingSubscriptionSelsatoSubscription = 2131690709;

			public const int ErrorInCreatingTestReport = 2131690710;

			public const int ErrorInModifyingSubscriptionCompanyLicensing = 2131690711;

			public const int ErrorInModifyingSubscriptionCompanySubscription = 2131690712;

			public const int ErrorInModifyingSubscriptionSelsatoSubscription = 2131690713;

			public const int ErrorInSavingTestLocation = 2131690714;

			public const int ErrorInTakingPayment = 2131690715;

			public const int ErrorInTakingPaymentSubscriptionCountBelowZero = 2131690716;

			public const int ErrorInTakingPaymentSubscriptionCountNotFound = 2131690717;

			public const int ErrorInTakingPaymentSubscriptionCountNotProcessed = 2131690718;

			public const int ErrorInsertingImage = 2131690719;

			public const int ErrorInsertingImageDetails = 2131690720;

			public const int ErrorLessThan = 2131690721;

			public const int ErrorLimitIs = 2131690722;

			public const int ErrorMessage = 2131690723;

			public const int ErrorMissingEmailOrTokenInstructions = 2131690724;

			public const int ErrorMissingIncorrectPassword_ChangeX = 2131690725;

			public const int ErrorNPa = 2131690726;

			public const int ErrorNeedAddress1 = 2131690727;

			public const int ErrorNeedCity = 2131690728;

			public const int ErrorNeedElevation = 2131690729;

			public const int ErrorNeedElevationPositive = 2131690730;

			public const int ErrorNeedFloorArea = 2131690731;

			public const int ErrorNeedFloorAreaPositive = 2131690732;

			public const int ErrorNeedState = 2131690733;

			public const int ErrorNeedVolume = 2131690734;

			public const int ErrorNeedVolumePositive = 2131690735;

			public const int ErrorNeedYearBuilt = 2131690736;

			public const int ErrorNeedYearBuiltPositive = 2131690737;

			public const int ErrorNeedZip = 2131690738;

			public const int ErrorNonMatchingEmailAddressses = 2131690739;

			public const int ErrorOccurredWhileProcessingYourRequest = 2131690740;

			public const int ErrorPerformingTestResultsSearch = 2131690741;

			public const int ErrorRemovingEmployeeInstructions = 2131690742;

			public const int ErrorSyncingData = 2131690743;

			public const int ErrorUpdatingAccount = 2131690744;

			public const int ErrorUpdatingCompanyAccount = 2131690745;

			public const int ErrorUpdatingCompanyInfo = 2131690746;

			public const int ErrorUpdatingUserAccount = 2131690747;

			public const int ErrorUpdatingX = 2131690748;

			public const int ErrorWrongExtension = 2131690749;

			public const int Estimate = 2131690750;

			public const int EstimateFem = 2131690751;

			public const int Estimated = 2131690752;

			public const int EstimatedDistanceFromAddress = 2131690753;

			public const int EstimatedFem = 2131690754;

			public const int EstimatedFlowExponent = 2131690755;

			public const int EstimatedLeakageArea = 2131690756;

			public const int EstimatedProratedAmount = 2131690757;

			public const int Estimating = 2131690758;

			public const int ExampleAddressName = 2131690759;

			public const int ExampleDoorFanName = 2131690760;

			public const int ExcaliburClick = 2131690761;

			public const int ExcaliburViewCertClick = 2131690762;

			public const int ExcelOpenFailure = 2131690763;

			public const int ExcelOpenFailureDirections = 2131690764;

			public const int ExceptionDisplayingExcaliburReport = 2131690765;

			public const int ExceptionThrown = 2131690766;

			public const int ExcessiveBiasWarning = 2131690767;

			public const int ExhaustFan = 2131690768;

			public const int ExhaustFanMeasurement = 2131690769;

			public const int ExhaustFanTestHeader = 2131690770;

			public const int ExhaustFanTests = 2131690771;

			public const int Exit = 2131690772;

			public const int ExperimentalFeature = 2131690773;

			public const int ExperimentalFeatureAgreementFail = 2131690774;

			public const int ExpirationDate = 2131690775;

			public const int Expired = 2131690776;

			public const int ExpiredToken = 2131690777;

			public const int ExpiresOn = 2131690778;

			public const int ExpiryDate = 2131690779;

			public const int ExponentN = 2131690780;

			public const int ExportData = 2131690781;

			public const int ExportId = 2131690782;

			public const int ExportProject = 2131690783;

			public const int ExportingDataToExcel = 2131690784;

			public const int ExtendedDischarge = 2131690785;

			public const int ExtendedDischargeRate = 2131690786;

			public const int ExtendedDischargeTooltipISO = 2131690787;

			public const int ExtendedDischargeTooltipNFPA = 2131690788;

			public const int ExtendedDischargeUserEntryTooltip = 2131690789;

			public const int FDE51Results = 2131690790;

			public const int FRangeError = 2131690791;

			public const int FTDisclaimer = 2131690792;

			public const int FTIDisclaimer = 2131690793;

			public const int FactoryDefault = 2131690794;

			public const int FactoryDefaultFlowParameters = 2131690795;

			public const int Fail = 2131690796;

			public const int Fails = 2131690797;

			public const int Fan = 2131690798;

			public const int Fan4000NeedsDM3220A = 2131690799;

			public const int Fan450NeedsDM3220A = 2131690800;

			public const int FanAttachedIs = 2131690801;

			public const int FanCalibration = 2131690802;

			public const int FanCalibrationDate = 2131690803;

			public const int FanCertificate = 2131690804;

			public const int FanCertificateForSerialNotFound = 2131690805;

			public const int FanControl = 2131690806;

			public const int FanFlow = 2131690807;

			public const int FanFlowEquationParameters = 2131690808;

			public const int FanLicenseLimit = 2131690809;

			public const int FanLicenseLimitSingular = 2131690810;

			public const int FanLocationNotSavedDiscardQ = 2131690811;

			public const int FanLocations = 2131690812;

			public const int FanModel = 2131690813;

			public const int FanOnly = 2131690814;

			public const int FanOnlyExplanation = 2131690815;

			public const int FanPa = 2131690816;

			public const int FanPressureByModelRangeUnits = 2131690817;

			public const int FanPressureTooHigh = 2131690818;

			public const int FanPressureUnits = 2131690819;

			public const int FanRange = 2131690820;

			public const int FanReports = 2131690821;

			public const int FanSavedSuccessfully = 2131690822;

			public const int FanSerialAvailable = 2131690823;

			public const int FanSerialNotAvailable = 2131690824;

			public const int FanSerialNumber = 2131690825;

			public const int FanSpeed = 2131690826;

			public const int FanTesticEquipmentGuide = 2131690827;

			public const int FanTesticLicenseInFire = 2131690828;

			public const int Fans = 2131690829;

			public const int FansAllowed = 2131690830;

			public const int FansConnected = 2131690831;

			public const int Favorites = 2131690832;

			public const int FavoritesEmptyPlaceholder = 2131690833;

			public const int Fax = 2131690834;

			public const int FiftyCharsMax = 2131690835;

			public const int File = 2131690836;

			public const int FileCouldNotBeRead = 2131690837;

			public const int FileDidNotContainKey = 2131690838;

			public const int FileGoTooltip = 2131690839;

			public const int FileNotCreated = 2131690840;

			public const int FileNotFoundInAzure = 2131690841;

			public const int FileOpenedWithProtocol = 2131690842;

			public const int FileSaveFailure = 2131690843;

			public const int FileSaveFailureInstructions = 2131690844;

			public const int FileSaved = 2131690845;

			public const int FileXDoesNotExist = 2131690846;

			public const int Filter = 2131690847;

			public const int Final = 2131690848;

			public const int FinalBiasPressure = 2131690849;

			public const int FinalConcentration = 2131690850;

			public const int FinalDensity = 2131690851;

			public const int FinalIndoors = 2131690852;

			public const int FindAReseller = 2131690853;

			public const int FindAvailableGauges = 2131690854;

			public const int FindConnectedGauges = 2131690855;

			public const int FindGauge = 2131690856;

			public const int FindGauges = 2131690857;

			public const int FindingGauge = 2131690858;

			public const int FinishTime = 2131690859;

			public const int FireApplicationName = 2131690860;

			public const int FireLicenseInFantestic = 2131690861;

			public const int FireNeedsProperConcentrationsEntered = 2131690862;

			public const int FireNoBCLAForLighterThanAir = 2131690863;

			public const int FireNoBCLAForNonStandardInterface = 2131690864;

			public const int First = 2131690865;

			public const int FirstName = 2131690866;

			public const int FirstNameTooltip = 2131690867;

			public const int FitsCalibrationReportSearchBySerialNumber = 2131690868;

			public const int FloorArea = 2131690869;

			public const int FloorAreaNAreaUnits = 2131690870;

			public const int FloorAreaNSqFt = 2131690871;

			public const int FloorAreaSqFt = 2131690872;

			public const int FloorAreaUnits = 2131690873;

			public const int Flow = 2131690874;

			public const int FlowAtNPa = 2131690875;

			public const int FlowAtRefPa = 2131690876;

			public const int FlowBasedOnLowFanPresure = 2131690877;

			public const int FlowBox = 2131690878;

			public const int FlowBoxDemoVideo = 2131690879;

			public const int FlowBoxLookupQuickGuide = 2131690880;

			public const int FlowBoxQuickGuide = 2131690881;

			public const int FlowCFM = 2131690882;

			public const int FlowCoefficientC = 2131690883;

			public const int FlowCoefficientK = 2131690884;

			public const int FlowDirection = 2131690885;

			public const int FlowEPDontMatchFanModel = 2131690886;

			public const int FlowEPResetToFactoryDefault = 2131690887;

			public const int FlowEquationParameters = 2131690888;

			public const int FlowEquationParamsHeader = 2131690889;

			public const int FlowEquationParamsPolynomialEquation = 2131690890;

			public const int FlowEquationParamsPowerCurveEquation = 2131690891;

			public const int FlowEquationParamsSelfRefEquation1 = 2131690892;

			public const int FlowEquationParamsSelfRefEquation2 = 2131690893;

			public const int FlowEquationParamsTerms = 2131690894;

			public const int FlowEquationParamsWarning = 2131690895;

			public const int FlowEquationUnitsUsed = 2131690896;

			public const int FlowEquationUsingCustom = 2131690897;

			public const int FlowEquationVersion = 2131690898;

			public const int FlowExponent = 2131690899;

			public const int FlowGraph = 2131690900;

			public const int FlowHeader = 2131690901;

			public const int FlowM3H = 2131690902;

			public const int FlowPerArea = 2131690903;

			public const int FlowPerEnvelopeAt10Pa = 2131690904;

			public const int FlowPerEnvelopeAtRefPa = 2131690905;

			public const int FlowPerFloorAreaAt10Pa = 2131690906;

			public const int FlowPerFloorAreaAtRefPa = 2131690907;

			public const int FlowPoint = 2131690908;

			public const int FlowPointCount = 2131690909;

			public const int FlowPointStepSummary = 2131690910;

			public const int FlowPressureLowWarningLine1 = 2131690911;

			public const int FlowPressureLowWarningMPLine2 = 2131690912;

			public const int FlowPressureLowWarningSPLine2 = 2131690913;

			public const int FlowPressureLowWarningSPLine3 = 2131690914;

			public const int FlowReferencePressure = 2131690915;

			public const int FlowTooLow = 2131690916;

			public const int FlowTooLowOnlyOnSome = 2131690917;

			public const int FlowTooLowWarning = 2131690918;

			public const int FlowUnits = 2131690919;

			public const int For = 2131690920;

			public const int ForDemoDebugOnly = 2131690921;

			public const int ForFansConnectedTo = 2131690922;

			public const int ForgotPassword = 2131690923;

			public const int ForgotYourPasswordQ = 2131690924;

			public const int FoundGauges = 2131690925;

			public const int FoundLocations = 2131690926;

			public const int FoundMatchingAddressInformation = 2131690927;

			public const int FoundNUpdatesForSavedFans = 2131690928;

			public const int FoundRepairedLocalData = 2131690929;

			public const int FoundSelsatoCalibrationDataDate = 2131690930;

			public const int From = 2131690931;

			public const int FromElevation = 2131690932;

			public const int FrontDoor = 2131690933;

			public const int FullAddress = 2131690934;

			public const int GPS = 2131690935;

			public const int GRangeError = 2131690936;

			public const int GarageDoor = 2131690937;

			public const int Gauge = 2131690938;

			public const int GaugeCalibration = 2131690939;

			public const int GaugeCalibrationDate = 2131690940;

			public const int GaugeCalibrationReportSearchBySerialNumber = 2131690941;

			public const int GaugeCertificate = 2131690942;

			public const int GaugeCertificateForSerialNotFound = 2131690943;

			public const int GaugeConnected = 2131690944;

			public const int GaugeControl = 2131690945;

			public const int GaugeCountChanged = 2131690946;

			public const int GaugeDescription = 2131690947;

			public const int GaugeDeviceNotFoundInDoorFans = 2131690948;

			public const int GaugeDisconnected = 2131690949;

			public const int GaugeDiscovery = 2131690950;

			public const int GaugeErrorDM2Off = 2131690951;

			public const int GaugeFailure = 2131690952;

			public const int GaugeFlowISO9972 = 2131690953;

			public const int GaugeFoundConnectFailed = 2131690954;

			public const int GaugeHadDataErrors = 2131690955;

			public const int GaugeLocation = 2131690956;

			public const int GaugeLocationWarningText = 2131690957;

			public const int GaugeMayBeToppedOut = 2131690958;

			public const int GaugeMayBeToppedOutTooltip = 2131690959;

			public const int GaugeModel = 2131690960;

			public const int GaugeNoSignalError = 2131690961;

			public const int GaugeNotListed = 2131690962;

			public const int GaugeNumber = 2131690963;

			public const int GaugeOff = 2131690964;

			public const int GaugeOnly = 2131690965;

			public const int GaugeOnlyExplanation = 2131690966;

			public const int GaugePressure = 2131690967;

			public const int GaugeReady = 2131690968;

			public const int GaugeReconnecting = 2131690969;

			public const int GaugeRefreshInstructions = 2131690970;

			public const int GaugeReports = 2131690971;

			public const int GaugeRoles = 2131690972;

			public const int GaugeSerial = 2131690973;

			public const int GaugeSerialNotAvailable = 2131690974;

			public const int GaugeSerialNotFound = 2131690975;

			public const int GaugeSerialNumber = 2131690976;

			public const int GaugeStatus = 2131690977;

			public const int Gauges = 2131690978;

			public const int GaugesConnectSameOnes = 2131690979;

			public const int GaugesDeviceDoesNotMatchDoorFan = 2131690980;

			public const int GaugesFound = 2131690981;

			public const int GaugesFoundButFewer = 2131690982;

			public const int GaugesFoundButForDifferentDevices = 2131690983;

			public const int GaugesNoDeviceRangeFound = 2131690984;

			public const int GaugesNotScanned = 2131690985;

			public const int GaugesNotScannedInstructions = 2131690986;

			public const int GaugesOff = 2131690987;

			public const int GaugesOffInstructions = 2131690988;

			public const int GaugesOffZeroReturned = 2131690989;

			public const int GaugesReady = 2131690990;

			public const int GaugesSelectDeviceRangeInstructions = 2131690991;

			public const int GaugesSetDevicesInstructions = 2131690992;

			public const int GaugesSomeNotLatest = 2131690993;

			public const int GaugesUnableToStopFans = 2131690994;

			public const int GaugesUpdateRequired = 2131690995;

			public const int GenerateReport = 2131690996;

			public const int GeneratingReport = 2131690997;

			public const int GetFromSelsato = 2131690998;

			public const int GetMyLocation = 2131690999;

			public const int GetTime = 2131691000;

			public const int GetWeather = 2131691001;

			public const int GetWeatherOffline = 2131691002;

			public const int GettingStarted = 2131691003;

			public const int Go = 2131691004;

			public const int GoButtonToolTip = 2131691005;

			public const int GoToHomePage = 2131691006;

			public const int GoToLoginPage = 2131691007;

			public const int Gone = 2131691008;

			public const int GoogleStaticMapsApiKey = 2131691009;

			public const int GpsValidation = 2131691010;

			public const int GraphHoverHelp = 2131691011;

			public const int Graphs = 2131691012;

			public const int Greater = 2131691013;

			public const int GreaterFem = 2131691014;

			public const int GreaterThan = 2131691015;

			public const int GreaterThanOrEqualTo = 2131691016;

			public const int GreatestBiasPressure = 2131691017;

			public const int GreatestInitialBiasPressure = 2131691018;

			public const int GreatestRoomPressure = 2131691019;

			public const int Grid = 2131691020;

			public const int Group = 2131691021;

			public const int HERSRaterID = 2131691022;

			public const int HERSRaterIDTooltip = 2131691023;

			public const int Halocarbon = 2131691024;

			public const int HeaderHide = 2131691025;

			public const int HeaderShow = 2131691026;

			public const int HeatingCapacity = 2131691027;

			public const int HeatingCapacityInvalid = 2131691028;

			public const int HeatingCapacityKbtuH = 2131691029;

			public const int HeatingSystemMethod = 2131691030;

			public const int HeightOfBuildingFromGround = 2131691031;

			public const int HeightTempDiff = 2131691032;

			public const int Hello = 2131691033;

			public const int Help = 2131691034;

			public const int HeptaneDisclaimer = 2131691035;

			public const int HeptaneDisclaimerAPSAD = 2131691036;

			public const int Hide = 2131691037;

			public const int HideDetails = 2131691038;

			public const int HideGaugeDisplay = 2131691039;

			public const int HighBarometricWarning = 2131691040;

			public const int HighFanPressureWarning = 2131691041;

			public const int HighMinimumConcentrationWarning = 2131691042;

			public const int HighNWarning = 2131691043;

			public const int HighNWarningFireCombined = 2131691044;

			public const int HighNWarningGeneral = 2131691045;

			public const int HighTargetForHighBaseline = 2131691046;

			public const int HighTargetForHighBaselineTarget = 2131691047;

			public const int HighTemperatureWarning = 2131691048;

			public const int HistoryAutoHideToolTip = 2131691049;

			public const int HoldTime = 2131691050;

			public const int HoldTimeAnalysis = 2131691051;

			public const int House = 2131691052;

			public const int HouseReferencePressure = 2131691053;

			public const int IECC = 2131691054;

			public const int IECC2012SPBlowerDoorTest = 2131691055;

			public const int IECC2015MPBlowerDoorTest = 2131691056;

			public const int IECC2015RSPBlowerDoorTest = 2131691057;

			public const int IECC3802016 = 2131691058;

			public const int IECCBlowerDoorTest = 2131691059;

			public const int IECCDuctTest = 2131691060;

			public const int IECCSPDuctTest = 2131691061;

			public const int IPAddressToAdd = 2131691062;

			public const int IPSearchExplanation = 2131691063;

			public const int IPSearchList = 2131691064;

			public const int ISO2000 = 2131691065;

			public const int ISO2000DesignConcentrationTable = 2131691066;

			public const int ISO2006 = 2131691067;

			public const int ISO2006DesignConcentrationTable = 2131691068;

			public const int ISO2015 = 2131691069;

			public const int ISO9972 = 2131691070;

			public const int ISO9972BlowerDoorTest = 2131691071;

			public const int ISO9972EU = 2131691072;

			public const int ISO9972EU1DMPBlowerDoorTest = 2131691073;

			public const int ISO9972EU2DMPBlowerDoorTest = 2131691074;

			public const int ISO9972EUBlowerDoorTest = 2131691075;

			public const int ISO9972EUManual = 2131691076;

			public const int ISO9972FR = 2131691077;

			public const int ISO9972FR1DMPBlowerDoorTest = 2131691078;

			public const int ISO9972FR2DMPBlowerDoorTest = 2131691079;

			public const int ISO9972FRBlowerDoorTest = 2131691080;

			public const int ISODesignConcentrationTable = 2131691081;

			public const int ISOManual = 2131691082;

			public const int ISONetProtectedVolume = 2131691083;

			public const int ISOPointsRequirement = 2131691084;

			public const int ISOWarningNoSampleData = 2131691085;

			public const int IfYouAreIndoorsTryMovingOutside = 2131691086;

			public const int Ignore = 2131691087;

			public const int ImageUnavailable = 2131691088;

			public const int Imperial = 2131691089;

			public const int ImperialMixed = 2131691090;

			public const int ImportProject = 2131691091;

			public const int ImportTest = 2131691092;

			public const int InASampleOf = 2131691093;

			public const int InComplianceBiasDuration = 2131691094;

			public const int InComplianceCorrelation = 2131691095;

			public const int InComplianceDirections = 2131691096;

			public const int InComplianceHeader = 2131691097;

			public const int InComplianceHeightTemp = 2131691098;

			public const int InComplianceOutdoorTemp = 2131691099;

			public const int InComplianceSlope = 2131691100;

			public const int InComplianceTargetDuration = 2131691101;

			public const int InComplianceTargetPoints = 2131691102;

			public const int IncludeAllReadings = 2131691103;

			public const int IncludesBaseline = 2131691104;

			public const int IndicateTypeOfTesting = 2131691105;

			public const int IndicateWindSpeed = 2131691106;

			public const int Individual = 2131691107;

			public const int IndividualControl = 2131691108;

			public const int IndividualControlExplanation = 2131691109;

			public const int IndividualControlIsOn = 2131691110;

			public const int IndividualFan = 2131691111;

			public const int IndoorNDegFOutdoorNDegF = 2131691112;

			public const int IndoorNTemperatureUnitsOutdoorMTemperatureUnits = 2131691113;

			public const int IndoorTempError = 2131691114;

			public const int Indoors = 2131691115;

			public const int InducedBuildingPressure = 2131691116;

			public const int InducedPressure = 2131691117;

			public const int InducedPressurePa = 2131691118;

			public const int InducedPressureResult = 2131691119;

			public const int InducedPressureResultPa = 2131691120;

			public const int InducedPressureResultPressureUnits = 2131691121;

			public const int InducedPressureSamples = 2131691122;

			public const int InducedPressureTooltip = 2131691123;

			public const int InducedPressureType = 2131691124;

			public const int InducedPressureUnits = 2131691125;

			public const int InertGas = 2131691126;

			public const int InfiltrationEffects = 2131691127;

			public const int Initial = 2131691128;

			public const int InitialAppDensity = 2131691129;

			public const int InitialAverage = 2131691130;

			public const int InitialBiasPressure = 2131691131;

			public const int InitialColumnPressure = 2131691132;

			public const int InitialColumnPressureToolTip = 2131691133;

			public const int InitialConcExplanation = 2131691134;

			public const int InitialConcentration = 2131691135;

			public const int InitialConcentrationISO = 2131691136;

			public const int InitialConcentrationNFPA = 2131691137;

			public const int InitialConcentrationTooltipISO = 2131691138;

			public const int InitialConcentrationTooltipNFPA = 2131691139;

			public const int InitialDensity = 2131691140;

			public const int InitialIndoors = 2131691141;

			public const int InitialLessThanDesignWarning = 2131691142;

			public const int InitialSampleCompleted = 2131691143;

			public const int InitializedGM = 2131691144;

			public const int InitializingGM = 2131691145;

			public const int InitializingGauge = 2131691146;

			public const int Inside = 2131691147;

			public const int InsideTempF = 2131691148;

			public const int InsideTempRangeError = 2131691149;

			public const int InsideTempRangeErrorUnits = 2131691150;

			public const int InsideTempUnits = 2131691151;

			public const int InstallLicense = 2131691152;

			public const int Installer = 2131691153;

			public const int Intercept = 2131691154;

			public const int InterceptCL = 2131691155;

			public const int InterceptCd = 2131691156;

			public const int InterceptCenv = 2131691157;

			public const int InterceptCp = 2131691158;

			public const int InterfaceHeight = 2131691159;

			public const int InterfaceHeightChartLabel = 2131691160;

			public const int IntermediateFlowATTMA = 2131691161;

			public const int InternetConnectionRequired = 2131691162;

			public const int InternetConnectionRequiredTryAgain = 2131691163;

			public const int InternetResources = 2131691164;

			public const int Into = 2131691165;

			public const int Into1 = 2131691166;

			public const int Invalid = 2131691167;

			public const int InvalidAuthToken = 2131691168;

			public const int InvalidEmailAddress = 2131691169;

			public const int InvalidEmailOrPassword = 2131691170;

			public const int InvalidEmailXUserNotAdded = 2131691171;

			public const int InvalidEmailsDetectedInX = 2131691172;

			public const int InvalidFirstNameXUserNotAdded = 2131691173;

			public const int InvalidGauges = 2131691174;

			public const int InvalidInformationWasPassedInToTheFunction = 2131691175;

			public const int InvalidLastNameXUserNotAdded = 2131691176;

			public const int InvalidNumberFormat = 2131691177;

			public const int InvalidOneTimeLink = 2131691178;

			public const int InvalidPassword = 2131691179;

			public const int InvalidPassword8Chars = 2131691180;

			public const int InvalidPasswordOrPasswordToken = 2131691181;

			public const int InvalidTestData = 2131691182;

			public const int InvalidThickInterfaceAndHoldTime = 2131691183;

			public const int InvalidUserAccount = 2131691184;

			public const int InvitationList = 2131691185;

			public const int InvitationWasRemoved = 2131691186;

			public const int InviteNewUser = 2131691187;

			public const int InviteTestViewers = 2131691188;

			public const int InviteUsersToJoinCompany = 2131691189;

			public const int InviteViewersToJoinCompany = 2131691190;

			public const int ItIsRecommendedConnectedToWiFi = 2131691191;

			public const int JoinCompany = 2131691192;

			public const int JustNow = 2131691193;

			public const int K1RangeError = 2131691194;

			public const int K2RangeError = 2131691195;

			public const int K3RangeError = 2131691196;

			public const int K4RangeError = 2131691197;

			public const int KRangeError = 2131691198;

			public const int KUnit = 2131691199;

			public const int KeepMeSignedIn = 2131691200;

			public const int LEEDPermeabilityAtNPa = 2131691201;

			public const int LVRTooltip = 2131691202;

			public const int LanguageToUse = 2131691203;

			public const int LanguageWord = 2131691204;

			public const int Last = 2131691205;

			public const int LastModifiedOn = 2131691206;

			public const int LastName = 2131691207;

			public const int LastNameTooltip = 2131691208;

			public const int LastTest = 2131691209;

			public const int Last_LC = 2131691210;

			public const int Latitude = 2131691211;

			public const int LeakPercentageLessThan = 2131691212;

			public const int LeakPercentageLessThanOrEqualTo = 2131691213;

			public const int LeakToVolumeNeg = 2131691214;

			public const int LeakToVolumePos = 2131691215;

			public const int LeakageArea = 2131691216;

			public const int LeakageArea1 = 2131691217;

			public const int LeakageAreaPerEnvelopeAtRefPa = 2131691218;

			public const int LeakageAreaPerFloorAreaAtRefPa = 2131691219;

			public const int LeakageAreaSame = 2131691220;

			public const int LeakageExponent = 2131691221;

			public const int LeakageExponentLower = 2131691222;

			public const int LeakageExponentUpper = 2131691223;

			public const int LeakageFactor = 2131691224;

			public const int LeakageSplit = 2131691225;

			public const int LeakageToOutside = 2131691226;

			public const int LegacyAirLeakageTest = 2131691227;

			public const int LegacyDuctLeakageTest = 2131691228;

			public const int Length = 2131691229;

			public const int Less = 2131691230;

			public const int LessFem = 2131691231;

			public const int Level = 2131691232;

			public const int LicencedStandards = 2131691233;

			public const int LicenseCalculatesLeftExplanation = 2131691234;

			public const int LicenseContactSelsato = 2131691235;

			public const int LicenseExpiredFanTestic = 2131691236;

			public const int LicenseExpiredFire = 2131691237;

			public const int LicenseExpiredOn = 2131691238;

			public const int LicenseExpiringEnergy = 2131691239;

			public const int LicenseExpiringFire = 2131691240;

			public const int LicenseFeatureNeedsPayingFor = 2131691241;

			public const int LicenseFeatureNeedsPayingForLite = 2131691242;

			public const int LicenseGeneratesLeftExplanation = 2131691243;

			public const int LicenseInfo = 2131691244;

			public const int LicenseRunsLeftExplanation = 2131691245;

			public const int LicenseSavesLeftExplanation = 2131691246;

			public const int LicensedTo = 2131691247;

			public const int LicensedToHeader = 2131691248;

			public const int LicensingIssue = 2131691249;

			public const int LicensingIssueFire = 2131691250;

			public const int Light = 2131691251;

			public const int LinearRamp = 2131691252;

			public const int LinearRampStepSummary = 2131691253;

			public const int LinkToRCloudAccount = 2131691254;

			public const int LinkToRCloudAccountTooltip = 2131691255;

			public const int List = 2131691256;

			public const int ListEmployees = 2131691257;

			public const int ListExternalViewers = 2131691258;

			public const int ListViewers = 2131691259;

			public const int Loading = 2131691260;

			public const int LoadingData = 2131691261;

			public const int Location = 2131691262;

			public const int LocationDisabled = 2131691263;

			public const int LocationDisabledDialogWarning = 2131691264;

			public const int LocationLabel = 2131691265;

			public const int LocationNameRequired = 2131691266;

			public const int LocationTooltip = 2131691267;

			public const int LogDataFor = 2131691268;

			public const int LoggedOutInactivityMessage = 2131691269;

			public const int LoggingErrorReport = 2131691270;

			public const int LoggingIn = 2131691271;

			public const int LoginAfterActivate = 2131691272;

			public const int LoginError = 2131691273;

			public const int LoginNewPasswordInstructions = 2131691274;

			public const int Longitude = 2131691275;

			public const int LostConnectionCantStartTest = 2131691276;

			public const int LostConnectionReconnectAndResume = 2131691277;

			public const int LostConnectionStoppingCapture = 2131691278;

			public const int LostConnectionTapReconnectOrCancel = 2131691279;

			public const int LostConnectionToDM32 = 2131691280;

			public const int LostConnectionToDM32ReconnectResume = 2131691281;

			public const int Low = 2131691282;

			public const int LowBarometricWarning = 2131691283;

			public const int LowFanPressureWarning = 2131691284;

			public const int LowMinimumConcentrationWarning = 2131691285;

			public const int LowNWarning = 2131691286;

			public const int LowNWarningFireCombined = 2131691287;

			public const int LowNWarningGeneral = 2131691288;

			public const int LowTemperatureWarning = 2131691289;

			public const int LowerConfidence = 2131691290;

			public const int LowerLeakageArea = 2131691291;

			public const int LowerLeakageArea1 = 2131691292;

			public const int LowerLeakageAreaAt = 2131691293;

			public const int LowerLeakageFraction = 2131691294;

			public const int LowerLeakageFractionTooltip = 2131691295;

			public const int LowerLeaksTest = 2131691296;

			public const int LowestRoomPressure = 2131691297;

			public const int LowestUncertainty = 2131691298;

			public const int MFRangeError = 2131691299;

			public const int Magnehelic = 2131691300;

			public const int MakeMaxGreaterThanMin = 2131691301;

			public const int MakeMinGreaterThanZero = 2131691302;

			public const int Manage = 2131691303;

			public const int ManageAccountEquipment = 2131691304;

			public const int ManageAccountSettings = 2131691305;

			public const int ManageCompany = 2131691306;

			public const int ManageCompanyDetails = 2131691307;

			public const int ManageCompanyLicensing = 2131691308;

			public const int ManageDetails = 2131691309;

			public const int ManageEquipment = 2131691310;

			public const int ManageFan = 2131691311;

			public const int ManageFans = 2131691312;

			public const int ManageFlowEquationParameters = 2131691313;

			public const int ManageLicensing = 2131691314;

			public const int ManageRCloud = 2131691315;

			public const int ManageRCloudAccountSettings = 2131691316;

			public const int ManageRCloudEquipment = 2131691317;

			public const int ManageRCloudSubscriptions = 2131691318;

			public const int ManageRCloudTestLocations = 2131691319;

			public const int ManageSubscriptions = 2131691320;

			public const int ManageTestLocations = 2131691321;

			public const int ManageUserAccountDetails = 2131691322;

			public const int ManageUsersAndLicensing = 2131691323;

			public const int ManageUsersAndViewers = 2131691324;

			public const int ManagerRoleDescription = 2131691325;

			public const int ManualUpload = 2131691326;

			public const int Manuals = 2131691327;

			public const int Manufacturer = 2131691328;

			public const int Map = 2131691329;

			public const int MapDataProvidedBy = 2131691330;

			public const int MapUnavailable = 2131691331;

			public const int MapViewError = 2131691332;

			public const int Mass = 2131691333;

			public const int MassFlow = 2131691334;

			public const int MatchingAddressFoundWithNameUpdateWithName = 2131691335;

			public const int MaxAllowedBelowCeiling = 2131691336;

			public const int MaxAllowedLowerLeakage = 2131691337;

			public const int MaxAllowedUpperLeakage = 2131691338;

			public const int MaxBelowCeiling_AtLeakageFractionHalf = 2131691339;

			public const int MaxFlowAt4 = 2131691340;

			public const int MaxLeakageAreaAllowed = 2131691341;

			public const int MaxLeakageToMaintainHoldTime = 2131691342;

			public const int MaxLowerLeakage_AtLeakageFractionHalf = 2131691343;

			public const int MaxPressureBelowMinimum = 2131691344;

			public const int MaxUpperLeakage_AtLeakageFractionHalf = 2131691345;

			public const int MaximumAllowableLeakage = 2131691346;

			public const int MaximumAllowableLeakageAtFor = 2131691347;

			public const int MaximumAllowableLeakageTooltip = 2131691348;

			public const int MaximumChangeOf = 2131691349;

			public const int MaximumFloodedHeight = 2131691350;

			public const int MaximumFloodedHeightTooltip = 2131691351;

			public const int MaximumHumidity = 2131691352;

			public const int Me = 2131691353;

			public const int Measured = 2131691354;

			public const int MeasuredAhuFlowCFM = 2131691355;

			public const int MeasuredAhuFlowUnits = 2131691356;

			public const int MeasuredAirflowMethod = 2131691357;

			public const int MeasuredDirectly = 2131691358;

			public const int MeasuredDuctPressure = 2131691359;

			public const int MeasuredDuctPresureNPa = 2131691360;

			public const int MeasuredDuctPresureNPressureUnits = 2131691361;

			public const int MeasuredFem = 2131691362;

			public const int MeasuredFlowISO9972 = 2131691363;

			public const int MeasuredFlowUnits = 2131691364;

			public const int MeasuredFlows = 2131691365;

			public const int MeasuredPressureUnits = 2131691366;

			public const int Measurement = 2131691367;

			public const int MeasurementFem = 2131691368;

			public const int Measuring = 2131691369;

			public const int Method1 = 2131691370;

			public const int Method2 = 2131691371;

			public const int Method3 = 2131691372;

			public const int MethodA = 2131691373;

			public const int MethodB = 2131691374;

			public const int MethodC = 2131691375;

			public const int MethodConcentration = 2131691376;

			public const int MethodMass = 2131691377;

			public const int MethodVolume = 2131691378;

			public const int Metric = 2131691379;

			public const int MfgHome = 2131691380;

			public const int Mid = 2131691381;

			public const int MinConcentrationCannotBeLessThan85Pct = 2131691382;

			public const int MinNegLeakageToBeUnderEnclosurePressureLimit = 2131691383;

			public const int MinPosLeakageToBeUnderEnclosurePressureLimit = 2131691384;

			public const int MinRequiredLeakageNeg = 2131691385;

			public const int MinRequiredLeakagePos = 2131691386;

			public const int MinRequiredVentingNegTooltip = 2131691387;

			public const int MinRequiredVentingPosTooltip = 2131691388;

			public const int MinimumConcentration = 2131691389;

			public const int MinimumConcentrationISO = 2131691390;

			public const int MinimumConcentrationNFPA = 2131691391;

			public const int MinimumConcentrationRequirement = 2131691392;

			public const int MinimumConcentrationSuggestion = 2131691393;

			public const int MinimumConcentrationSuggestionAPSAD = 2131691394;

			public const int MinimumConcentrationTooltipISO = 2131691395;

			public const int MinimumConcentrationTooltipNFPA = 2131691396;

			public const int MinimumDensity = 2131691397;

			public const int MinimumFlow = 2131691398;

			public const int MinimumHumidity = 2131691399;

			public const int MinimumTestPressureX = 2131691400;

			public const int Minutes = 2131691401;

			public const int Missing = 2131691402;

			public const int MissingInvalidToken = 2131691403;

			public const int MissingPrimary = 2131691404;

			public const int MobileHotspotAddress = 2131691405;

			public const int Model = 2131691406;

			public const int ModifiedRCloudInformation1 = 2131691407;

			public const int ModifiedRCloudInformation2 = 2131691408;

			public const int ModifiedRCloudInformation3 = 2131691409;

			public const int ModifiedRCloudSubscription = 2131691410;

			public const int ModifyRCloudLicensingSubscription = 2131691411;

			public const int ModifyRCloudSubscription = 2131691412;

			public const int ModifySubscriptions = 2131691413;

			public const int ModifyingRCloudSubscription = 2131691414;

			public const int MonthlySubscriptionCharge = 2131691415;

			public const int MonthlySubscriptionChargeInformation = 2131691416;

			public const int More = 2131691417;

			public const int MostRecent = 2131691418;

			public const int MoveToDoorFan1 = 2131691419;

			public const int MultiFamilyPressurizationAdjacentUnitsNotAllowed = 2131691420;

			public const int MultiFanGaugeSetup = 2131691421;

			public const int MultiPoint = 2131691422;

			public const int MultiPointBlowerDoorTest = 2131691423;

			public const int MultiPointTests = 2131691424;

			public const int Multifamily = 2131691425;

			public const int MultifamilyReferencePressure = 2131691426;

			public const int MultipleGaugesFound = 2131691427;

			public const int MultiplyBy = 2131691428;

			public const int MultipointTestDataSet = 2131691429;

			public const int MustBeCompanyOwnerManager = 2131691430;

			public const int MustBeOnline = 2131691431;

			public const int MustIncludeNameForTest = 2131691432;

			public const int MyAddresses = 2131691433;

			public const int MyCalibrations = 2131691434;

			public const int MyCalibrationsHelpText = 2131691435;

			public const int MyDoorFans = 2131691436;

			public const int MyLocation = 2131691437;

			public const int MyProfile = 2131691438;

			public const int MySavedAddresses = 2131691439;

			public const int MySavedFans = 2131691440;

			public const int MyTests = 2131691441;

			public const int MyTestsFilteredBy = 2131691442;

			public const int MyTools = 2131691443;

			public const int NANoSlash = 2131691444;

			public const int NAWithSlash = 2131691445;

			public const int NFPA2004 = 2131691446;

			public const int NFPA2008DesignConcentrationTable = 2131691447;

			public const int NFPA2012 = 2131691448;

			public const int NFPA2012DesignConcentrationTable = 2131691449;

			public const int NFPAManual = 2131691450;

			public const int NFPAPointsRequirement = 2131691451;

			public const int NGaugesAttached = 2131691452;

			public const int NLALessThan = 2131691453;

			public const int NLALessThanOrEqualTo = 2131691454;

			public const int NRangeError = 2131691455;

			public const int NReadingsTaken = 2131691456;

			public const int NReadingsTakenOverNSeconds = 2131691457;

			public const int NSecondsRemaining = 2131691458;

			public const int Name = 2131691459;

			public const int NameAlreadyInUse = 2131691460;

			public const int NarrowSearch = 2131691461;

			public const int Negative = 2131691462;

			public const int NegativeFanPressureWarning = 2131691463;

			public const int NegativeFanPressuresNotAllowed = 2131691464;

			public const int NegativeHoldTimeForProtectedAndRoomHeights = 2131691465;

			public const int NegativePRVArea = 2131691466;

			public const int NegativePRVAreaNeeded = 2131691467;

			public const int NegativePeakPressure = 2131691468;

			public const int NegativePeakPressureTooltip = 2131691469;

			public const int NegativePressureDuringPressurize = 2131691470;

			public const int NegativePressureResult = 2131691471;

			public const int NegativeResults = 2131691472;

			public const int NetworkChangedCheckingConnection = 2131691473;

			public const int NetworkError = 2131691474;

			public const int Neutralization = 2131691475;

			public const int NeutralizationExplanation = 2131691476;

			public const int Nevermind = 2131691477;

			public const int New = 2131691478;

			public const int NewAccountNoCompany = 2131691479;

			public const int NewAccountPassword = 2131691480;

			public const int NewAccountPasswordInstructions = 2131691481;

			public const int NewAddress = 2131691482;

			public const int NewConstructionOrNotMapped = 2131691483;

			public const int NewConstructionQ = 2131691484;

			public const int NewDoorFan = 2131691485;

			public const int NewFan = 2131691486;

			public const int NewFileCreated = 2131691487;

			public const int NewFileCreatedWithProtocol = 2131691488;

			public const int NewGauge = 2131691489;

			public const int NewGroup = 2131691490;

			public const int NewLine = 2131691491;

			public const int NewMonthlySubscriptionAmount = 2131691492;

			public const int NewMonthlySubscriptionDeltaGreaterThanZero = 2131691493;

			public const int NewMonthlySubscriptionDeltaLessThanZero = 2131691494;

			public const int NewNumberOfRCloudPaidLicenses = 2131691495;

			public const int NewProject = 2131691496;

			public const int NewSelsatoActivationAndSetPasswordLink = 2131691497;

			public const int NewSelsatoActivationAndSetPasswordLinkLine1 = 2131691498;

			public const int NewSelsatoActivationAndSetPasswordLinkLine2 = 2131691499;

			public const int NewSelsatoActivationAndSetPasswordLinkLine3 = 2131691500;

			public const int NewSet = 2131691501;

			public const int NewTemplateAvailable = 2131691502;

			public const int NewTemplateAvailableInstructions = 2131691503;

			public const int NewTest = 2131691504;

			public const int NewTestAtThisLocation = 2131691505;

			public const int NewTestFan = 2131691506;

			public const int NewTestLocation = 2131691507;

			public const int NewTestOrResumeExplanation = 2131691508;

			public const int NewTestOrResumeQuestion = 2131691509;

			public const int NewVersionTitle = 2131691510;

			public const int Next = 2131691511;

			public const int NextEmptyOrIncompletePoint = 2131691512;

			public const int NextStep = 2131691513;

			public const int Nickname = 2131691514;

			public const int No = 2131691515;

			public const int NoAddressesFoundTitle = 2131691516;

			public const int NoBuildingElevationToCalculateBarometric = 2131691517;

			public const int NoBuildingEnvelope = 2131691518;

			public const int NoBuildingFloor = 2131691519;

			public const int NoBuildingHeight = 2131691520;

			public const int NoBuildingVolume = 2131691521;

			public const int NoCalibrationDataFoundForModelSerial = 2131691522;

			public const int NoCalibrationForTestFilesWithSampleData = 2131691523;

			public const int NoCertificateFound = 2131691524;

			public const int NoCompanyAssoicatedWithUserAccount = 2131691525;

			public const int NoContentAvailable = 2131691526;

			public const int NoCountryFound = 2131691527;

			public const int NoDM2sFound = 2131691528;

			public const int NoDM2sFoundInstructions = 2131691529;

			public const int NoDataForChemical = 2131691530;

			public const int NoDataFromWebApi = 2131691531;

			public const int NoDestinationFolder = 2131691532;

			public const int NoEquipmentFoundLine1 = 2131691533;

			public const int NoEquipmentFoundLine2 = 2131691534;

			public const int NoFanPressure = 2131691535;

			public const int NoFanPressureDetail = 2131691536;

			public const int NoFanPressureSuggestedInstructions = 2131691537;

			public const int NoFanSelected = 2131691538;

			public const int NoFansFoundTitle = 2131691539;

			public const int NoFlow = 2131691540;

			public const int NoFullyEnteredPoints = 2131691541;

			public const int NoGaugeConnected = 2131691542;

			public const int NoGaugesAttached = 2131691543;

			public const int NoGaugesFound = 2131691544;

			public const int NoGaugesFoundOnNetwork = 2131691545;

			public const int NoGaugesFoundTitle = 2131691546;

			public const int NoHelpVersionInfo = 2131691547;

			public const int NoIndoorTemp = 2131691548;

			public const int NoInternet = 2131691549;

			public const int NoInviteIdCouldBeFound = 2131691550;

			public const int NoInviteesFound = 2131691551;

			public const int NoLocationsFoundText = 2131691552;

			public const int NoMatchesFound = 2131691553;

			public const int NoNegativePressures = 2131691554;

			public const int NoNegativePressuresInert = 2131691555;

			public const int NoNegativePressuresVdSWarning = 2131691556;

			public const int NoNegativeVentArea = 2131691557;

			public const int NoNotesEntered = 2131691558;

			public const int NoOutdoorTemp = 2131691559;

			public const int NoPeakDataForAerosol = 2131691560;

			public const int NoPhotosAdded = 2131691561;

			public const int NoPhotosForTest = 2131691562;

			public const int NoPhotosHeader = 2131691563;

			public const int NoPositiveVentArea = 2131691564;

			public const int NoProtocolSelected = 2131691565;

			public const int NoProtocolShuttingDown = 2131691566;

			public const int NoRangeData = 2131691567;

			public const int NoSavedAddressesFound = 2131691568;

			public const int NoSavedFansFound = 2131691569;

			public const int NoSavedFansFoundTapManageFans = 2131691570;

			public const int NoSerialNumber = 2131691571;

			public const int NoTechnicianRecordFound = 2131691572;

			public const int NoTestDataNoCalc = 2131691573;

			public const int NoTestFoundWithPassedInInformation = 2131691574;

			public const int NoTestIdWasPassedInToTheFunction = 2131691575;

			public const int NoTestPoints = 2131691576;

			public const int NoTestsFound = 2131691577;

			public const int NoTestsFoundTapToGetStarted = 2131691578;

			public const int NoWindEffect = 2131691579;

			public const int NominalFanFlow = 2131691580;

			public const int NominalFlowResult = 2131691581;

			public const int NominalFlowResultNCFMNFlowRef = 2131691582;

			public const int NominalFlowResultNUnitMFlowRefNoUnit = 2131691583;

			public const int NominalFlowResultNUnitNFlowRefNoUnit = 2131691584;

			public const int NonStandMod = 2131691585;

			public const int None = 2131691586;

			public const int NormalizedLeakageArea = 2131691587;

			public const int NotApplicable = 2131691588;

			public const int NotAvailable = 2131691589;

			public const int NotCompliant = 2131691590;

			public const int NotConfirmed = 2131691591;

			public const int NotConnected = 2131691592;

			public const int NotConnectedSearchAgain = 2131691593;

			public const int NotFound = 2131691594;

			public const int NotLessThan = 2131691595;

			public const int NotLicensed = 2131691596;

			public const int NotNow = 2131691597;

			public const int NotValidIP = 2131691598;

			public const int NotValidPageNumber = 2131691599;

			public const int NoteThisIsForPersonalVerificationOnly = 2131691600;

			public const int NoteUnableToChangeAFterTestStart = 2131691601;

			public const int Notes = 2131691602;

			public const int NumAddressesFound = 2131691603;

			public const int NumDaysAgo = 2131691604;

			public const int NumHoursAgo = 2131691605;

			public const int NumMinutesAgo = 2131691606;

			public const int NumReadingsPerPoint = 2131691607;

			public const int NumTestsCouldntUploadAutomatically = 2131691608;

			public const int NumTestsUploaded = 2131691609;

			public const int Number = 2131691610;

			public const int NumberNPressureVariation = 2131691611;

			public const int NumberNPressureVariationUSACE = 2131691612;

			public const int NumberOf = 2131691613;

			public const int NumberOfAllocatedPaidRCloudLicenses = 2131691614;

			public const int NumberOfBiasPressurePoints = 2131691615;

			public const int NumberOfComplementaryRCloudLicenses = 2131691616;

			public const int NumberOfFansCalculatorTool = 2131691617;

			public const int NumberOfPaidRCloudLicenses = 2131691618;

			public const int NumberOfRCloudEnabledUserAccounts = 2131691619;

			public const int NumberOfRCloudEnabledUserAccountsRequiringLicensing = 2131691620;

			public const int NumberOfRepeats = 2131691621;

			public const int NumberOfStories = 2131691622;

			public const int NumberOfTests = 2131691623;

			public const int NumberStoriesRangeError = 2131691624;

			public const int OK = 2131691625;

			public const int Of = 2131691626;

			public const int Offline = 2131691627;

			public const int OfflineCannotUpload = 2131691628;

			public const int OfflineSignout = 2131691629;

			public const int OfflineSignoutWarning1 = 2131691630;

			public const int OfflineSignoutWarning2 = 2131691631;

			public const int OfflineTests = 2131691632;

			public const int OfflineUploadNeeded = 2131691633;

			public const int OnFansConnectedToGauge = 2131691634;

			public const int OnGraphsShow = 2131691635;

			public const int OneAddressFound = 2131691636;

			public const int OneDayAgo = 2131691637;

			public const int OneDirectionWarning = 2131691638;

			public const int OneEmployeePerLineDetailed = 2131691639;

			public const int OneGaugesFound = 2131691640;

			public const int OneHourAgo = 2131691641;

			public const int OneMinuteAgo = 2131691642;

			public const int OneOrMoreTestsHaveCorruptData = 2131691643;

			public const int OneTimeLoginInvalid = 2131691644;

			public const int OnlineStatusChanged = 2131691645;

			public const int OnlyOneRangeLineCanHaveData = 2131691646;

			public const int OnlySixPhotos = 2131691647;

			public const int Open = 2131691648;

			public const int Open22 = 2131691649;

			public const int OpenAsNewTest = 2131691650;

			public const int OpenCreateTestFile = 2131691651;

			public const int OpenNewFile = 2131691652;

			public const int OpenPairingControl = 2131691653;

			public const int OpenProject = 2131691654;

			public const int OpenTest = 2131691655;

			public const int OperatingTemperature = 2131691656;

			public const int OperatingTemperatureISOExplanation = 2131691657;

			public const int OperatingTemperatureNFPAExplanation = 2131691658;

			public const int OperatorIsInside = 2131691659;

			public const int OperatorIsOutside = 2131691660;

			public const int OperatorLocation = 2131691661;

			public const int Optional = 2131691662;

			public const int OptionalEnterParametersForTest = 2131691663;

			public const int OptionalEnterParametersForTestXToPass = 2131691664;

			public const int Options = 2131691665;

			public const int Or = 2131691666;

			public const int Other = 2131691667;

			public const int OtherDevices = 2131691668;

			public const int OtherGauges = 2131691669;

			public const int OtherTests = 2131691670;

			public const int OtherViewableTests = 2131691671;

			public const int OutdoorTempError = 2131691672;

			public const int Outdoors = 2131691673;

			public const int Outside = 2131691674;

			public const int OutsideNorthAmerica = 2131691675;

			public const int OutsideTempF = 2131691676;

			public const int OutsideTempRangeError = 2131691677;

			public const int OutsideTempRangeErrorUnits = 2131691678;

			public const int OutsideTempUnits = 2131691679;

			public const int Override90PercentStatement = 2131691680;

			public const int OverrideCmin = 2131691681;

			public const int OverrideCminStatement = 2131691682;

			public const int OverrideHeStatement = 2131691683;

			public const int OverwriteFailure = 2131691684;

			public const int OverwriteFailureInstructions = 2131691685;

			public const int Owner = 2131691686;

			public const int OwnerRoleDescription = 2131691687;

			public const int Pa = 2131691688;

			public const int PaPerSecond = 2131691689;

			public const int PageNumber = 2131691690;

			public const int PageNumberOf = 2131691691;

			public const int PaidLicense = 2131691692;

			public const int PairedTCPGauges = 2131691693;

			public const int ParamtersCreatedOn = 2131691694;

			public const int Pass = 2131691695;

			public const int PassOrFailCriteria = 2131691696;

			public const int Passes = 2131691697;

			public const int PassingFlowResult = 2131691698;

			public const int PassingValueLessThanEqualX = 2131691699;

			public const int PassingXResult = 2131691700;

			public const int Password = 2131691701;

			public const int PasswordChangeInstructions = 2131691702;

			public const int PasswordInstructions = 2131691703;

			public const int PasswordNotChanged = 2131691704;

			public const int PasswordResetEmailSent = 2131691705;

			public const int PasswordResetTokenExpired = 2131691706;

			public const int PasswordResetTokenInvalid = 2131691707;

			public const int PasswordSuccessfullyChanged = 2131691708;

			public const int PasswordSuccessfullyUpdated = 2131691709;

			public const int PasswordUpdatedSuccessfully = 2131691710;

			public const int PasteFromClipboard = 2131691711;

			public const int PasteInLicenseKeyBelow = 2131691712;

			public const int PasteInLicensingKey = 2131691713;

			public const int Pause = 2131691714;

			public const int PauseAndChangeRange = 2131691715;

			public const int PauseToReverseFan = 2131691716;

			public const int Pausing = 2131691717;

			public const int Payment = 2131691718;

			public const int PaymentComplete = 2131691719;

			public const int PeakMassFlowRate = 2131691720;

			public const int PeakMassFlowRateOverrideInstructions = 2131691721;

			public const int PeakNegativePressureHeader = 2131691722;

			public const int PeakPositivePressureHeader = 2131691723;

			public const int PeakPressureAssumptionsForAerosol = 2131691724;

			public const int PerHourAt50Pa = 2131691725;

			public const int PercentChange = 2131691726;

			public const int PercentLeakageUsedForVenting = 2131691727;

			public const int PercentUncertainty = 2131691728;

			public const int PercentUncertaintyNPercent = 2131691729;

			public const int PerformanceCriteria = 2131691730;

			public const int PermeabilityAt4 = 2131691731;

			public const int PermeabilityAt4FR = 2131691732;

			public const int PermeabilityAt50 = 2131691733;

			public const int PermeabilityQ50 = 2131691734;

			public const int PermeabilityRefPa = 2131691735;

			public const int PermeabilityV50 = 2131691736;

			public const int PersonalAddress = 2131691737;

			public const int Phone = 2131691738;

			public const int PhoneNumberWith = 2131691739;

			public const int PhotoLimitReached = 2131691740;

			public const int PhotosToUpload6Max = 2131691741;

			public const int PhotosToUploadMax = 2131691742;

			public const int PleaseSelectAProtocol = 2131691743;

			public const int Point = 2131691744;

			public const int Point1 = 2131691745;

			public const int Point10 = 2131691746;

			public const int Point11 = 2131691747;

			public const int Point12 = 2131691748;

			public const int Point2 = 2131691749;

			public const int Point3 = 2131691750;

			public const int Point4 = 2131691751;

			public const int Point5 = 2131691752;

			public const int Point6 = 2131691753;

			public const int Point7 = 2131691754;

			public const int Point8 = 2131691755;

			public const int Point9 = 2131691756;

			public const int PointTotal = 2131691757;

			public const int PointX = 2131691758;

			public const int PointXReadingY = 2131691759;

			public const int PointXTargetPressureY = 2131691760;

			public const int Points = 2131691761;

			public const int Positive = 2131691762;

			public const int PositivePRVArea = 2131691763;

			public const int PositivePRVAreaNeeded = 2131691764;

			public const int PositivePeakPressure = 2131691765;

			public const int PositivePeakPressureTooltip = 2131691766;

			public const int PositivePressureDuringDepressurize = 2131691767;

			public const int PositivePressureResult = 2131691768;

			public const int PositiveResults = 2131691769;

			public const int PostTestBaseline = 2131691770;

			public const int PostTestBaselineComplete = 2131691771;

			public const int PostTestBaselineNPa = 2131691772;

			public const int PostTestBaselineNPressureUnits = 2131691773;

			public const int PostTestBaselineStartWarningLine1 = 2131691774;

			public const int PostTestConditions = 2131691775;

			public const int PostTestTempIndoor = 2131691776;

			public const int PostTestTempOutdoor = 2131691777;

			public const int PoweredHood = 2131691778;

			public const int PoweredHoodDemoVideo = 2131691779;

			public const int PoweredHoodQuickGuide = 2131691780;

			public const int PrARole = 2131691781;

			public const int PrBRole = 2131691782;

			public const int PreTestBaseline = 2131691783;

			public const int PreTestBaselineAboutToStart = 2131691784;

			public const int PreTestBaselineComplete = 2131691785;

			public const int PreTestBaselineNPa = 2131691786;

			public const int PreTestBaselineNPressureUnits = 2131691787;

			public const int PreTestBaselineRange = 2131691788;

			public const int PreTestBaselineStartWarningLine1 = 2131691789;

			public const int PreTestTempIndoor = 2131691790;

			public const int PreTestTempOutdoor = 2131691791;

			public const int PreferredFlowUnitsForDisplay = 2131691792;

			public const int PrepareForDepressurizeTest = 2131691793;

			public const int PrepareForDuctTest = 2131691794;

			public const int PrepareForPressurizeTest = 2131691795;

			public const int Pressure = 2131691796;

			public const int PressureAndFlowValues = 2131691797;

			public const int PressureAndVentingAnalysis = 2131691798;

			public const int PressureChange = 2131691799;

			public const int PressureChannelA = 2131691800;

			public const int PressureChannelB = 2131691801;

			public const int PressureDifferentTooltip = 2131691802;

			public const int PressureGaugeModel = 2131691803;

			public const int PressureGraph = 2131691804;

			public const int PressureHeader = 2131691805;

			public const int PressureNotWithinRangeNToNUnit = 2131691806;

			public const int PressureOutOfRangeStoppingCapture = 2131691807;

			public const int PressurePa = 2131691808;

			public const int PressurePan = 2131691809;

			public const int PressurePanQuickGuide = 2131691810;

			public const int PressurePointAborted = 2131691811;

			public const int PressurePointTimeout = 2131691812;

			public const int PressurePointTimeoutInstructions = 2131691813;

			public const int PressureReferenceFor = 2131691814;

			public const int PressureReliefUse = 2131691815;

			public const int PressureReliefVentAreaNeeded = 2131691816;

			public const int PressureTarget = 2131691817;

			public const int PressureTargetUnreachable = 2131691818;

			public const int PressureTargets = 2131691819;

			public const int PressureVsBias = 2131691820;

			public const int PressurizationSet = 2131691821;

			public const int Pressurize = 2131691822;

			public const int PressurizeResults = 2131691823;

			public const int PressurizeTestDetected = 2131691824;

			public const int PressurizeTestSet = 2131691825;

			public const int Prev = 2131691826;

			public const int PreviousStep = 2131691827;

			public const int Primary = 2131691828;

			public const int PrimaryDM2 = 2131691829;

			public const int PrimaryDM2Explanation = 2131691830;

			public const int PrimaryFan = 2131691831;

			public const int PrimaryGauge = 2131691832;

			public const int PrimaryGaugeNotSelected = 2131691833;

			public const int PrimaryGaugePressure = 2131691834;

			public const int PrimaryGaugeTooltip = 2131691835;

			public const int PrimaryResources = 2131691836;

			public const int Print = 2131691837;

			public const int Print1 = 2131691838;

			public const int PrintSaveReport = 2131691839;

			public const int Privacy = 2131691840;

			public const int PrivacyPolicy = 2131691841;

			public const int ProblemReadingLicenseKey = 2131691842;

			public const int ProblemReadingLicenseKeyExplanation = 2131691843;

			public const int ProblemWithFile = 2131691844;

			public const int ProblemWithTestData = 2131691845;

			public const int Project = 2131691846;

			public const int ProjectInfo = 2131691847;

			public const int ProjectNotes = 2131691848;

			public const int PromoteToPrimary = 2131691849;

			public const int ProtectedEnclosureVolume = 2131691850;

			public const int ProtectedHeight = 2131691851;

			public const int ProtectedHeightISO = 2131691852;

			public const int ProtectedHeightNFPA = 2131691853;

			public const int ProtectedHeightTooltipISO = 2131691854;

			public const int ProtectedHeightTooltipNFPA = 2131691855;

			public const int ProtocolAPSAD2010Description = 2131691856;

			public const int ProtocolAPSAD2010Name = 2131691857;

			public const int ProtocolAPSAD2015Description = 2131691858;

			public const int ProtocolAPSAD2015Name = 2131691859;

			public const int ProtocolASTM2019Description = 2131691860;

			public const int ProtocolASTM2019Name = 2131691861;

			public const int ProtocolASTMDescription = 2131691862;

			public const int ProtocolASTMName = 2131691863;

			public const int ProtocolASTM_ABTDescription = 2131691864;

			public const int ProtocolASTM_ABTName = 2131691865;

			public const int ProtocolATTMADescription = 2131691866;

			public const int ProtocolATTMAName = 2131691867;

			public const int ProtocolCATITLE24Description = 2131691868;

			public const int ProtocolCATITLE24Name = 2131691869;

			public const int ProtocolCGSB2019Description = 2131691870;

			public const int ProtocolCGSB2019Name = 2131691871;

			public const int ProtocolCGSBDescription = 2131691872;

			public const int ProtocolCGSBName = 2131691873;

			public const int ProtocolCGSBUSDescription = 2131691874;

			public const int ProtocolCGSBUSName = 2131691875;

			public const int ProtocolDW143Description = 2131691876;

			public const int ProtocolDW143Name = 2131691877;

			public const int ProtocolEN12237EUDescription = 2131691878;

			public const int ProtocolEN12237EUName = 2131691879;

			public const int ProtocolEN13829BEDescription = 2131691880;

			public const int ProtocolEN13829BEName = 2131691881;

			public const int ProtocolEN13829DEDescription = 2131691882;

			public const int ProtocolEN13829DEName = 2131691883;

			public const int ProtocolEN13829Description = 2131691884;

			public const int ProtocolEN13829EUDescription = 2131691885;

			public const int ProtocolEN13829EUName = 2131691886;

			public const int ProtocolEN13829NLDescription = 2131691887;

			public const int ProtocolEN13829NLName = 2131691888;

			public const int ProtocolEN13829Name = 2131691889;

			public const int ProtocolEN13829SEDescription = 2131691890;

			public const int ProtocolEN13829SEName = 2131691891;

			public const int ProtocolEN15004Description = 2131691892;

			public const int ProtocolEN15004ED2019Description = 2131691893;

			public const int ProtocolEN15004ED2019Name = 2131691894;

			public const int ProtocolEN15004Name = 2131691895;

			public const int ProtocolFDE51Description = 2131691896;

			public const int ProtocolFDE51Name = 2131691897;

			public const int ProtocolICC_380Description = 2131691898;

			public const int ProtocolICC_380Name = 2131691899;

			public const int ProtocolISO2000Description = 2131691900;

			public const int ProtocolISO2000Name = 2131691901;

			public const int ProtocolISO2015Description = 2131691902;

			public const int ProtocolISO2015Name = 2131691903;

			public const int ProtocolISO9972EUDescription = 2131691904;

			public const int ProtocolISO9972EUName = 2131691905;

			public const int ProtocolISO9972FRDescription = 2131691906;

			public const int ProtocolISO9972FRName = 2131691907;

			public const int ProtocolISOAS14520Description = 2131691908;

			public const int ProtocolISOAS14520Name = 2131691909;

			public const int ProtocolISOAS4214_2018Description = 2131691910;

			public const int ProtocolISOAS4214_2018Name = 2131691911;

			public const int ProtocolISODescription = 2131691912;

			public const int ProtocolISOName = 2131691913;

			public const int ProtocolInstructions = 2131691914;

			public const int ProtocolNFPADescription = 2131691915;

			public const int ProtocolNFPAED2004Description = 2131691916;

			public const int ProtocolNFPAED2004Name = 2131691917;

			public const int ProtocolNFPAED2004USDescription = 2131691918;

			public const int ProtocolNFPAED2004USName = 2131691919;

			public const int ProtocolNFPAED2015Description = 2131691920;

			public const int ProtocolNFPAED2015Name = 2131691921;

			public const int ProtocolNFPAED2015USDescription = 2131691922;

			public const int ProtocolNFPAED2015USName = 2131691923;

			public const int ProtocolNFPAED2018Description = 2131691924;

			public const int ProtocolNFPAED2018Name = 2131691925;

			public const int ProtocolNFPAName = 2131691926;

			public const int ProtocolNFPAUSDescription = 2131691927;

			public const int ProtocolNFPAUSName = 2131691928;

			public const int ProtocolRESDUCT25Name = 2131691929;

			public const int ProtocolRESDUCT50Name = 2131691930;

			public const int ProtocolRESDUCTDescription = 2131691931;

			public const int ProtocolRESNETDescription = 2131691932;

			public const int ProtocolRESNETName = 2131691933;

			public const int ProtocolSMACNA2012Description = 2131691934;

			public const int ProtocolSMACNA2012Name = 2131691935;

			public const int ProtocolSMACNADescription = 2131691936;

			public const int ProtocolSMACNAName = 2131691937;

			public const int ProtocolUSACEDescription = 2131691938;

			public const int ProtocolUSACEName = 2131691939;

			public const int ProtocolVdS2380_2019Description = 2131691940;

			public const int ProtocolVdS2380_2019Name = 2131691941;

			public const int ProtocolVdS2381_2019Description = 2131691942;

			public const int ProtocolVdS2381_2019Name = 2131691943;

			public const int QualityAssuranceReport = 2131691944;

			public const int QuickConnect = 2131691945;

			public const int QuickGuides = 2131691946;

			public const int RCloudAccountQ = 2131691947;

			public const int RCloudBillingInfo = 2131691948;

			public const int RCloudHelpFile = 2131691949;

			public const int RCloudIsOfflineNoUserSignedIn = 2131691950;

			public const int RCloudSubscriptionTermsAndConditions1 = 2131691951;

			public const int RCloudSubscriptionTermsAndConditions2 = 2131691952;

			public const int RCloudSubscriptionTermsAndConditions3 = 2131691953;

			public const int RCloudSubscriptionTermsAndConditions4 = 2131691954;

			public const int RCloudSubscriptionTermsAndConditions5 = 2131691955;

			public const int RCloudTests = 2131691956;

			public const int RCloudVersion = 2131691957;

			public const int RESNET3802016 = 2131691958;

			public const int RESNET3802019 = 2131691959;

			public const int RESNET3802019BlowerDoorTest = 2131691960;

			public const int RESNET3802019MPBlowerDoorTest = 2131691961;

			public const int RESNET3802019SPBlowerDoorTest = 2131691962;

			public const int RESNET380BlowerDoorTest = 2131691963;

			public const int RESNET380DuctTest = 2131691964;

			public const int RESNET380ExhaustFanTest = 2131691965;

			public const int RESNET380MPBlowerDoorTest = 2131691966;

			public const int RESNET380SPBlowerDoorTest = 2131691967;

			public const int RESNET380SPDuctTest = 2131691968;

			public const int RESNETBlowerDoorTest = 2131691969;

			public const int RESNETChapter8 = 2131691970;

			public const int RESNETDuctTest = 2131691971;

			public const int RESNETMPBlowerDoorTest = 2131691972;

			public const int RESNETRepeatedBlowerDoorTest = 2131691973;

			public const int RESNETSPBlowerDoorTest = 2131691974;

			public const int RESNETSPDuctTest = 2131691975;

			public const int RampUpDelay = 2131691976;

			public const int RampUpDelayExplanation = 2131691977;

			public const int RandomFailure = 2131691978;

			public const int RandomFailureInstructions = 2131691979;

			public const int Range = 2131691980;

			public const int RangeChangeInstructions = 2131691981;

			public const int RangeChangeNeeded = 2131691982;

			public const int RangeChangeSuggested = 2131691983;

			public const int RangeChangeSuggestedInstructions = 2131691984;

			public const int RangeEnd = 2131691985;

			public const int RangeLessThanNPa = 2131691986;

			public const int RangeLessThanNPressureUnits = 2131691987;

			public const int RangeNameNotRecognized = 2131691988;

			public const int RangeNotChangedInSoftware = 2131691989;

			public const int RangeSelectionInformation = 2131691990;

			public const int RangeStart = 2131691991;

			public const int Ranges = 2131691992;

			public const int RcloudCouldntOpenFileFromPath = 2131691993;

			public const int RcloudEula = 2131691994;

			public const int RcloudIsOffline = 2131691995;

			public const int RcloudServiceNoResponse = 2131691996;

			public const int ReAssignTo = 2131691997;

			public const int ReCaptchaFailed = 2131691998;

			public const int ReSync = 2131691999;

			public const int ReSyncAll = 2131692000;

			public const int ReSyncAllData = 2131692001;

			public const int ReactivateUserAccount = 2131692002;

			public const int ReadGaugesOnly = 2131692003;

			public const int ReadGaugesOnlyExplanation = 2131692004;

			public const int ReadingTakenDetails = 2131692005;

			public const int ReadingTakenDetailsWithUnits = 2131692006;

			public const int ReadingY = 2131692007;

			public const int Readings = 2131692008;

			public const int ReadyToCaptureReadings = 2131692009;

			public const int RealEstateDataProvidedBy = 2131692010;

			public const int RecentProjects = 2131692011;

			public const int RecentTests = 2131692012;

			public const int Reconnect = 2131692013;

			public const int ReconnectedReadyToResume = 2131692014;

			public const int ReconnectedTapResume = 2131692015;

			public const int ReconnectingToGauge = 2131692016;

			public const int RecordingTargetNPaReadingN = 2131692017;

			public const int RecordingTargetNPressureUnitsReadingNUnits = 2131692018;

			public const int RecordingTargetNUnitsReadingN = 2131692019;

			public const int RedTubeThroughPanel = 2131692020;

			public const int Refresh = 2131692021;

			public const int RefreshGauges = 2131692022;

			public const int RefreshGaugesList = 2131692023;

			public const int RefreshTCPGauges = 2131692024;

			public const int RegisterAsANewUserQ = 2131692025;

			public const int RegisterNewUser = 2131692026;

			public const int RegressionLine = 2131692027;

			public const int ReinstallLicense = 2131692028;

			public const int RelativeHumidity = 2131692029;

			public const int RelaunchForAdmin = 2131692030;

			public const int ReleaseNotes = 2131692031;

			public const int Reload = 2131692032;

			public const int ReloadingAllData = 2131692033;

			public const int Remove = 2131692034;

			public const int RemoveBCLATest = 2131692035;

			public const int RemoveInvite = 2131692036;

			public const int RemoveLicensing = 2131692037;

			public const int RemoveLowerLeaksTest = 2131692038;

			public const int RemoveSelected = 2131692039;

			public const int RemoveThisRow = 2131692040;

			public const int RemoveUpperLeaksTest = 2131692041;

			public const int RemoveUser = 2131692042;

			public const int RemovedFanSuccessfully = 2131692043;

			public const int RepeatedSinglePoint = 2131692044;

			public const int RepeatedSinglePointTests = 2131692045;

			public const int RepeatedTestSets = 2131692046;

			public const int Replacement = 2131692047;

			public const int ReplacementUsingSmokeTest = 2131692048;

			public const int ReplugAllGauges = 2131692049;

			public const int ReportChooseOrEnterDOCXFile = 2131692050;

			public const int ReportChooseTemplate = 2131692051;

			public const int ReportCompleted = 2131692052;

			public const int ReportCompletedExcelInstructions = 2131692053;

			public const int ReportCompletedInstructions = 2131692054;

			public const int ReportExportChooseTemplate = 2131692055;

			public const int ReportFileExists = 2131692056;

			public const int ReportFileExistsInstructions = 2131692057;

			public const int ReportNotGenerated = 2131692058;

			public const int ReportNotSaved = 2131692059;

			public const int ReportPreview = 2131692060;

			public const int ReportSavedToFile = 2131692061;

			public const int ReportUsingDefaultTemplate = 2131692062;

			public const int Reporting = 2131692063;

			public const int ReportsNotAvailable = 2131692064;

			public const int RequestActivationEmailSentSuccessfully = 2131692065;

			public const int Required = 2131692066;

			public const int RequiredExtDischarge = 2131692067;

			public const int RequiredExtendedDischargeRate = 2131692068;

			public const int RequiredFields = 2131692069;

			public const int RequiredFieldsMissing = 2131692070;

			public const int RequiredForSelectedResult = 2131692071;

			public const int RequiredHoldTime = 2131692072;

			public const int ResendActivationEmail = 2131692073;

			public const int ResendAuthenticationEmail = 2131692074;

			public const int Reset = 2131692075;

			public const int ResetPassword = 2131692076;

			public const int ResetProject = 2131692077;

			public const int ResetToFactoryDefault = 2131692078;

			public const int ResetToFactoryDefaultWarningQ = 2131692079;

			public const int ResetToProtocolDefaults = 2131692080;

			public const int Resnet3802019BlowerDoor421 = 2131692081;

			public const int Resnet3802019BlowerDoor4210 = 2131692082;

			public const int Resnet3802019BlowerDoor42101 = 2131692083;

			public const int Resnet3802019BlowerDoor42102 = 2131692084;

			public const int Resnet3802019BlowerDoor4210Acknowledge = 2131692085;

			public const int Resnet3802019BlowerDoor4211 = 2131692086;

			public const int Resnet3802019BlowerDoor42111 = 2131692087;

			public const int Resnet3802019BlowerDoor42112 = 2131692088;

			public const int Resnet3802019BlowerDoor42113 = 2131692089;

			public const int Resnet3802019BlowerDoor42114 = 2131692090;

			public const int Resnet3802019BlowerDoor42115 = 2131692091;

			public const int Resnet3802019BlowerDoor4211Acknowledge = 2131692092;

			public const int Resnet3802019BlowerDoor4212 = 2131692093;

			public const int Resnet3802019BlowerDoor4213 = 2131692094;

			public const int Resnet3802019BlowerDoor4214 = 2131692095;

			public const int Resnet3802019BlowerDoor4215 = 2131692096;

			public const int Resnet3802019BlowerDoor4216 = 2131692097;

			public const int Resnet3802019BlowerDoor4217 = 2131692098;

			public const int Resnet3802019BlowerDoor4218 = 2131692099;

			public const int Resnet3802019BlowerDoor422 = 2131692100;

			public const int Resnet3802019BlowerDoor423 = 2131692101;

			public const int Resnet3802019BlowerDoor423Unvented = 2131692102;

			public const int Resnet3802019BlowerDoor423Vented = 2131692103;

			public const int Resnet3802019BlowerDoor424 = 2131692104;

			public const int Resnet3802019BlowerDoor424Closed = 2131692105;

			public const int Resnet3802019BlowerDoor424Open = 2131692106;

			public const int Resnet3802019BlowerDoor425 = 2131692107;

			public const int Resnet3802019BlowerDoor425Closed = 2131692108;

			public const int Resnet3802019BlowerDoor425Open = 2131692109;

			public const int Resnet3802019BlowerDoor426 = 2131692110;

			public const int Resnet3802019BlowerDoor427 = 2131692111;

			public const int Resnet3802019BlowerDoor428 = 2131692112;

			public const int Resnet3802019BlowerDoor429 = 2131692113;

			public const int Resnet3802019BlowerDoor451 = 2131692114;

			public const int Resnet380BlowerDoor32 = 2131692115;

			public const int Resnet380BlowerDoor321 = 2131692116;

			public const int Resnet380BlowerDoor3210 = 2131692117;

			public const int Resnet380BlowerDoor32101 = 2131692118;

			public const int Resnet380BlowerDoor32102 = 2131692119;

			public const int Resnet380BlowerDoor3210Acknowledge = 2131692120;

			public const int Resnet380BlowerDoor3211 = 2131692121;

			public const int Resnet380BlowerDoor32111 = 2131692122;

			public const int Resnet380BlowerDoor32112 = 2131692123;

			public const int Resnet380BlowerDoor32113 = 2131692124;

			public const int Resnet380BlowerDoor32114 = 2131692125;

			public const int Resnet380BlowerDoor32115 = 2131692126;

			public const int Resnet380BlowerDoor3211Acknowledge = 2131692127;

			public const int Resnet380BlowerDoor3212 = 2131692128;

			public const int Resnet380BlowerDoor3212Acknowledge = 2131692129;

			public const int Resnet380BlowerDoor3213 = 2131692130;

			public const int Resnet380BlowerDoor3214 = 2131692131;

			public const int Resnet380BlowerDoor3215 = 2131692132;

			public const int Resnet380BlowerDoor3216 = 2131692133;

			public const int Resnet380BlowerDoor3217 = 2131692134;

			public const int Resnet380BlowerDoor322 = 2131692135;

			public const int Resnet380BlowerDoor323 = 2131692136;

			public const int Resnet380BlowerDoor323Unvented = 2131692137;

			public const int Resnet380BlowerDoor323Vented = 2131692138;

			public const int Resnet380BlowerDoor324 = 2131692139;

			public const int Resnet380BlowerDoor324Closed = 2131692140;

			public const int Resnet380BlowerDoor324Open = 2131692141;

			public const int Resnet380BlowerDoor325 = 2131692142;

			public const int Resnet380BlowerDoor325Closed = 2131692143;

			public const int Resnet380BlowerDoor325Open = 2131692144;

			public const int Resnet380BlowerDoor326 = 2131692145;

			public const int Resnet380BlowerDoor327 = 2131692146;

			public const int Resnet380BlowerDoor328 = 2131692147;

			public const int Resnet380BlowerDoor329 = 2131692148;

			public const int Resnet380BlowerDoor351 = 2131692149;

			public const int Resnet380Duct42 = 2131692150;

			public const int Resnet380Duct422 = 2131692151;

			public const int Resnet380Duct434 = 2131692152;

			public const int Resnet380Duct434ProbeLocation = 2131692153;

			public const int Resnet380Duct434TesterLocation = 2131692154;

			public const int Resnet380Duct4411 = 2131692155;

			public const int Resnet380Duct4413 = 2131692156;

			public const int Resnet380Duct453 = 2131692157;

			public const int ResourceCollectionEmptyPlaceholder = 2131692158;

			public const int Restart = 2131692159;

			public const int RestartApplicationForLanguageChange = 2131692160;

			public const int RestartApplicationForLicenseInstall = 2131692161;

			public const int RestartToUpdate = 2131692162;

			public const int RestartingTest = 2131692163;

			public const int Result = 2131692164;

			public const int ResultNotPass = 2131692165;

			public const int ResultPass = 2131692166;

			public const int ResultUnitsMustBePositiveNumber = 2131692167;

			public const int Results = 2131692168;

			public const int ResultsReturnedLabel = 2131692169;

			public const int ResultsShownLabel = 2131692170;

			public const int ResultsSummary = 2131692171;

			public const int Resume = 2131692172;

			public const int ResumeAutoTest = 2131692173;

			public const int ResumeAutomaticTest = 2131692174;

			public const int ResumeAutomaticTestDirections = 2131692175;

			public const int Resuming = 2131692176;

			public const int ResumingAutotest = 2131692177;

			public const int ResyncOnDevicesRequired = 2131692178;

			public const int ResyncingWillDeleteAllData = 2131692179;

			public const int RetentionBasedOnCalculatedF = 2131692180;

			public const int RetentionBasedOnWholeRoom = 2131692181;

			public const int RetentionFailBCLATooHigh = 2131692182;

			public const int RetentionFailBCLATooLow = 2131692183;

			public const int RetentionFailHoldTimeShortISO = 2131692184;

			public const int RetentionFailHoldTimeShortNFPA = 2131692185;

			public const int RetentionFailMaxELATooHigh = 2131692186;

			public const int RetentionFailRateTooLow = 2131692187;

			public const int RetentionFromFISO = 2131692188;

			public const int RetentionFromFNFPA = 2131692189;

			public const int RetentionPassHoldTimeGoodISO = 2131692190;

			public const int RetentionPassHoldTimeGoodNFPA = 2131692191;

			public const int RetentionPassRateHighEnough = 2131692192;

			public const int RetentionTime = 2131692193;

			public const int RetrievingSavedTestData = 2131692194;

			public const int SelsatoAccountActivation = 2131692195;

			public const int SelsatoAccountActivationClick = 2131692196;

			public const int SelsatoActivatePasswordReset = 2131692197;

			public const int SelsatoActivatePasswordResetLine1 = 2131692198;

			public const int SelsatoActivatePasswordResetLine2 = 2131692199;

			public const int SelsatoActivatePasswordResetLine3 = 2131692200;

			public const int SelsatoApiKey = 2131692201;

			public const int SelsatoCalibrated = 2131692202;

			public const int SelsatoCalibratedFlowParameters = 2131692203;

			public const int SelsatoCalibrationDataFound = 2131692204;

			public const int SelsatoCustomer = 2131692205;

			public const int SelsatoDoorFanModel = 2131692206;

			public const int SelsatoFanCertificateDisclaimer = 2131692207;

			public const int SelsatoHelpWindow = 2131692208;

			public const int SelsatoPasswordReset = 2131692209;

			public const int SelsatoPasswordResetLine1 = 2131692210;

			public const int SelsatoPasswordResetLine2 = 2131692211;

			public const int SelsatoPasswordResetLine3 = 2131692212;

			public const int SelsatoPortal = 2131692213;

			public const int SelsatoStorageConnectionString = 2131692214;

			public const int SelsatoStorageHost = 2131692215;

			public const int SelsatoStorageKey = 2131692216;

			public const int SelsatoViewCompanyTestsConfirmation = 2131692217;

			public const int SelsatoViewCompanyTestsConfirmationLine1 = 2131692218;

			public const int SelsatoViewCompanyTestsInvitation = 2131692219;

			public const int SelsatoViewCompanyTestsInvitationLine1 = 2131692220;

			public const int SelsatoViewCompanyTestsInvitationLine2 = 2131692221;

			public const int SelsatoViewCompanyTestsInvitationLine3 = 2131692222;

			public const int SelsatoViewCompanyTestsInvitationLine4 = 2131692223;

			public const int Selsato_rCloudTest = 2131692224;

			public const int Selsato_rCloudTestResults = 2131692225;

			public const int Retry = 2131692226;

			public const int Return = 2131692227;

			public const int ReturnToAccountEquipment = 2131692228;

			public const int ReturnToForm = 2131692229;

			public const int Revert = 2131692230;

			public const int Ring1 = 2131692231;

			public const int Ring2 = 2131692232;

			public const int Ring3 = 2131692233;

			public const int Road = 2131692234;

			public const int RogueLicenseText = 2131692235;

			public const int Role = 2131692236;

			public const int Room = 2131692237;

			public const int RoomAndVent = 2131692238;

			public const int RoomOnly = 2131692239;

			public const int RoomOnlyExplanation = 2131692240;

			public const int RoomPa = 2131692241;

			public const int RoomPressureUnits = 2131692242;

			public const int RunAsAdminShortcutCreate = 2131692243;

			public const int RunAsAdminTooltip = 2131692244;

			public const int RunAsAdministrator = 2131692245;

			public const int RunBlowerDoorQuickClip = 2131692246;

			public const int RunBlowerDoorTestVideo = 2131692247;

			public const int RunDucTesterQuickClip = 2131692248;

			public const int RunDuctTestVideo = 2131692249;

			public const int SIMULATED = 2131692250;

			public const int SLALessThan = 2131692251;

			public const int SLALessThanOrEqualTo = 2131692252;

			public const int Sales = 2131692253;

			public const int Sample = 2131692254;

			public const int SampleHasData = 2131692255;

			public const int SampleNumber = 2131692256;

			public const int SampleReportShownForDemoAndExpiredLicenses = 2131692257;

			public const int Save = 2131692258;

			public const int SaveAndReopen = 2131692259;

			public const int SaveAppLog = 2131692260;

			public const int SaveAs = 2131692261;

			public const int SaveBeforeExit = 2131692262;

			public const int SaveBeforeExitAndClose = 2131692263;

			public const int SaveCompanyInformation = 2131692264;

			public const int SaveCustomParameters = 2131692265;

			public const int SaveHERSID = 2131692266;

			public const int SaveLocationError = 2131692267;

			public const int SaveProject = 2131692268;

			public const int SaveProjectAs = 2131692269;

			public const int SaveProjectBeforeClosing = 2131692270;

			public const int SaveUserAccountInformation = 2131692271;

			public const int SaveUserRole = 2131692272;

			public const int Saved = 2131692273;

			public const int SavedAddress1 = 2131692274;

			public const int SavedAddress2 = 2131692275;

			public const int SavedAddressName = 2131692276;

			public const int SavedLocations = 2131692277;

			public const int Saving = 2131692278;

			public const int SavingTest = 2131692279;

			public const int ScanningGauges = 2131692280;

			public const int SealFanMessage = 2131692281;

			public const int Search = 2131692282;

			public const int SearchAgain = 2131692283;

			public const int SearchDateRange = 2131692284;

			public const int SearchForTestLocations = 2131692285;

			public const int SearchResult = 2131692286;

			public const int Searching = 2131692287;

			public const int SearchingForConnectedGauges = 2131692288;

			public const int SecEach = 2131692289;

			public const int Seconds = 2131692290;

			public const int Seek = 2131692291;

			public const int SeekToInducedTarget = 2131692292;

			public const int SeekToInducedTargets = 2131692293;

			public const int SeekingNInducedPressureUnits = 2131692294;

			public const int SeekingNPaInducedPressure = 2131692295;

			public const int SeekingTargetPressure = 2131692296;

			public const int SelectADate = 2131692297;

			public const int SelectADuctTestingProtocol = 2131692298;

			public const int SelectAFireTestingProtocol = 2131692299;

			public const int SelectAHouseTestingProtocol = 2131692300;

			public const int SelectAProtocol = 2131692301;

			public const int SelectARange = 2131692302;

			public const int SelectATech = 2131692303;

			public const int SelectAnAgent = 2131692304;

			public const int SelectAnAgentAbove = 2131692305;

			public const int SelectAnOlderEditionProtocol = 2131692306;

			public const int SelectBuildingImage = 2131692307;

			public const int SelectBuildingTypeToSetPressure = 2131692308;

			public const int SelectClass = 2131692309;

			public const int SelectCompany = 2131692310;

			public const int SelectCompanyToViewTests = 2131692311;

			public const int SelectDeviceAndRangeOnGaugeInstructions = 2131692312;

			public const int SelectDuctConstructionClass = 2131692313;

			public const int SelectEnclosureXStandard = 2131692314;

			public const int SelectExposure = 2131692315;

			public const int SelectFan = 2131692316;

			public const int SelectFanModel = 2131692317;

			public const int SelectFolder = 2131692318;

			public const int SelectGaugeToConnect = 2131692319;

			public const int SelectHowVentingDatasetUsed = 2131692320;

			public const int SelectKValuesUnit = 2131692321;

			public const int SelectLanguage = 2131692322;

			public const int SelectMethod = 2131692323;

			public const int SelectOption = 2131692324;

			public const int SelectPassingResultUnit = 2131692325;

			public const int SelectPhotoForTest = 2131692326;

			public const int SelectPressureReliefChoice = 2131692327;

			public const int SelectPrimaryGaugeInstructions = 2131692328;

			public const int SelectRange = 2131692329;

			public const int SelectSealClass = 2131692330;

			public const int SelectShape = 2131692331;

			public const int SelectStandardVariant = 2131692332;

			public const int SelectTechnician = 2131692333;

			public const int SelectTest = 2131692334;

			public const int SelectTestFan = 2131692335;

			public const int SelectTestLocation = 2131692336;

			public const int SelectTestPointsType = 2131692337;

			public const int SelectTestToModify = 2131692338;

			public const int SelectTestingStandard = 2131692339;

			public const int SelectType = 2131692340;

			public const int SelectTypeEnclosureXStandardXTest = 2131692341;

			public const int SelectTypeOfTest = 2131692342;

			public const int SelectYourTestFan = 2131692343;

			public const int SelectedFanInvalidForTest = 2131692344;

			public const int SemiAutoAgreement = 2131692345;

			public const int SemiAutoAlreadyCollecting = 2131692346;

			public const int SemiAutoAlreadyUsing = 2131692347;

			public const int SemiAutoCancelAnyways = 2131692348;

			public const int SemiAutoChooseDirections = 2131692349;

			public const int SemiAutoClosed = 2131692350;

			public const int SemiAutoDataCollectionCancelled = 2131692351;

			public const int SemiAutoDirections = 2131692352;

			public const int SemiAutoOscillationWarning = 2131692353;

			public const int SemiAutoSetZeroPressure = 2131692354;

			public const int SemiAutoUnableToCollect = 2131692355;

			public const int SemiAutoWaitForTarget = 2131692356;

			public const int SemiAutoWaitForTarget2 = 2131692357;

			public const int SemiAutomaticInstructions = 2131692358;

			public const int SemiAutomaticTest = 2131692359;

			public const int SemiAutomaticTesting = 2131692360;

			public const int Send = 2131692361;

			public const int SendEmail = 2131692362;

			public const int SerialNumber = 2131692363;

			public const int SerialNumber1 = 2131692364;

			public const int SerialNumberAbbrev = 2131692365;

			public const int SerialNumberCannotBeEmpty = 2131692366;

			public const int SerialNumberInvalidCharacters = 2131692367;

			public const int SerialNumberIsInvalid = 2131692368;

			public const int ServerErrorXUserNotAdded = 2131692369;

			public const int Set = 2131692370;

			public const int SetDirectionDepressurize = 2131692371;

			public const int SetDirectionPressurize = 2131692372;

			public const int SetFanSpeedOrTargetTo = 2131692373;

			public const int SetNumber = 2131692374;

			public const int SetToDepressurizeInstructionsInside = 2131692375;

			public const int SetToDepressurizeInstructionsOutside = 2131692376;

			public const int SetToPressurizeInstructionsInside = 2131692377;

			public const int SetToPressurizeInstructionsOutside = 2131692378;

			public const int Sets = 2131692379;

			public const int SettingTimeAvgNSeconds = 2131692380;

			public const int Settings = 2131692381;

			public const int Share = 2131692382;

			public const int ShareTestResults = 2131692383;

			public const int Show = 2131692384;

			public const int ShowAveragedPointsOnly = 2131692385;

			public const int ShowCalculationWarnings = 2131692386;

			public const int ShowDetails = 2131692387;

			public const int ShowGaugeDisplay = 2131692388;

			public const int ShowGraphs = 2131692389;

			public const int ShowGraphsTooltip = 2131692390;

			public const int ShowOnMap = 2131692391;

			public const int SignIn = 2131692392;

			public const int SignInWithDevSelsatoAccount = 2131692393;

			public const int SignInWithSelsatoAccount = 2131692394;

			public const int SignOut = 2131692395;

			public const int SignWasNegative = 2131692396;

			public const int SignWasPositive = 2131692397;

			public const int SimulateAGauge = 2131692398;

			public const int SingleDirectionMultiPoint = 2131692399;

			public const int SingleDirectionMultiPointBlowerDoorTest = 2131692400;

			public const int SingleFamily = 2131692401;

			public const int SinglePoint = 2131692402;

			public const int SinglePointBlowerDoorTest = 2131692403;

			public const int SinglePointTests = 2131692404;

			public const int SkipDownload = 2131692405;

			public const int SkippingReading = 2131692406;

			public const int Slave = 2131692407;

			public const int Slope = 2131692408;

			public const int SlopeN = 2131692409;

			public const int SlopeNd = 2131692410;

			public const int SlopeNp = 2131692411;

			public const int SmokeMachineComplianceRequirement = 2131692412;

			public const int SmokeMachineUsedExplanation = 2131692413;

			public const int SmokeMachineUsedQuestion = 2131692414;

			public const int Software = 2131692415;

			public const int SomeRangesNotSelectedOnGauge = 2131692416;

			public const int SomethingWentWrongMapView = 2131692417;

			public const int SomethingWrongCheckConnectionTryAgain = 2131692418;

			public const int SomethingWrongTestNotSaved = 2131692419;

			public const int Sort = 2131692420;

			public const int SortByAddress = 2131692421;

			public const int SortByMostRecent = 2131692422;

			public const int SpecificEffectiveLeakageAreaEnvelopeAtNPa = 2131692423;

			public const int SpecificEffectiveLeakageAreaFloorAtNPa = 2131692424;

			public const int SpecificLeakageAt50Pa = 2131692425;

			public const int SpecificLeakageRateEnvelopeAtNPa = 2131692426;

			public const int SpecificLeakageRateFloorAtNPa = 2131692427;

			public const int SqInAt10Pa = 2131692428;

			public const int SqInAt4Pa = 2131692429;

			public const int SqInPer100SqFtAt4Pa = 2131692430;

			public const int SquareFootageError = 2131692431;

			public const int SquareFootageRangeError = 2131692432;

			public const int StablePressureCouldNotBeReached = 2131692433;

			public const int StandAlone = 2131692434;

			public const int Standard = 2131692435;

			public const int StandardDeviation = 2131692436;

			public const int StandardTemperatureAndPressure = 2131692437;

			public const int Start = 2131692438;

			public const int StartAutoTest = 2131692439;

			public const int StartDataCollection = 2131692440;

			public const int StartDate = 2131692441;

			public const int StartGaugeSimulation = 2131692442;

			public const int StartNewTest = 2131692443;

			public const int StartTest = 2131692444;

			public const int StartTime = 2131692445;

			public const int StartVentingCalculator = 2131692446;

			public const int StartingAutoTestWithNSteps = 2131692447;

			public const int StartingOnPoint = 2131692448;

			public const int StartingOnPointWithTarget = 2131692449;

			public const int StartingStep = 2131692450;

			public const int State = 2131692451;

			public const int StateOrProvince = 2131692452;

			public const int StateProvince = 2131692453;

			public const int StaticBiasPressuresPost = 2131692454;

			public const int StaticBiasPressuresPre = 2131692455;

			public const int StaticChangingTooQuickly = 2131692456;

			public const int StaticPressure = 2131692457;

			public const int StaticPressureAtDischarge = 2131692458;

			public const int StaticPressureAtTest = 2131692459;

			public const int StaticPressureFinal = 2131692460;

			public const int StaticPressureInitial = 2131692461;

			public const int StaticStarting = 2131692462;

			public const int StaticStepSummary = 2131692463;

			public const int StaticVerifyingStability = 2131692464;

			public const int Step = 2131692465;

			public const int StepNumberTypeTarget = 2131692466;

			public const int Stop = 2131692467;

			public const int StopAndCancel = 2131692468;

			public const int StopAndComplete = 2131692469;

			public const int StopAutoTestDirections = 2131692470;

			public const int StopCapturingPressureData = 2131692471;

			public const int StopFans = 2131692472;

			public const int StopGaugeSimulation = 2131692473;

			public const int StopTest = 2131692474;

			public const int StopTestWarningLine1 = 2131692475;

			public const int StopTestWarningLine2 = 2131692476;

			public const int Street = 2131692477;

			public const int StreetAddress = 2131692478;

			public const int StreetName = 2131692479;

			public const int StringTargetReachedStartingDataCollection = 2131692480;

			public const int StripeApiConnectionError = 2131692481;

			public const int StripeApiError = 2131692482;

			public const int StripeAuthenticationError = 2131692483;

			public const int StripeCardError = 2131692484;

			public const int StripeInvalidRequestError = 2131692485;

			public const int StripeRateLimitError = 2131692486;

			public const int StripeUnknownError = 2131692487;

			public const int StripeValidationError = 2131692488;

			public const int StromaLodgementWindowTitle = 2131692489;

			public const int Submit = 2131692490;

			public const int Success = 2131692491;

			public const int SuccessfullyDownloadedFile = 2131692492;

			public const int SucessGettingCertificatePDF = 2131692493;

			public const int SuiteNumber = 2131692494;

			public const int SuiteNumberTooltip = 2131692495;

			public const int SumOfFlows = 2131692496;

			public const int Supply = 2131692497;

			public const int Support = 2131692498;

			public const int Sync = 2131692499;

			public const int SyncError = 2131692500;

			public const int SyncInProgress = 2131692501;

			public const int SyncRangeInMainForm = 2131692502;

			public const int SystemCompliesWithAllowableRate = 2131692503;

			public const int SystemPassesUsingSmokeTest = 2131692504;

			public const int TCPGaugePairing = 2131692505;

			public const int TCPGaugePairingAndSearch = 2131692506;

			public const int TCPGaugePairingExplanation = 2131692507;

			public const int TCPNotPaired = 2131692508;

			public const int TCPNotPairedExplanation = 2131692509;

			public const int TCPPairing = 2131692510;

			public const int TCPPairingExplanation = 2131692511;

			public const int TS_4KQuickRef = 2131692512;

			public const int TS_CantReachPressure = 2131692513;

			public const int TS_CheckPowerLight_X = 2131692515;

			public const int TS_CheckPowerLightDrive_X = 2131692514;

			public const int TS_Connect4KFans = 2131692516;

			public const int TS_Crashing = 2131692517;

			public const int TS_CyclingBattery = 2131692518;

			public const int TS_DM32ChargingReqs = 2131692519;

			public const int TS_DisconnectTryManual_X = 2131692520;

			public const int TS_DoorFrame = 2131692521;

			public const int TS_DuctTesting = 2131692522;

			public const int TS_Energy = 2131692523;

			public const int TS_FanPressureTooLowLargerRange_X = 2131692524;

			public const int TS_FanPressureTooLowSmallerRange_X = 2131692525;

			public const int TS_FieldCheck = 2131692526;

			public const int TS_FieldCheck_X = 2131692527;

			public const int TS_Fire = 2131692528;

			public const int TS_FlowFinderWontStart = 2131692529;

			public const int TS_HavingTroubleWith = 2131692530;

			public const int TS_HelpUsing = 2131692531;

			public const int TS_IOSNetworkFix = 2131692532;

			public const int TS_Installation = 2131692533;

			public const int TS_MinusesOnGauge = 2131692534;

			public const int TS_NoFlowOnGauge = 2131692535;

			public const int TS_NoGaugeConnection = 2131692536;

			public const int TS_NotPoweringOn = 2131692537;

			public const int TS_NotRespondingTouch = 2131692538;

			public const int TS_Operation = 2131692539;

			public const int TS_OperationVideo = 2131692540;

			public const int TS_PlusesOnGauge = 2131692541;

			public const int TS_PoorBatteryLife = 2131692542;

			public const int TS_RecalConfigurator = 2131692543;

			public const int TS_RecalGaugeMenu = 2131692544;

			public const int TS_RepairProcess = 2131692545;

			public const int TS_Resources = 2131692546;

			public const int TS_ScreenCalibrationMisaligned = 2131692547;

			public const int TS_SelectType = 2131692548;

			public const int TS_SetupBlowerDoor = 2131692549;

			public const int TS_SetupDoorFrame = 2131692550;

			public const int TS_SetupWithDM32 = 2131692551;

			public const int TS_Startup = 2131692552;

			public const int TS_TryNewCableRepairRequest = 2131692553;

			public const int TS_TubingAssistant = 2131692554;

			public const int TS_TypeOfIssue = 2131692555;

			public const int TS_USBLoose = 2131692556;

			public const int TS_Using200300TightHouses = 2131692557;

			public const int TS_WillNotTurnOn = 2131692558;

			public const int TS_X_OperationManual = 2131692559;

			public const int TS_X_QuickGuide = 2131692560;

			public const int Take = 2131692561;

			public const int TakeSemiAutoPoint = 2131692562;

			public const int TapOkToClearDataChangeConfiguration = 2131692563;

			public const int TapOkToClearDataChangeDevice = 2131692564;

			public const int TapStartBeginInducedPresure = 2131692565;

			public const int TapStartInducedPressureTest = 2131692566;

			public const int TapToViewTests = 2131692567;

			public const int Target = 2131692568;

			public const int TargetAirPermeabilityUnits = 2131692569;

			public const int TargetAllowedDuctLeakRateCFM = 2131692570;

			public const int TargetAllowedDuctLeakRateUnits = 2131692571;

			public const int TargetArrivalCriteria = 2131692572;

			public const int TargetDuration = 2131692573;

			public const int TargetFlowUnits = 2131692574;

			public const int TargetOfNAttained = 2131692575;

			public const int TargetPa = 2131692576;

			public const int TargetPressure = 2131692577;

			public const int TargetPressureCouldNotBeReached = 2131692578;

			public const int TargetPressureCouldNotBeReachedUnits = 2131692579;

			public const int TargetPressureLabel = 2131692580;

			public const int TargetPressureNPa = 2131692581;

			public const int TargetPressureNotReachedTimeOut = 2131692582;

			public const int TargetPressureUnits = 2131692583;

			public const int TargetPressures = 2131692584;

			public const int TargetReachedStartingDataCollection = 2131692585;

			public const int TargetSpeed = 2131692586;

			public const int Technician = 2131692587;

			public const int TechnicianEmail = 2131692588;

			public const int TechnicianName = 2131692589;

			public const int TechniciansVerifiedLocationForTest = 2131692590;

			public const int TempSealingNotAllowedExamplesEtc = 2131692591;

			public const int Temperature = 2131692592;

			public const int TemperatureDuringDischarge = 2131692593;

			public const int TemperatureDuringTest = 2131692594;

			public const int TemperatureFinal = 2131692595;

			public const int TemperatureIndoors = 2131692596;

			public const int TemperatureIndoorsFinal = 2131692597;

			public const int TemperatureInitial = 2131692598;

			public const int TemperatureOutdoors = 2131692599;

			public const int TemperatureOutdoorsFinal = 2131692600;

			public const int TemplateMissing = 2131692601;

			public const int TemplateMissingInstructions = 2131692602;

			public const int TemplateUpgraded = 2131692603;

			public const int TemplateUpgradedInstructions = 2131692604;

			public const int TemplateUpgradedInstructionsUpgradable = 2131692605;

			public const int Temporary = 2131692606;

			public const int Test = 2131692607;

			public const int TestAndTechnicianInfo = 2131692608;

			public const int TestAppearsCompleted = 2131692609;

			public const int TestAppearsIncomplete = 2131692610;

			public const int TestComplianceChecks = 2131692611;

			public const int TestCompliant = 2131692612;

			public const int TestConditions = 2131692613;

			public const int TestDashboard = 2131692614;

			public const int TestDataError = 2131692615;

			public const int TestDataNotSaved = 2131692616;

			public const int TestDataNotSavedMessage = 2131692617;

			public const int TestDataPhotosSaved = 2131692618;

			public const int TestDataSavedPhotoError = 2131692619;

			public const int TestDataSavedSuccessfully = 2131692620;

			public const int TestDataSavedToCloud = 2131692621;

			public const int TestDataSet = 2131692622;

			public const int TestDate = 2131692623;

			public const int TestDeleteConfirm = 2131692624;

			public const int TestDeleted = 2131692625;

			public const int TestDimensions = 2131692626;

			public const int TestDirectionAutomatic = 2131692627;

			public const int TestDirectionScenario1 = 2131692628;

			public const int TestDirectionScenario2 = 2131692629;

			public const int TestDirectionScenario3 = 2131692630;

			public const int TestDirectionScenario4 = 2131692631;

			public const int TestDirectionUnknown = 2131692632;

			public const int TestDirectionWrong = 2131692633;

			public const int TestEnd = 2131692634;

			public const int TestEquipment = 2131692635;

			public const int TestFailed = 2131692636;

			public const int TestFan = 2131692637;

			public const int TestFanLocation = 2131692638;

			public const int TestFileSavePath = 2131692639;

			public const int TestFinal = 2131692640;

			public const int TestGauge = 2131692641;

			public const int TestHasCorruptData = 2131692642;

			public const int TestHistory = 2131692643;

			public const int TestInProgress = 2131692644;

			public const int TestInfo = 2131692645;

			public const int TestInformation = 2131692646;

			public const int TestInputDesc_Auto = 2131692647;

			public const int TestInputDesc_Manual = 2131692648;

			public const int TestInputDesc_SemiAuto = 2131692649;

			public const int TestInputHint_Auto = 2131692650;

			public const int TestInputHint_Manual = 2131692651;

			public const int TestInputHint_SemiAuto = 2131692652;

			public const int TestInputTitle_Auto = 2131692653;

			public const int TestInputTitle_SemiAuto = 2131692654;

			public const int TestIsRunning = 2131692655;

			public const int TestLocation = 2131692656;

			public const int TestLocationChangesSavedSuccessfully = 2131692657;

			public const int TestLocationLabel = 2131692658;

			public const int TestMissingATTMAData = 2131692659;

			public const int TestMissingExhaustFanTestData = 2131692660;

			public const int TestMissingISO9972Data = 2131692661;

			public const int TestMissingTitle24Data = 2131692662;

			public const int TestName = 2131692663;

			public const int TestNotCompliant = 2131692664;

			public const int TestNotes = 2131692665;

			public const int TestParametersNotInCompliance = 2131692666;

			public const int TestPausedTapResume = 2131692667;

			public const int TestPerformedBy = 2131692668;

			public const int TestPhotos = 2131692669;

			public const int TestPoint = 2131692670;

			public const int TestPointDurations = 2131692671;

			public const int TestPoints = 2131692672;

			public const int TestPressureTargets = 2131692673;

			public const int TestPromptInstructions = 2131692674;

			public const int TestReport = 2131692675;

			public const int TestReportSearch = 2131692676;

			public const int TestReports = 2131692677;

			public const int TestRequiresGPSError = 2131692678;

			public const int TestRequiresSameConfigurationLine1 = 2131692679;

			public const int TestRequiresSameConfigurationLine2 = 2131692680;

			public const int TestResults = 2131692681;

			public const int TestResultsNotInCompliance = 2131692682;

			public const int TestResultsSummary = 2131692683;

			public const int TestResumeError = 2131692684;

			public const int TestRoughInAHU = 2131692685;

			public const int TestRoughInNoAHU = 2131692686;

			public const int TestSaveError = 2131692687;

			public const int TestSet1 = 2131692688;

			public const int TestSetN = 2131692689;

			public const int TestSetNDirection = 2131692690;

			public const int TestSettings = 2131692691;

			public const int TestStart = 2131692692;

			public const int TestStartLocationWarning = 2131692693;

			public const int TestStopped = 2131692694;

			public const int TestTechnician = 2131692695;

			public const int TestTime = 2131692696;

			public const int TestType = 2131692697;

			public const int TestWasStartedWithDiferentGauge = 2131692698;

			public const int TestWillRepeat = 2131692699;

			public const int Tested = 2131692700;

			public const int TestedAreaVolumeRangeError = 2131692701;

			public const int TestedOneDirectionOnly = 2131692702;

			public const int TestedOver = 2131692703;

			public const int Tester = 2131692704;

			public const int TesterLocationNotVerified = 2131692705;

			public const int TesterLocationVerified = 2131692706;

			public const int Testing = 2131692707;

			public const int TestingAtNPa = 2131692708;

			public const int TestingEquipment = 2131692709;

			public const int TestingIssues = 2131692710;

			public const int Tests = 2131692711;

			public const int TestsInProject = 2131692712;

			public const int TestsPerformed = 2131692713;

			public const int ThankyouForUsingRCloud = 2131692714;

			public const int TheEmailAddressInvalid = 2131692715;

			public const int TheFollowingErrorsFoundWithTest = 2131692716;

			public const int TheRCLoudHelpFileNeedsToDownload = 2131692717;

			public const int TheTestsBelowNeedManualUpload = 2131692718;

			public const int ThickInterfaceModel = 2131692719;

			public const int ThirdPartySoftware = 2131692720;

			public const int ThisDeviceNoLocationSensor = 2131692721;

			public const int ThisTestRequiresSameConfiguration = 2131692722;

			public const int ThisWillRecordCurrentLocation = 2131692723;

			public const int Time = 2131692724;

			public const int TimeAveraging = 2131692725;

			public const int TimeAveragingForBiasPoints = 2131692726;

			public const int TimeAveragingForTestPoints = 2131692727;

			public const int TimePer = 2131692728;

			public const int TimePerBiasPressure = 2131692729;

			public const int TimePerBuildingPressure = 2131692730;

			public const int TimedOut = 2131692731;

			public const int TimeoutCollectData = 2131692732;

			public const int TimeoutKeepTrying = 2131692733;

			public const int TimeoutLargerRange = 2131692734;

			public const int TimeoutReduceErrorSetting = 2131692735;

			public const int TimeoutSmallerRange = 2131692736;

			public const int TipTryLargerRange = 2131692737;

			public const int TipTrySmallerRange = 2131692738;

			public const int Title24 = 2131692739;

			public const int To = 2131692740;

			public const int ToDelete = 2131692741;

			public const int ToUploadYourTestCheckAddressEtc = 2131692742;

			public const int ToggleNavigation = 2131692743;

			public const int TooHigh = 2131692744;

			public const int Tools = 2131692745;

			public const int TotalCorrectedFlow = 2131692746;

			public const int TotalEnclosureLeakageArea = 2131692747;

			public const int TotalEnvelopeArea = 2131692748;

			public const int TotalFlow = 2131692749;

			public const int TotalFlowATTMA = 2131692750;

			public const int TotalFlowFR = 2131692751;

			public const int TotalFlowNoAbbrev = 2131692752;

			public const int TotalLeakage = 2131692753;

			public const int TotalLeakageForPressureRelief = 2131692754;

			public const int TotalLeakageForWholeroom = 2131692755;

			public const int Training = 2131692756;

			public const int Transactions = 2131692757;

			public const int TroubleSigningIn = 2131692758;

			public const int Troubleshooting = 2131692759;

			public const int TryCopyPasteLink = 2131692760;

			public const int TryMovingFileTryAgain = 2131692761;

			public const int TurnOnGauges = 2131692762;

			public const int TwentySixteen = 2131692763;

			public const int TwentyThirteen = 2131692764;

			public const int TwoFansTogether = 2131692765;

			public const int TypicalSetupBothInsideBlowerDoor = 2131692766;

			public const int TypicalSetupBothOutsideDucts = 2131692767;

			public const int USACEBiasPointsCompliance = 2131692768;

			public const int USACECorrelationError = 2131692769;

			public const int USACECorrelationR2 = 2131692770;

			public const int USACEHighestTestPressureCompliance = 2131692771;

			public const int USACEManual = 2131692772;

			public const int USACEPressureVariationCompliance = 2131692773;

			public const int USACESlopeError = 2131692774;

			public const int USACESoftwareVersion = 2131692775;

			public const int USACETestPointsCompliance = 2131692776;

			public const int USACETestRAndSlopeCompliance = 2131692777;

			public const int UnTested = 2131692778;

			public const int UnableAutoOnlySelsatoGauges = 2131692779;

			public const int UnableToAccessWeatherApi = 2131692780;

			public const int UnableToActivateUserAccount = 2131692781;

			public const int UnableToActivateUserAccountActivationToken = 2131692782;

			public const int UnableToActivateUserAccountResetPassword = 2131692783;

			public const int UnableToActivateUserAccountUnknownError = 2131692784;

			public const int UnableToActivateUserAccountWithReason = 2131692785;

			public const int UnableToAttainFlow = 2131692786;

			public const int UnableToAttainPressure = 2131692787;

			public const int UnableToAuthenticateCloud = 2131692788;

			public const int UnableToAutomaticallyReconnect = 2131692789;

			public const int UnableToBuildCustomRangeList = 2131692790;

			public const int UnableToCalculatePeakPressureForGivenLeakageArea = 2131692791;

			public const int UnableToCalculatePeakResult = 2131692792;

			public const int UnableToCalculateResult = 2131692793;

			public const int UnableToCalculateResultNegative = 2131692794;

			public const int UnableToCalculateResults = 2131692795;

			public const int UnableToCalibrate = 2131692796;

			public const int UnableToCalibrateDevice = 2131692797;

			public const int UnableToCalibrateDeviceExplanation = 2131692798;

			public const int UnableToCalibrateExplanation = 2131692799;

			public const int UnableToCalibrateGauge = 2131692800;

			public const int UnableToCancelCustomParameterEntry = 2131692801;

			public const int UnableToCancelRCloudSubscriptions = 2131692802;

			public const int UnableToCancelRCloudSubscriptionsAlreadyZero = 2131692803;

			public const int UnableToChangeFlowUnits = 2131692804;

			public const int UnableToChangeUserAccountLicensing = 2131692805;

			public const int UnableToChangeUserAccountLicensingComplementary = 2131692806;

			public const int UnableToChangeUserAccountLicensingNoMoreUnallocatedLicenses = 2131692807;

			public const int UnableToChangeUserAccountLicensingUnableToFindCompanyLicensing = 2131692808;

			public const int UnableToChangeUserAccountLicensingUnableToFindUserAccountId = 2131692809;

			public const int UnableToCloseX = 2131692810;

			public const int UnableToContactRcloudService = 2131692811;

			public const int UnableToCreateASubscriptionPlan = 2131692812;

			public const int UnableToCreatePDF = 2131692813;

			public const int UnableToCreatePDFPath = 2131692814;

			public const int UnableToCustomize = 2131692815;

			public const int UnableToDelete = 2131692816;

			public const int UnableToDeleteDoorFan = 2131692817;

			public const int UnableToDeleteDoorFanExplanation = 2131692818;

			public const int UnableToDeleteFanPressureLine = 2131692819;

			public const int UnableToDeleteFanPressureLineExplanation = 2131692820;

			public const int UnableToDeleteSample = 2131692821;

			public const int UnableToDeleteSampleExplanation = 2131692822;

			public const int UnableToDeleteSet = 2131692823;

			public const int UnableToDeleteSetExplanation = 2131692824;

			public const int UnableToDeleteX = 2131692825;

			public const int UnableToDetermineDemoStart = 2131692826;

			public const int UnableToDetermineError = 2131692827;

			public const int UnableToDisplayHelpOfflineNoCachedVersion = 2131692828;

			public const int UnableToDownloadHelpFile = 2131692829;

			public const int UnableToExportData = 2131692830;

			public const int UnableToFindFan = 2131692831;

			public const int UnableToFindGaugeOpenSettingsTryAgain = 2131692832;

			public const int UnableToFindHelpFileWithLanguageCode = 2131692833;

			public const int UnableToFindLocationOnMap = 2131692834;

			public const int UnableToFindMatchingLocationsCheckAddressEtc = 2131692835;

			public const int UnableToFindTheListAccountsWithCompany = 2131692836;

			public const int UnableToFindTheUserAccountDetails = 2131692837;

			public const int UnableToFindUserAccountData = 2131692838;

			public const int UnableToFindUserAccountsData = 2131692839;

			public const int UnableToFindValidTestInformation = 2131692840;

			public const int UnableToFindViewerAccountData = 2131692841;

			public const int UnableToFindViewerAccountsData = 2131692842;

			public const int UnableToGenerateReport = 2131692843;

			public const int UnableToGetAccurateLocation = 2131692844;

			public const int UnableToGetAccurateLocationAccuracy = 2131692845;

			public const int UnableToGetAccurateLocationAccuracyLinearUnits = 2131692846;

			public const int UnableToGetFromSelsato = 2131692847;

			public const int UnableToGetLocationCheckSettings = 2131692848;

			public const int UnableToGetLocationCheckSettingsWindows = 2131692849;

			public const int UnableToGraphHoldTime = 2131692850;

			public const int UnableToGraphNonStandard = 2131692851;

			public const int UnableToIncrement = 2131692852;

			public const int UnableToJoinCompanyEmailIsInvalid = 2131692853;

			public const int UnableToJoinCompanyEmailIsRequired = 2131692854;

			public const int UnableToJoinCompanyTokenIsInvalid = 2131692855;

			public const int UnableToJoinCompanyTokenIsRequired = 2131692856;

			public const int UnableToJoinCompanyWithReason = 2131692857;

			public const int UnableToLoadCompanyInformation = 2131692858;

			public const int UnableToLoadCompanyLicensingInformation = 2131692859;

			public const int UnableToLoadImage = 2131692860;

			public const int UnableToLoadImageExplanation = 2131692861;

			public const int UnableToLoadUserAccountInformation = 2131692862;

			public const int UnableToLoadUserAccountLicenseInformation = 2131692863;

			public const int UnableToMatchRange = 2131692864;

			public const int UnableToModifyRCloudSubscriptions = 2131692865;

			public const int UnableToModifyRCloudSubscriptionsAllocatedGreaterThanModified = 2131692866;

			public const int UnableToModifyRCloudSubscriptionsBelowZero = 2131692867;

			public const int UnableToModifyRCloudSubscriptionsCountry = 2131692868;

			public const int UnableToModifyRCloudSubscriptionsCountryFree = 2131692869;

			public const int UnableToModifyRCloudSubscriptionsCountryNoPlan = 2131692870;

			public const int UnableToOpenX = 2131692871;

			public const int UnableToPrint = 2131692872;

			public const int UnableToProcessInvitationConfirmationEmailNotValid = 2131692873;

			public const int UnableToProcessInvitationConfirmationEmailRequired = 2131692874;

			public const int UnableToProcessInvitationConfirmationPasswordRequired = 2131692875;

			public const int UnableToProcessInvitationEmailNotValid = 2131692876;

			public const int UnableToProcessInvitationEmailRequired = 2131692877;

			public const int UnableToProcessInvitationEmailsDoNotMatch = 2131692878;

			public const int UnableToProcessInvitationFirstNameRequired = 2131692879;

			public const int UnableToProcessInvitationLastNameRequired = 2131692880;

			public const int UnableToProcessInvitationPassword8Characters = 2131692881;

			public const int UnableToProcessInvitationPasswordRequired = 2131692882;

			public const int UnableToProcessInvitationPasswordsDoNotMatch = 2131692883;

			public const int UnableToProcessInvitationRequest = 2131692884;

			public const int UnableToProcessInvite = 2131692885;

			public const int UnableToProcessRegistrationRequest8Characters = 2131692886;

			public const int UnableToProcessRegistrationRequestCompanyNameRequired = 2131692887;

			public const int UnableToProcessRegistrationRequestConfirmationEmailNotValid = 2131692888;

			public const int UnableToProcessRegistrationRequestConfirmationEmailRequired = 2131692889;

			public const int UnableToProcessRegistrationRequestConfirmationPasswordRequired = 2131692890;

			public const int UnableToProcessRegistrationRequestEmailNotValid = 2131692891;

			public const int UnableToProcessRegistrationRequestEmailRequired = 2131692892;

			public const int UnableToProcessRegistrationRequestEmailsDoNotMatch = 2131692893;

			public const int UnableToProcessRegistrationRequestFirstNameRequired = 2131692894;

			public const int UnableToProcessRegistrationRequestLastNameRequired = 2131692895;

			public const int UnableToProcessRegistrationRequestPasswordRequired = 2131692896;

			public const int UnableToProcessRegistrationRequestPasswordsDoNotMatch = 2131692897;

			public const int UnableToReadLicenseExpiration = 2131692898;

			public const int UnableToReadLicenseFanCount = 2131692899;

			public const int UnableToReadLicenseKey = 2131692900;

			public const int UnableToReadLicensedStandard = 2131692901;

			public const int UnableToReadTestDetails = 2131692902;

			public const int UnableToReadTheUserId = 2131692903;

			public const int UnableToReadUserInfoCloud = 2131692904;

			public const int UnableToReadUserInformation = 2131692905;

			public const int UnableToRecoverTest = 2131692906;

			public const int UnableToRegister = 2131692907;

			public const int UnableToRegister2 = 2131692908;

			public const int UnableToRegisterUserAccount = 2131692909;

			public const int UnableToRemoveFanFromAccountEquipment = 2131692910;

			public const int UnableToRemoveTheOwnerFromACompany = 2131692911;

			public const int UnableToRemoveUser = 2131692912;

			public const int UnableToRemoveViewer = 2131692913;

			public const int UnableToRemoveViewerInvite = 2131692914;

			public const int UnableToRemoveXFromY = 2131692915;

			public const int UnableToResetPassword = 2131692916;

			public const int UnableToResetPassword8CharactersLong = 2131692917;

			public const int UnableToResetPasswordConfirmationPassword = 2131692918;

			public const int UnableToResetPasswordConfirmationPasswordMatch = 2131692919;

			public const int UnableToResetPasswordPasswordIsRequired = 2131692920;

			public const int UnableToResetPasswordTokenIsRequired = 2131692921;

			public const int UnableToResetPasswordUnknownError = 2131692922;

			public const int UnableToResetPasswordWithReason = 2131692923;

			public const int UnableToResetToFactoryDefaults = 2131692924;

			public const int UnableToRetrieveTheUserAccount = 2131692925;

			public const int UnableToSaveCompanyInformation = 2131692926;

			public const int UnableToSaveCustomParameterEntries = 2131692927;

			public const int UnableToSaveFan = 2131692928;

			public const int UnableToSaveFanNotFound = 2131692929;

			public const int UnableToSaveLocationAfterTestStart = 2131692930;

			public const int UnableToSaveRatingAuthority = 2131692931;

			public const int UnableToSaveTestDetails = 2131692932;

			public const int UnableToSaveUserRole = 2131692933;

			public const int UnableToSearchCFEP = 2131692934;

			public const int UnableToSearchCFEPInvalidFanModel = 2131692935;

			public const int UnableToSearchCFEPInvalidInfo = 2131692936;

			public const int UnableToSearchCFEPInvalidNoDefault = 2131692937;

			public const int UnableToSearchCFEPNoCustomFits = 2131692938;

			public const int UnableToSearchForEquipmentByTech = 2131692939;

			public const int UnableToSearchForEquipmentByTechInvalidId = 2131692940;

			public const int UnableToSearchForEquipmentByTechNoFansFound = 2131692941;

			public const int UnableToSearchForTestLocations = 2131692942;

			public const int UnableToSearchGaugeCert = 2131692943;

			public const int UnableToSearchGaugeCertInvalidInfo = 2131692944;

			public const int UnableToSearchGaugeCertNoTest = 2131692945;

			public const int UnableToSendReactivationEmail = 2131692946;

			public const int UnableToSendReactivationEmailIsRequired = 2131692947;

			public const int UnableToSendReactivationEmailNotValid = 2131692948;

			public const int UnableToSendReactivationEmailUnknownError = 2131692949;

			public const int UnableToSendReactivationEmailWithReason = 2131692950;

			public const int UnableToSendResetPasswordEmail = 2131692951;

			public const int UnableToSendResetPasswordEmailIsRequired = 2131692952;

			public const int UnableToSendResetPasswordEmailNotValid = 2131692953;

			public const int UnableToSendResetPasswordEmailUnknownError = 2131692954;

			public const int UnableToSendResetPasswordEmailWithReason = 2131692955;

			public const int UnableToSharePdf = 2131692956;

			public const int UnableToShowPDF = 2131692957;

			public const int UnableToShowSampleReport = 2131692958;

			public const int UnableToStartCustomParameterEntry = 2131692959;

			public const int UnableToUpdateUserAccountInformation = 2131692960;

			public const int UnableToUpdateUserPreferences = 2131692961;

			public const int UnableToVerifyAddress = 2131692962;

			public const int UnableToVerifyAddressDetails = 2131692963;

			public const int UnattendedTest = 2131692964;

			public const int UnattendedTestMessageSurpressed = 2131692965;

			public const int UnattendedTestTooltip = 2131692966;

			public const int UnauthorizedLogin = 2131692967;

			public const int Uncertainty = 2131692968;

			public const int UncertaintyDueToWind = 2131692969;

			public const int UncommonSetupBothOutsideBlowerDoor = 2131692970;

			public const int UncoverFanBeforeProceeding = 2131692971;

			public const int UncoverFanTapStartToBegin = 2131692972;

			public const int UnderConstruction = 2131692973;

			public const int UnderDevelopment = 2131692974;

			public const int Undo = 2131692975;

			public const int UndoVerification = 2131692976;

			public const int Unedited = 2131692977;

			public const int UnhandledError = 2131692978;

			public const int UnhandledErrorInstructions = 2131692979;

			public const int UniquePropertyId = 2131692980;

			public const int Unit = 2131692981;

			public const int UnitSetToUse = 2131692982;

			public const int Units = 2131692983;

			public const int UnitsPreference = 2131692984;

			public const int Unknown = 2131692985;

			public const int UnknownErrorServer = 2131692986;

			public const int UnknownErrorUnableToDisplayPage = 2131692987;

			public const int UnknownNetwork = 2131692988;

			public const int UnsavedChanges = 2131692989;

			public const int UnsavedChangesCreateFile = 2131692990;

			public const int UnsavedChangesDialogTitle = 2131692991;

			public const int UnsavedChangesNewFile = 2131692992;

			public const int UnsealFanMessage = 2131692993;

			public const int Unspecified = 2131692994;

			public const int UnsuccessfulCallToAzure = 2131692995;

			public const int UnusualSetupBothInsideDucts = 2131692996;

			public const int Unvented = 2131692997;

			public const int Update = 2131692998;

			public const int UpdateAvailable = 2131692999;

			public const int UpdateAvailableQuestion = 2131693000;

			public const int UpdateFan = 2131693001;

			public const int UpdateFans = 2131693002;

			public const int UpdateFullInstallInstructions = 2131693003;

			public const int UpdateMandatoryTo = 2131693004;

			public const int UpdatePassword = 2131693005;

			public const int UpdateRequired = 2131693006;

			public const int UpdateRestart = 2131693007;

			public const int UpdateSavedAddress = 2131693008;

			public const int UpdatedToValueUnits = 2131693009;

			public const int UpdatesFound = 2131693010;

			public const int UpdatesNotAvailRunAsAdmin = 2131693011;

			public const int UpdatesNotChecked = 2131693012;

			public const int Upload = 2131693013;

			public const int UploadAll = 2131693014;

			public const int UploadOfflineTests = 2131693015;

			public const int UploadTests = 2131693016;

			public const int UploadTestsWhenOnline = 2131693017;

			public const int UploadingOfflineTests = 2131693018;

			public const int UpperConfidence = 2131693019;

			public const int UpperLeakageArea = 2131693020;

			public const int UpperLeakageAreaAt = 2131693021;

			public const int UpperLeaksTest = 2131693022;

			public const int UseAsDefaultCreditCardQ = 2131693023;

			public const int UseAsDefaultCreditCardTooltip = 2131693024;

			public const int UseEnteredProtectedInsteadOfCalculated = 2131693025;

			public const int UseMyLocation = 2131693026;

			public const int UseRCloud = 2131693027;

			public const int UseStrictErrorTesting = 2131693028;

			public const int UseTopOfEquipHeightForProtected = 2131693029;

			public const int UsedForNegativeRelief = 2131693030;

			public const int UsedForPositiveAndNegative = 2131693031;

			public const int UsedForPositiveRelief = 2131693032;

			public const int UsedOneTimeLogin_AccountActive = 2131693033;

			public const int UsedWithThirdParty = 2131693034;

			public const int UserAccessKey = 2131693035;

			public const int UserAccountAlreadyAuthorizedToView = 2131693036;

			public const int UserAccountSuccessfullyActivated = 2131693037;

			public const int UserAccountSuccessfullyJoinedCompany = 2131693038;

			public const int UserActivationSentToX = 2131693039;

			public const int UserCanViewCompanyTests = 2131693040;

			public const int UserCompany = 2131693041;

			public const int UserDoesNotHavePrivilegesToAccountManager = 2131693042;

			public const int UserDoesNotHavePrivilegesToOwner = 2131693043;

			public const int UserEditedFlowParameters = 2131693044;

			public const int UserEmail = 2131693045;

			public const int UserInfo = 2131693046;

			public const int UserName = 2131693047;

			public const int UserOverride = 2131693048;

			public const int UserPreferences = 2131693049;

			public const int UserProfile = 2131693050;

			public const int UsernamePasswordCantBeBlank = 2131693051;

			public const int UsingEquationsFrom = 2131693052;

			public const int UsingNetwork = 2131693053;

			public const int UsingSplitterBox = 2131693054;

			public const int ValidGauges = 2131693055;

			public const int ValidSerialRequiredToCustomizeParameters = 2131693056;

			public const int ValidUntil = 2131693057;

			public const int ValidationErrorTitle = 2131693058;

			public const int Velocity = 2131693059;

			public const int VentAreaUsedNeg = 2131693060;

			public const int VentAreaUsedNegAtRef = 2131693061;

			public const int VentAreaUsedPos = 2131693062;

			public const int VentAreaUsedPosAtRef = 2131693063;

			public const int VentOnly = 2131693064;

			public const int VentSameInBoth = 2131693065;

			public const int VentTextInfo = 2131693066;

			public const int VentType = 2131693067;

			public const int Vented = 2131693068;

			public const int VentilationNotSufficient = 2131693069;

			public const int VentilationSufficient = 2131693070;

			public const int VentilationUnknownSuff = 2131693071;

			public const int VentingCalculator = 2131693072;

			public const int VentingCalculatorManual = 2131693073;

			public const int VentingDataset1 = 2131693074;

			public const int VentingDataset2 = 2131693075;

			public const int VentingElectronic = 2131693076;

			public const int VentingEquation = 2131693077;

			public const int VentingEquationCO2Warning = 2131693078;

			public const int VentingEquationHalocarbonWarning = 2131693079;

			public const int VentingEquationInertWarning = 2131693080;

			public const int VentingEquationRecommendUsingFSSA = 2131693081;

			public const int VentingEquationWarningTitle = 2131693082;

			public const int VentingFail = 2131693083;

			public const int VentingFailUnableToCalculate = 2131693084;

			public const int VentingGravityBoth = 2131693085;

			public const int VentingGravityNeg = 2131693086;

			public const int VentingGravityPos = 2131693087;

			public const int VentingHVAC = 2131693088;

			public const int VentingNegativeNotForm = 2131693089;

			public const int VentingNoVent = 2131693090;

			public const int VentingPPEquations = 2131693091;

			public const int VentingPPEquationsISO = 2131693092;

			public const int VentingPPEquationsNFPA = 2131693093;

			public const int VentingPassPeakHigh = 2131693094;

			public const int VentingPassPeakOk = 2131693095;

			public const int VentingPassPeakUnknown = 2131693096;

			public const int VentingPeakPressure = 2131693097;

			public const int VentingPneumatic = 2131693098;

			public const int VentingSampleEnteredLeakageChoice = 2131693099;

			public const int VentingSelect = 2131693100;

			public const int VentsSetNegative = 2131693101;

			public const int VentsSetPositive = 2131693102;

			public const int VerboseLogging = 2131693103;

			public const int Verified = 2131693104;

			public const int VerifiedDistFromAddressPlusMinusAccuracy = 2131693105;

			public const int VerifiedDistFromAddressPlusMinusAccuracyLinearUnits = 2131693106;

			public const int VerifiedDistanceFromAddress = 2131693107;

			public const int VerifiedLocationOfAddress = 2131693108;

			public const int VerifyAddress = 2131693109;

			public const int Version = 2131693110;

			public const int VersionNumber = 2131693111;

			public const int VersionUnavailable = 2131693112;

			public const int Videos = 2131693113;

			public const int View = 2131693114;

			public const int ViewAllTestsThisLocation = 2131693115;

			public const int ViewCalibrationCertificate = 2131693116;

			public const int ViewErrorDetails = 2131693117;

			public const int ViewLatestCertificate = 2131693118;

			public const int ViewLatestTest = 2131693119;

			public const int ViewNFPA2012DesignConcentrations = 2131693120;

			public const int ViewOnMap = 2131693121;

			public const int ViewOnline = 2131693122;

			public const int ViewOrEditDetails = 2131693123;

			public const int ViewPhotos = 2131693124;

			public const int ViewRemoveCreditCard = 2131693125;

			public const int ViewRemoveSavedLocation = 2131693126;

			public const int ViewReportDir = 2131693127;

			public const int ViewTestReport = 2131693128;

			public const int ViewTestReports = 2131693129;

			public const int ViewTests = 2131693130;

			public const int ViewTestsInTable = 2131693131;

			public const int ViewTestsOnMap = 2131693132;

			public const int ViewerRoleDescription = 2131693133;

			public const int Viewers = 2131693134;

			public const int VirtualGauge = 2131693135;

			public const int Volume = 2131693136;

			public const int Volume1 = 2131693137;

			public const int VolumeAtProtectedHeightTooHigh = 2131693138;

			public const int VolumeBelowProtectedHeightTooHigh = 2131693139;

			public const int VolumeCuFt = 2131693140;

			public const int VolumeError = 2131693141;

			public const int VolumeOfTestedAreaCuFt = 2131693142;

			public const int VolumeOfTestedAreaUnits = 2131693143;

			public const int VolumeRangeError = 2131693144;

			public const int VolumeUnits = 2131693145;

			public const int Wait = 2131693146;

			public const int WaitUntilFlowCaptured = 2131693147;

			public const int WaitingForFanReverseDirections = 2131693148;

			public const int WaitingForGauge = 2131693149;

			public const int WaitingForGauges = 2131693150;

			public const int WaitingForGoodReadings = 2131693151;

			public const int WaitingForOpenRangeInstructions = 2131693152;

			public const int WaitingForPressureToStabilize = 2131693153;

			public const int WaitingForRangeChangeInstructions = 2131693154;

			public const int WaitingForSmallerRangeInstructions = 2131693155;

			public const int Warning = 2131693156;

			public const int WarningsAndErrors = 2131693157;

			public const int WasCalibrationWithin12Months = 2131693158;

			public const int WeatherApiKey = 2131693159;

			public const int WeatherConditions = 2131693160;

			public const int WeatherDataProvidedBy = 2131693161;

			public const int Weatherization = 2131693162;

			public const int WeatherizationBlowerDoorTest = 2131693163;

			public const int WebAddress = 2131693164;

			public const int WebServiceCredentials = 2131693165;

			public const int WelcomeBackFirstName = 2131693166;

			public const int WelcomeFirstName = 2131693167;

			public const int WereAllInteriorAccessDoorsOpen = 2131693168;

			public const int WereHVACRegisterDampersOpen = 2131693169;

			public const int WholeRoomTest = 2131693170;

			public const int WhyCalculateHeHelp = 2131693171;

			public const int WhyNotOverrideCmin = 2131693172;

			public const int WhyNotOverrideCminNFPA = 2131693173;

			public const int WhyNotUse90PercentHelp = 2131693174;

			public const int Wind = 2131693175;

			public const int WindExposureA = 2131693176;

			public const int WindExposureB = 2131693177;

			public const int WindExposureC = 2131693178;

			public const int WindSpeed = 2131693179;

			public const int WindSpeed0 = 2131693180;

			public const int WindSpeed1 = 2131693181;

			public const int WindSpeed2 = 2131693182;

			public const int WindSpeed3 = 2131693183;

			public const int WindSpeed4 = 2131693184;

			public const int WindSpeed5 = 2131693185;

			public const int WindSpeedBeaufort = 2131693186;

			public const int WindSpeedMph = 2131693187;

			public const int WindSpeedUnits = 2131693188;

			public const int WindVariability = 2131693189;

			public const int WindVariability0 = 2131693190;

			public const int WindVariability1 = 2131693191;

			public const int WindVariability2 = 2131693192;

			public const int WindVariability3 = 2131693193;

			public const int Window = 2131693194;

			public const int WindowsColorSettings = 2131693195;

			public const int WindowsDefault = 2131693196;

			public const int WithPressureRegulatingValve = 2131693197;

			public const int WithThisRangeMounted = 2131693198;

			public const int Witness = 2131693199;

			public const int WitnessNameCompany = 2131693200;

			public const int WitnessPhoneEmail = 2131693201;

			public const int Word2007Required = 2131693202;

			public const int Word2007RequiredInstructions = 2131693203;

			public const int WordOpenFailure = 2131693204;

			public const int WordOpenFailureInstructions = 2131693205;

			public const int WrongDirectionCheckEquipment = 2131693206;

			public const int XAccountNotExist_YInstructions = 2131693207;

			public const int XCompanyEmailInvalid = 2131693208;

			public const int XEmailAlreadyExistsInstructions = 2131693209;

			public const int XEmailAreadyExistsInstructions = 2131693210;

			public const int XIsNowLoggedIn = 2131693211;

			public const int XSentAnEmailToView = 2131693212;

			public const int XUserHasBeenAdded = 2131693213;

			public const int XUserNotAdded = 2131693214;

			public const int Year = 2131693215;

			public const int YearBuiltError = 2131693216;

			public const int YearConstructed = 2131693217;

			public const int YellowAndGreenTubes = 2131693218;

			public const int YellowTubeOnly = 2131693219;

			public const int Yes = 2131693220;

			public const int Yesterday = 2131693221;

			public const int YouDoNotHavePermissionsToViewThisTest = 2131693222;

			public const int YouDontHaveRcloudMembership = 2131693223;

			public const int YouHaveTestsManualUpload = 2131693224;

			public const int YouHaveTestsNotUploaded = 2131693225;

			public const int YouMustConnectGauge = 2131693226;

			public const int YouMustEnterAddressDetails = 2131693227;

			public const int YouMustEnterCertNumber = 2131693228;

			public const int YouMustEnterName = 2131693229;

			public const int YouMustEnterNameSerial = 2131693230;

			public const int YouMustEnterSerial = 2131693231;

			public const int YouMustEnterStreetCityZipCountry = 2131693232;

			public const int YouMustEnterValidSerialNumber = 2131693233;

			public const int YouMustSavePendingChanges = 2131693234;

			public const int YouMustSelectFan = 2131693235;

			public const int YouMustSelectFanLocation = 2131693236;

			public const int YourAccountHasNotBeenActivated = 2131693237;

			public const int YourLocationNotSaved = 2131693238;

			public const int YourLocationNotValidated = 2131693239;

			public const int YourLocationValidated = 2131693240;

			public const int YourPreviousTestWasPaused = 2131693241;

			public const int YourRCloudSubscriptionHasBeenCancelled = 2131693242;

			public const int YourResult = 2131693243;

			public const int YourResultFail = 2131693244;

			public const int YourResultPass = 2131693245;

			public const int YourSavedEquipmentStillSyncing = 2131693246;

			public const int YourTestCriteria = 2131693247;

			public const int YourTestDataSavedLocally = 2131693248;

			public const int YourTestResults = 2131693249;

			public const int YourTests = 2131693250;

			public const int YourXResult = 2131693251;

			public const int Zip = 2131693252;

			public const int ZipOrPostalCode = 2131693253;

			public const int ZipPostal = 2131693254;

			public const int abc_action_bar_home_description = 2131693255;

			public const int abc_action_bar_up_description = 2131693256;

			public const int abc_action_menu_overflow_description = 2131693257;

			public const int abc_action_mode_done = 2131693258;

			public const int abc_activity_chooser_view_see_all = 2131693259;

			public const int abc_activitychooserview_choose_application = 2131693260;

			public const int abc_capital_off = 2131693261;

			public const int abc_capital_on = 2131693262;

			public const int abc_menu_alt_shortcut_label = 2131693263;

			public const int abc_menu_ctrl_shortcut_label = 2131693264;

			public const int abc_menu_delete_shortcut_label = 2131693265;

			public const int abc_menu_enter_shortcut_label = 2131693266;

			public const int abc_menu_function_shortcut_label = 2131693267;

			public const int abc_menu_meta_shortcut_label = 2131693268;

			public const int abc_menu_shift_shortcut_label = 2131693269;

			public const int abc_menu_space_shortcut_label = 2131693270;

			public const int abc_menu_sym_shortcut_label = 2131693271;

			public const int abc_prepend_shortcut_label = 2131693272;

			public const int abc_search_hint = 2131693273;

			public const int abc_searchview_description_clear = 2131693274;

			public const int abc_searchview_description_query = 2131693275;

			public const int abc_searchview_description_search = 2131693276;

			public const int abc_searchview_description_submit = 2131693277;

			public const int abc_searchview_description_voice = 2131693278;

			public const int abc_shareactionprovider_share_with = 2131693279;

			public const int abc_shareactionprovider_share_with_application = 2131693280;

			public const int abc_toolbar_collapse_description = 2131693281;

			public const int androidx_startup = 2131693282;

			public const int app_name = 2131693283;

			public const int appbar_scrolling_view_behavior = 2131693284;

			public const int back_close_rtl = 2131693285;

			public const int back_icon_rtl = 2131693286;

			public const int bottom_sheet_behavior = 2131693287;

			public const int bottomsheet_action_collapse = 2131693288;

			public const int bottomsheet_action_expand = 2131693289;

			public const int bottomsheet_action_expand_halfway = 2131693290;

			public const int bottomsheet_drag_handle_clicked = 2131693291;

			public const int bottomsheet_drag_handle_content_description = 2131693292;

			public const int call_notification_answer_action = 2131693293;

			public const int call_notification_answer_video_action = 2131693294;

			public const int call_notification_decline_action = 2131693295;

			public const int call_notification_hang_up_action = 2131693296;

			public const int call_notification_incoming_text = 2131693297;

			public const int call_notification_ongoing_text = 2131693298;

			public const int call_notification_screening_text = 2131693299;

			public const int character_counter_content_description = 2131693300;

			public const int character_counter_overflowed_content_description = 2131693301;

			public const int character_counter_pattern = 2131693302;

			public const int clear_text_end_icon_content_description = 2131693303;

			public const int common_google_play_services_enable_button = 2131693304;

			public const int common_google_play_services_enable_text = 2131693305;

			public const int common_google_play_services_enable_title = 2131693306;

			public const int common_google_play_services_install_button = 2131693307;

			public const int common_google_play_services_install_text = 2131693308;

			public const int common_google_play_services_install_title = 2131693309;

			public const int common_google_play_services_notification_channel_name = 2131693310;

			public const int common_google_play_services_notification_ticker = 2131693311;

			public const int common_google_play_services_unknown_issue = 2131693312;

			public const int common_google_play_services_unsupported_text = 2131693313;

			public const int common_google_play_services_update_button = 2131693314;

			public const int common_google_play_services_update_text = 2131693315;

			public const int common_google_play_services_update_title = 2131693316;

			public const int common_google_play_services_updating_text = 2131693317;

			public const int common_google_play_services_wear_update_text = 2131693318;

			public const int common_open_on_phone = 2131693319;

			public const int common_signin_button_text = 2131693320;

			public const int common_signin_button_text_long = 2131693321;

			public const int copy_toast_msg = 2131693322;

			public const int error_a11y_label = 2131693323;

			public const int error_icon_content_description = 2131693324;

			public const int exposed_dropdown_menu_content_description = 2131693325;

			public const int fab_transformation_scrim_behavior = 2131693326;

			public const int fab_transformation_sheet_behavior = 2131693327;

			public const int fallback_menu_item_copy_link = 2131693328;

			public const int fallback_menu_item_open_in_browser = 2131693329;

			public const int fallback_menu_item_share_link = 2131693330;

			public const int google_maps_key_home_pc = 2131693331;

			public const int google_maps_key_work_pc = 2131693332;

			public const int hello = 2131693333;

			public const int hide_bottom_view_on_scroll_behavior = 2131693334;

			public const int icon_content_description = 2131693335;

			public const int item_view_role_description = 2131693336;

			public const int library_name = 2131693337;

			public const int localized_digits = 2131693338;

			public const int material_clock_display_divider = 2131693350;

			public const int material_clock_toggle_content_description = 2131693351;

			public const int material_hour_24h_suffix = 2131693352;

			public const int material_hour_selection = 2131693353;

			public const int material_hour_suffix = 2131693354;

			public const int material_minute_selection = 2131693355;

			public const int material_minute_suffix = 2131693356;

			public const int material_motion_easing_accelerated = 2131693357;

			public const int material_motion_easing_decelerated = 2131693358;

			public const int material_motion_easing_emphasized = 2131693359;

			public const int material_motion_easing_linear = 2131693360;

			public const int material_motion_easing_standard = 2131693361;

			public const int material_slider_range_end = 2131693362;

			public const int material_slider_range_start = 2131693363;

			public const int material_slider_value = 2131693364;

			public const int material_timepicker_am = 2131693365;

			public const int material_timepicker_clock_mode_description = 2131693366;

			public const int material_timepicker_hour = 2131693367;

			public const int material_timepicker_minute = 2131693368;

			public const int material_timepicker_pm = 2131693369;

			public const int material_timepicker_select_time = 2131693370;

			public const int material_timepicker_text_input_mode_description = 2131693371;

			public const int m3_sys_motion_easing_emphasized = 2131693339;

			public const int m3_sys_motion_easing_emphasized_accelerate = 2131693340;

			public const int m3_sys_motion_easing_emphasized_decelerate = 2131693341;

			public const int m3_sys_motion_easing_emphasized_path_data = 2131693342;

			public const int m3_sys_motion_easing_legacy = 2131693343;

			public const int m3_sys_motion_easing_legacy_accelerate = 2131693344;

			public const int m3_sys_motion_easing_legacy_decelerate = 2131693345;

			public const int m3_sys_motion_easing_linear = 2131693346;

			public const int m3_sys_motion_easing_standard = 2131693347;

			public const int m3_sys_motion_easing_standard_accelerate = 2131693348;

			public const int m3_sys_motion_easing_standard_decelerate = 2131693349;

			public const int mr_button_content_description = 2131693372;

			public const int mr_cast_button_connected = 2131693373;

			public const int mr_cast_button_connecting = 2131693374;

			public const int mr_cast_button_disconnected = 2131693375;

			public const int mr_cast_dialog_title_view_placeholder = 2131693376;

			public const int mr_chooser_searching = 2131693377;

			public const int mr_chooser_title = 2131693378;

			public const int mr_controller_album_art = 2131693379;

			public const int mr_controller_casting_screen = 2131693380;

			public const int mr_controller_close_description = 2131693381;

			public const int mr_controller_collapse_group = 2131693382;

			public const int mr_controller_disconnect = 2131693383;

			public const int mr_controller_expand_group = 2131693384;

			public const int mr_controller_no_info_available = 2131693385;

			public const int mr_controller_no_media_selected = 2131693386;

			public const int mr_controller_pause = 2131693387;

			public const int mr_controller_play = 2131693388;

			public const int mr_controller_stop = 2131693389;

			public const int mr_controller_stop_casting = 2131693390;

			public const int mr_controller_volume_slider = 2131693391;

			public const int mr_dialog_default_group_name = 2131693392;

			public const int mr_dialog_groupable_header = 2131693393;

			public const int mr_dialog_transferable_header = 2131693394;

			public const int mr_system_route_name = 2131693395;

			public const int mr_user_route_category_name = 2131693396;

			public const int mtrl_badge_numberless_content_description = 2131693397;

			public const int mtrl_checkbox_button_icon_path_checked = 2131693398;

			public const int mtrl_checkbox_button_icon_path_group_name = 2131693399;

			public const int mtrl_checkbox_button_icon_path_indeterminate = 2131693400;

			public const int mtrl_checkbox_button_icon_path_name = 2131693401;

			public const int mtrl_checkbox_button_path_checked = 2131693402;

			public const int mtrl_checkbox_button_path_group_name = 2131693403;

			public const int mtrl_checkbox_button_path_name = 2131693404;

			public const int mtrl_checkbox_button_path_unchecked = 2131693405;

			public const int mtrl_checkbox_state_description_checked = 2131693406;

			public const int mtrl_checkbox_state_description_indeterminate = 2131693407;

			public const int mtrl_checkbox_state_description_unchecked = 2131693408;

			public const int mtrl_chip_close_icon_content_description = 2131693409;

			public const int mtrl_exceed_max_badge_number_content_description = 2131693410;

			public const int mtrl_exceed_max_badge_number_suffix = 2131693411;

			public const int mtrl_picker_a11y_next_month = 2131693412;

			public const int mtrl_picker_a11y_prev_month = 2131693413;

			public const int mtrl_picker_announce_current_range_selection = 2131693414;

			public const int mtrl_picker_announce_current_selection = 2131693415;

			public const int mtrl_picker_announce_current_selection_none = 2131693416;

			public const int mtrl_picker_cancel = 2131693417;

			public const int mtrl_picker_confirm = 2131693418;

			public const int mtrl_picker_date_header_selected = 2131693419;

			public const int mtrl_picker_date_header_title = 2131693420;

			public const int mtrl_picker_date_header_unselected = 2131693421;

			public const int mtrl_picker_day_of_week_column_header = 2131693422;

			public const int mtrl_picker_end_date_description = 2131693423;

			public const int mtrl_picker_invalid_format = 2131693424;

			public const int mtrl_picker_invalid_format_example = 2131693425;

			public const int mtrl_picker_invalid_format_use = 2131693426;

			public const int mtrl_picker_invalid_range = 2131693427;

			public const int mtrl_picker_navigate_to_current_year_description = 2131693428;

			public const int mtrl_picker_navigate_to_year_description = 2131693429;

			public const int mtrl_picker_out_of_range = 2131693430;

			public const int mtrl_picker_range_header_only_end_selected = 2131693431;

			public const int mtrl_picker_range_header_only_start_selected = 2131693432;

			public const int mtrl_picker_range_header_selected = 2131693433;

			public const int mtrl_picker_range_header_title = 2131693434;

			public const int mtrl_picker_range_header_unselected = 2131693435;

			public const int mtrl_picker_save = 2131693436;

			public const int mtrl_picker_start_date_description = 2131693437;

			public const int mtrl_picker_text_input_date_hint = 2131693438;

			public const int mtrl_picker_text_input_date_range_end_hint = 2131693439;

			public const int mtrl_picker_text_input_date_range_start_hint = 2131693440;

			public const int mtrl_picker_text_input_day_abbr = 2131693441;

			public const int mtrl_picker_text_input_month_abbr = 2131693442;

			public const int mtrl_picker_text_input_year_abbr = 2131693443;

			public const int mtrl_picker_today_description = 2131693444;

			public const int mtrl_picker_toggle_to_calendar_input_mode = 2131693445;

			public const int mtrl_picker_toggle_to_day_selection = 2131693446;

			public const int mtrl_picker_toggle_to_text_input_mode = 2131693447;

			public const int mtrl_picker_toggle_to_year_selection = 2131693448;

			public const int mtrl_switch_thumb_group_name = 2131693449;

			public const int mtrl_switch_thumb_path_checked = 2131693450;

			public const int mtrl_switch_thumb_path_morphing = 2131693451;

			public const int mtrl_switch_thumb_path_name = 2131693452;

			public const int mtrl_switch_thumb_path_pressed = 2131693453;

			public const int mtrl_switch_thumb_path_unchecked = 2131693454;

			public const int mtrl_switch_track_decoration_path = 2131693455;

			public const int mtrl_switch_track_path = 2131693456;

			public const int mtrl_timepicker_cancel = 2131693457;

			public const int mtrl_timepicker_confirm = 2131693458;

			public const int password_toggle_content_description = 2131693459;

			public const int path_password_eye = 2131693460;

			public const int path_password_eye_mask_strike_through = 2131693461;

			public const int path_password_eye_mask_visible = 2131693462;

			public const int path_password_strike_through = 2131693463;

			public const int search_menu_title = 2131693464;

			public const int searchbar_scrolling_view_behavior = 2131693465;

			public const int searchview_clear_text_content_description = 2131693466;

			public const int searchview_navigation_content_description = 2131693467;

			public const int sfpdfviewer_Textmarkupsbutton = 2131693468;

			public const int sfpdfviewer_annotationsbackbutton = 2131693469;

			public const int sfpdfviewer_annotationsbutton = 2131693470;

			public const int sfpdfviewer_arrowbackbutton = 2131693471;

			public const int sfpdfviewer_arrowbutton = 2131693472;

			public const int sfpdfviewer_bookmarkbackbutton = 2131693473;

			public const int sfpdfviewer_bookmarkbutton = 2131693474;

			public const int sfpdfviewer_bookmarkclosebutton = 2131693475;

			public const int sfpdfviewer_button_color_cyan = 2131693476;

			public const int sfpdfviewer_button_color_green = 2131693477;

			public const int sfpdfviewer_button_color_red = 2131693478;

			public const int sfpdfviewer_button_color_yellow = 2131693479;

			public const int sfpdfviewer_button_thicknessfive = 2131693480;

			public const int sfpdfviewer_button_thicknessnine = 2131693481;

			public const int sfpdfviewer_button_thicknessone = 2131693482;

			public const int sfpdfviewer_button_thicknessseven = 2131693483;

			public const int sfpdfviewer_button_thicknessthree = 2131693484;

			public const int sfpdfviewer_cancel = 2131693485;

			public const int sfpdfviewer_cancelsearchbutton = 2131693486;

			public const int sfpdfviewer_clearsearchbutton = 2131693487;

			public const int sfpdfviewer_cloudbutton = 2131693488;

			public const int sfpdfviewer_colorbutton = 2131693489;

			public const int sfpdfviewer_continousModeIcon = 2131693490;

			public const int sfpdfviewer_copy = 2131693491;

			public const int sfpdfviewer_deletebutton = 2131693492;

			public const int sfpdfviewer_editbutton = 2131693493;

			public const int sfpdfviewer_ellipsebackbutton = 2131693494;

			public const int sfpdfviewer_ellipsebutton = 2131693495;

			public const int sfpdfviewer_error = 2131693496;

			public const int sfpdfviewer_fontsizebutton = 2131693497;

			public const int sfpdfviewer_freeTextbutton = 2131693498;

			public const int sfpdfviewer_freeeditplaceholdertext = 2131693499;

			public const int sfpdfviewer_freetext_cancelbutton = 2131693500;

			public const int sfpdfviewer_freetext_donebutton = 2131693501;

			public const int sfpdfviewer_freetextbackbutton = 2131693502;

			public const int sfpdfviewer_highlight = 2131693503;

			public const int sfpdfviewer_highlighttextbackbutton = 2131693504;

			public const int sfpdfviewer_highlighttextbutton = 2131693505;

			public const int sfpdfviewer_hyperlink_cancel = 2131693506;

			public const int sfpdfviewer_hyperlink_message = 2131693507;

			public const int sfpdfviewer_hyperlink_open = 2131693508;

			public const int sfpdfviewer_hyperlink_title = 2131693509;

			public const int sfpdfviewer_ink_redobutton = 2131693510;

			public const int sfpdfviewer_ink_savebutton = 2131693511;

			public const int sfpdfviewer_ink_undobutton = 2131693512;

			public const int sfpdfviewer_inkbackbutton = 2131693513;

			public const int sfpdfviewer_inkbutton = 2131693514;

			public const int sfpdfviewer_invalid_page_message = 2131693515;

			public const int sfpdfviewer_linebackbutton = 2131693516;

			public const int sfpdfviewer_linebutton = 2131693517;

			public const int sfpdfviewer_moreoptions_printbutton = 2131693518;

			public const int sfpdfviewer_moreoptions_redobutton = 2131693519;

			public const int sfpdfviewer_moreoptions_savebutton = 2131693520;

			public const int sfpdfviewer_moreoptions_undobutton = 2131693521;

			public const int sfpdfviewer_moreoptionsbutton = 2131693522;

			public const int sfpdfviewer_nextlevelbookmarkbutton = 2131693523;

			public const int sfpdfviewer_of = 2131693524;

			public const int sfpdfviewer_ok = 2131693525;

			public const int sfpdfviewer_opacitybutton = 2131693526;

			public const int sfpdfviewer_pagenavigation_title = 2131693527;

			public const int sfpdfviewer_passworddialogpassworddialogedittexthint = 2131693528;

			public const int sfpdfviewer_passworddialogviewcancelbutton = 2131693529;

			public const int sfpdfviewer_passworddialogviewcontent = 2131693530;

			public const int sfpdfviewer_passworddialogviewerrorcontent = 2131693531;

			public const int sfpdfviewer_passworddialogviewokbutton = 2131693532;

			public const int sfpdfviewer_passworddialogviewtitle = 2131693533;

			public const int sfpdfviewer_polygonbutton = 2131693534;

			public const int sfpdfviewer_previouslevebookmarkbutton = 2131693535;

			public const int sfpdfviewer_printAlertDialogMessage = 2131693536;

			public const int sfpdfviewer_printAlertDialogOkButton = 2131693537;

			public const int sfpdfviewer_printAlertDialogTitle = 2131693538;

			public const int sfpdfviewer_rectanglebackbutton = 2131693539;

			public const int sfpdfviewer_rectanglebutton = 2131693540;

			public const int sfpdfviewer_searchbarplaceholdertext = 2131693541;

			public const int sfpdfviewer_searchbutton = 2131693542;

			public const int sfpdfviewer_searchnextbutton = 2131693543;

			public const int sfpdfviewer_searchpreviousbutton = 2131693544;

			public const int sfpdfviewer_shapesbackbutton = 2131693545;

			public const int sfpdfviewer_shapesbutton = 2131693546;

			public const int sfpdfviewer_signaturebutton = 2131693547;

			public const int sfpdfviewer_signaturepad_clear = 2131693548;

			public const int sfpdfviewer_signaturepad_done = 2131693549;

			public const int sfpdfviewer_signaturepad_title = 2131693550;

			public const int sfpdfviewer_singlePageModeIcon = 2131693551;

			public const int sfpdfviewer_strikethrough = 2131693552;

			public const int sfpdfviewer_strikethroughtextbackbutton = 2131693553;

			public const int sfpdfviewer_strikethroughtextbutton = 2131693554;

			public const int sfpdfviewer_submit = 2131693555;

			public const int sfpdfviewer_textbackbutton = 2131693556;

			public const int sfpdfviewer_textmarkupsbackbutton = 2131693557;

			public const int sfpdfviewer_thicknessbutton = 2131693558;

			public const int sfpdfviewer_underline = 2131693559;

			public const int sfpdfviewer_underlinetextbackbutton = 2131693560;

			public const int sfpdfviewer_underlinetextbutton = 2131693561;

			public const int sfpdfviewer_viewmodebutton = 2131693562;

			public const int side_sheet_accessibility_pane_title = 2131693563;

			public const int side_sheet_behavior = 2131693564;

			public const int status_bar_notification_info_overflow = 2131693565;

			public const int title_activity_webview = 2131693566;
		}
	}
}
#pragma warning restore 1591
