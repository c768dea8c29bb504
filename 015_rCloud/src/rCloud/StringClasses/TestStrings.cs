/*
 * Supplies localized user-interface text for a testing workflow, such as labels, prompts, error
 * messages and pass/fail wording. Each string property is expression-bodied, so it calls
 * LocalizationManager.Translate with a fixed resource key every time it is read. Because nothing
 * is stored, the next read after the active language changes will go through Translate again. Text
 * that needs caller values is grouped into nested classes that inherit from TranslateHelper and
 * pass a key plus one, two or three string arguments to the matching inherited method. Most
 * property names equal their keys, but several do not, so search by key when tracing a string back
 * to its resource.
 */
#region

using System;
using System.ComponentModel.DataAnnotations;
using PrilaVel;

#endregion

namespace rCloud.StringClasses
{
    /// <summary>
    /// Plain class with no constructor logic; its only state is the six nested-string-group fields
    /// created when an instance is constructed, and every other member is a computed property.
    /// </summary>
    public class TestStrings
    {
        /// <summary>
        /// Pattern for all flat properties: the getter's value is whatever Translate returns for
        /// the literal key at the moment of the read, so renaming a property is safe but changing
        /// the literal switches to a different resource entry.
        /// </summary>
        public string Accept => LocalizationManager.Translate("Accept");
        public string AccuracyLevel => LocalizationManager.Translate("AccuracyLevel");
        /// <summary>
        /// These four accuracy properties end in PlusMinus, but their keys do not; the envelope,
        /// floor and volume variants share the AccuracyOfBuildingMeasurements prefix and add the
        /// suffixes Env, Floor and Vol.
        /// </summary>
        public string AccuracyOfBuildingMeasurementsPlusMinus => LocalizationManager.Translate("AccuracyOfBuildingMeasurements");
        public string AccuracyOfEnvelopeAreaMeasurementsPlusMinus => LocalizationManager.Translate("AccuracyOfBuildingMeasurementsEnv");
        public string AccuracyOfFloorAreaMeasurementsPlusMinus => LocalizationManager.Translate("AccuracyOfBuildingMeasurementsFloor");
        public string AccuracyOfVolumeMeasurementsPlusMinus => LocalizationManager.Translate("AccuracyOfBuildingMeasurementsVol");
        /// <summary>
        /// Ach50 pass criteria come in pairs, a strict "less than" key and an "or equal to" key;
        /// the corrected-flow and leak-percentage pairs below follow the same naming, so callers
        /// pick one of the pair.
        /// </summary>
        public string Ach50LessThan => LocalizationManager.Translate("Ach50LessThan");
        public string Ach50LessThanOrEqualTo => LocalizationManager.Translate("Ach50LessThanOrEqualTo");
        public string AddFanLocation => LocalizationManager.Translate("AddFanLocation");
        public string AdditionalTestParameters => LocalizationManager.Translate("AdditionalTestParameters");
        /// <summary>
        /// The property name describes a call to action, but the key is NoLocationsFoundText, so
        /// the resource under that key is what appears.
        /// </summary>
        public string AddNewFanLocationToGetStarted => LocalizationManager.Translate("NoLocationsFoundText");
        public string AddPhoto => LocalizationManager.Translate("AddPhoto");
        public string AdjustedFlow => LocalizationManager.Translate("AdjustedFlow");
        public string AdjustmentFactor => LocalizationManager.Translate("AdjustmentFactor");
        public string AirPermeabilityTargetInvalid => LocalizationManager.Translate("AirPermeabilityTargetInvalid");
        public string AllItemsMustBeInCompiance => LocalizationManager.Translate("AllItemsMustBeInCompiance");
        public string AreYouSureCancelTest => LocalizationManager.Translate("AreYouSureCancelTest");
        public string AverageBaseline => LocalizationManager.Translate("AverageBaseline");
        /// <summary>
        /// The baseline keys here are all distinct entries, so singular and plural wording such as
        /// BaselineSample and BaselineSamples can be translated independently.
        /// </summary>
        public string BaselineBeforeSamples => LocalizationManager.Translate("BaselineBeforeSamples");
        public string BaselineRange => LocalizationManager.Translate("BaselineRange");
        public string BaselineSample => LocalizationManager.Translate("BaselineSample");
        public string BaselineSamples => LocalizationManager.Translate("BaselineSamples");
        public string BlowerDoor => LocalizationManager.Translate("BlowerDoor");
        public string BuildingLeakageTargetInvalid => LocalizationManager.Translate("BuildingLeakageTargetInvalid");
        public string BuildingUse => LocalizationManager.Translate("BuildingUse");
        public string CancelTest => LocalizationManager.Translate("CancelTest");
        public string CATitle24 => LocalizationManager.Translate("CATitle24");
        public string ChangeRange => LocalizationManager.Translate("ChangeRange");
        public string CheckingDm32Connection => LocalizationManager.Translate("CheckingDm32Connection");
        public string ClimateZone => LocalizationManager.Translate("ClimateZone");
        public string ComingSoon => LocalizationManager.Translate("ComingSoon");
        /// <summary>
        /// Building-type and building-detail keys carry a Bldg_ prefix that the property names
        /// drop: Commercial here, then LegalPlotNumber, Residential and TestMethod further down.
        /// </summary>
        public string Commercial => LocalizationManager.Translate("Bldg_Commercial");
        public string Complete => LocalizationManager.Translate("Complete");
        public string ConfirmTestCancel => LocalizationManager.Translate("ConfirmTestCancel");
        public string ConnectedNetworkChanged => LocalizationManager.Translate("ConnectedNetworkChanged");
        public string CorrectedFlow => LocalizationManager.Translate("CorrectedFlow");
        public string CorrectedFlowLessThan => LocalizationManager.Translate("CorrectedFlowLessThan");
        public string CorrectedFlowLessThanOrEqualTo => LocalizationManager.Translate("CorrectedFlowLessThanOrEqualTo");
        public string CouldntGetAllTestData => LocalizationManager.Translate("CouldntGetAllTestData");
        public string CouldntGetCompanyInfo => LocalizationManager.Translate("CouldntGetCompanyInfo");
        public string CouldntGetFanModelInfo => LocalizationManager.Translate("CouldntGetFanModelInfo");
        public string CouldntGetTechnicianInfo => LocalizationManager.Translate("CouldntGetTechnicianInfo");
        public string CouldntGetTestLocationInfo => LocalizationManager.Translate("CouldntGetTestLocationInfo");
        public string CouldntGetWeather => LocalizationManager.Translate("CouldntGetWeather");
        public string Device => LocalizationManager.Translate("Device");
        public string DepressurizeTestSet => LocalizationManager.Translate("DepressurizeTestSet");
        /// <summary>
        /// DM32 connection messages are separate keys for each stage: connected and tap restart,
        /// connected and tap resume, connection error, and disconnected with pausing or
        /// reconnecting.
        /// </summary>
        public string DM32ConnectedTapRestart => LocalizationManager.Translate("DM32ConnectedTapRestart");
        public string DM32ConnectedTapResume => LocalizationManager.Translate("DM32ConnectedTapResume");
        public string DM32Connection => LocalizationManager.Translate("DM32Connection");
        public string DM32ConnectionError => LocalizationManager.Translate("DM32ConnectionError");
        public string DM32DisconnectedPausingTest => LocalizationManager.Translate("DM32DisconnectedPausingTest");
        public string DM32DisconnectedReconnecting => LocalizationManager.Translate("DM32DisconnectedReconnecting");
        public string DoYouWantToKeepBaseline => LocalizationManager.Translate("DoYouWantToKeepBaseline");
        public string DualDirectionMultiPoint => LocalizationManager.Translate("DualDirectionMultiPoint");
        public string Duct => LocalizationManager.Translate("Duct");
        public string DuctTest => LocalizationManager.Translate("DuctTest");
        public string DuctTestFailed => LocalizationManager.Translate("DuctTestFailed");
        public string EnterAdditionalComplianceParameters => LocalizationManager.Translate("EnterAdditionalComplianceParameters");
        public string EnterPostTestConditions => LocalizationManager.Translate("EnterPostTestConditions");
        public string EnterTestNotesHere => LocalizationManager.Translate("EnterTestNotesHere");
        public string EnvelopeArea => LocalizationManager.Translate("EnvelopeArea");
        public string ExhaustFan => LocalizationManager.Translate("ExhaustFan");
        /// <summary>
        /// FAIL is upper case as a property but reads the mixed-case key Fail; PASS below does the
        /// same with Pass.
        /// </summary>
        public string FAIL => LocalizationManager.Translate("Fail");
        public string FanFlow => LocalizationManager.Translate("FanFlow");
        public string FanLocationNotSavedDiscardQ => LocalizationManager.Translate("FanLocationNotSavedDiscardQ");
        public string FanLocations => LocalizationManager.Translate("FanLocations");
        public string FanModel => LocalizationManager.Translate("FanModel");
        public string FanRange => LocalizationManager.Translate("FanRange");
        public string FanSpeed => LocalizationManager.Translate("FanSpeed");
        public string GaugeLocation => LocalizationManager.Translate("GaugeLocation");
        public string GaugeSerial => LocalizationManager.Translate("GaugeSerial");
        public string GetWeather => LocalizationManager.Translate("GetWeather");
        public string InducedBuildingPressure => LocalizationManager.Translate("InducedBuildingPressure");
        public string InducedPressureResult => LocalizationManager.Translate("InducedPressureResult");
        public string InducedPressureSamples => LocalizationManager.Translate("InducedPressureSamples");
        public string Inside => LocalizationManager.Translate("Inside");
        public string LeakPercentageLessThan => LocalizationManager.Translate("LeakPercentageLessThan");
        public string LeakPercentageLessThanOrEqualTo => LocalizationManager.Translate("LeakPercentageLessThanOrEqualTo");
        /// <summary>
        /// The name LegalPlotNumber does not appear in the key; the text comes from Bldg_Legal.
        /// </summary>
        public string LegalPlotNumber => LocalizationManager.Translate("Bldg_Legal");
        public string LocationNameRequired => LocalizationManager.Translate("LocationNameRequired");
        public string LostConnectionCantStartTest => LocalizationManager.Translate("LostConnectionCantStartTest");
        public string LostConnectionReconnectAndResume => LocalizationManager.Translate("LostConnectionReconnectAndResume");
        public string LostConnectionTapReconnectOrCancel => LocalizationManager.Translate("LostConnectionTapReconnectOrCancel");
        public string LostConnectionToDM32 => LocalizationManager.Translate("LostConnectionToDM32");
        public string MeasuredDuctPressure => LocalizationManager.Translate("MeasuredDuctPressure");
        /// <summary>
        /// Method1 to Method3 and MethodA to MethodC are six separate keys; each is looked up on
        /// its own.
        /// </summary>
        public string Method1 => LocalizationManager.Translate("Method1");
        public string Method2 => LocalizationManager.Translate("Method2");
        public string Method3 => LocalizationManager.Translate("Method3");
        public string MethodA => LocalizationManager.Translate("MethodA");
        public string MethodB => LocalizationManager.Translate("MethodB");
        public string MethodC => LocalizationManager.Translate("MethodC");
        /// <summary>
        /// The property is spelled MultiFamily but the key is Multifamily, so the key casing must
        /// be kept if the resource file is case-sensitive.
        /// </summary>
        public string MultiFamily => LocalizationManager.Translate("Multifamily");
        public string MultiPoint => LocalizationManager.Translate("MultiPoint");
        public string NAWithSlash => LocalizationManager.Translate("NAWithSlash");
        public string New => LocalizationManager.Translate("New");
        public string NominalFanFlow => LocalizationManager.Translate("NominalFanFlow");
        public string Notes => LocalizationManager.Translate("Notes");
        public string OptionalEnterParametersForTest => LocalizationManager.Translate("OptionalEnterParametersForTest");
        /// <summary>
        /// Outside is the only flat property that passes a second argument, true, to Translate;
        /// what that flag changes is decided inside LocalizationManager, so keep it when editing
        /// this line.
        /// </summary>
        public string Outside => LocalizationManager.Translate("Outside", true);
        public string PASS => LocalizationManager.Translate("Pass");
        public string PassOrFailCriteria => LocalizationManager.Translate("PassOrFailCriteria");
        public string Pause => LocalizationManager.Translate("Pause");
        public string PercentUncertainty => LocalizationManager.Translate("PercentUncertainty");
        /// <summary>
        /// Only the label text comes from here; any limit on photo count is not checked in this
        /// class.
        /// </summary>
        public string PhotosToUpload6Max => LocalizationManager.Translate("PhotosToUpload6Max");
        public string PostTestBaseline => LocalizationManager.Translate("PostTestBaseline");
        public string PostTestConditions => LocalizationManager.Translate("PostTestConditions");
        public string PressurizeTestSet => LocalizationManager.Translate("PressurizeTestSet");
        public string PreTestBaseline => LocalizationManager.Translate("PreTestBaseline");
        public string PreTestBaselineAboutToStart => LocalizationManager.Translate("PreTestBaselineAboutToStart");
        public string PreTestBaselineRange => LocalizationManager.Translate("PreTestBaselineRange");
        public string Range => LocalizationManager.Translate("Range");
        public string Reconnect => LocalizationManager.Translate("Reconnect");
        public string ReconnectedReadyToResume => LocalizationManager.Translate("ReconnectedReadyToResume");
        public string ReconnectedTapResume => LocalizationManager.Translate("ReconnectedTapResume");
        public string RemoveSelected => LocalizationManager.Translate("RemoveSelected");
        public string RepeatedSinglePoint => LocalizationManager.Translate("RepeatedSinglePoint");
        public string RepeatedTestSets => LocalizationManager.Translate("RepeatedTestSets");
        public string Required => LocalizationManager.Translate("Required");
        public string RequiredForSelectedResult => LocalizationManager.Translate("RequiredForSelectedResult");
        public string Residential => LocalizationManager.Translate("Bldg_Residential");
        public string Restart => LocalizationManager.Translate("Restart");
        public string RestartingTest => LocalizationManager.Translate("RestartingTest");
        public string Results => LocalizationManager.Translate("Results");
        public string Resume => LocalizationManager.Translate("Resume");
        public string SelectPassingResultUnit => LocalizationManager.Translate("SelectPassingResultUnit");
        public string SelectStandardVariant => LocalizationManager.Translate("SelectStandardVariant");
        public string SelectTestingStandard => LocalizationManager.Translate("SelectTestingStandard");
        public string SelectTestPointsType => LocalizationManager.Translate("SelectTestPointsType");
        public string SelectTypeOfTest => LocalizationManager.Translate("SelectTypeOfTest");
        public string Set => LocalizationManager.Translate("Set");
        public string SingleDirectionMultiPoint => LocalizationManager.Translate("SingleDirectionMultiPoint");
        public string SingleFamily => LocalizationManager.Translate("SingleFamily");
        public string SinglePoint => LocalizationManager.Translate("SinglePoint");
        public string Stop => LocalizationManager.Translate("Stop");
        /// <summary>
        /// The stop-test warning is split into two keys, Line1 and Line2, so callers join or lay
        /// out the two parts themselves; TestRequiresSameConfiguration below is split the same way.
        /// </summary>
        public string StopTestWarningLine1 => LocalizationManager.Translate("StopTestWarningLine1");
        public string StopTestWarningLine2 => LocalizationManager.Translate("StopTestWarningLine2");
        public string TapStartInducedPressureTest => LocalizationManager.Translate("TapStartInducedPressureTest");
        public string Test => LocalizationManager.Translate("Test");
        public string TestAppearsIncomplete => LocalizationManager.Translate("TestAppearsIncomplete");
        public string TestComplianceChecks => LocalizationManager.Translate("TestComplianceChecks");
        public string TestDataError => LocalizationManager.Translate("TestDataError");
        public string TestMethod => LocalizationManager.Translate("Bldg_TestMethod");
        public string TestMissingExhaustFanTestData => LocalizationManager.Translate("TestMissingExhaustFanTestData");
        public string TestMissingISO9972Data => LocalizationManager.Translate("TestMissingISO9972Data");
        public string TestNotes => LocalizationManager.Translate("TestNotes");
        public string TestPressureTargets => LocalizationManager.Translate("TestPressureTargets");
        public string TestRequiresSameConfigurationLine1 => LocalizationManager.Translate("TestRequiresSameConfigurationLine1");
        public string TestRequiresSameConfigurationLine2 => LocalizationManager.Translate("TestRequiresSameConfigurationLine2");
        public string TestSet1 => LocalizationManager.Translate("TestSet1");
        public string TestStartLocationWarning => LocalizationManager.Translate("TestStartLocationWarning");
        /// <summary>
        /// TwentyThirteen and TwentySixteen are fetched as translated text rather than formatted
        /// from numbers, so each year label has its own resource entry.
        /// </summary>
        public string TwentyThirteen => LocalizationManager.Translate("TwentyThirteen");
        public string TwentySixteen => LocalizationManager.Translate("TwentySixteen");
        public string UnableToAutomaticallyReconnect => LocalizationManager.Translate("UnableToAutomaticallyReconnect");
        public string UncoverFanBeforeProceeding => LocalizationManager.Translate("UncoverFanBeforeProceeding");
        public string UnderDevelopment => LocalizationManager.Translate("UnderDevelopment");
        public string UniquePropertyId => LocalizationManager.Translate("UniquePropertyId");
        public string Unknown => LocalizationManager.Translate("Unknown");
        public string WasCalibrationWithin12Months => LocalizationManager.Translate("WasCalibrationWithin12Months");
        public string YourResult => LocalizationManager.Translate("YourResult");
        public string YourResultFail => LocalizationManager.Translate("YourResultFail");
        public string YourResultPass => LocalizationManager.Translate("YourResultPass");
        public string YourTestCriteria => LocalizationManager.Translate("YourTestCriteria");
        public string YourTestResults => LocalizationManager.Translate("YourTestResults");
        public string Location => LocalizationManager.Translate("Location");
        public string Capture => LocalizationManager.Translate("Capture");
        public string ExhaustFanMeasurement => LocalizationManager.Translate("ExhaustFanMeasurement");
        public string RESNET380ExhaustFanTest => LocalizationManager.Translate("RESNET380ExhaustFanTest");
        /// <summary>
        /// The property name mentions a reset and a question, but the key is
        /// StopCapturingPressureData.
        /// </summary>
        public string StopCapturingResetPressureDataQ => LocalizationManager.Translate("StopCapturingPressureData");

        /// <summary>
        /// Comparison wording: the property GreaterThanEqualTo reads the key GreaterThanOrEqualTo,
        /// which differs from the property name by the word Or.
        /// </summary>
        public string GreaterThan => LocalizationManager.Translate("GreaterThan");
        public string GreaterThanEqualTo => LocalizationManager.Translate("GreaterThanOrEqualTo");
        public string Copy => LocalizationManager.Translate("Copy");
        /// <summary>
        /// CFMResult and PassingFlowResult are fixed labels; the parameterized PassingXResult and
        /// YourXResult in OneParamStrings insert a unit instead.
        /// </summary>
        public string CFMResult => LocalizationManager.Translate("CFMResult");
        public string PassingFlowResult => LocalizationManager.Translate("PassingFlowResult");
        /// <summary>
        /// Channel A and channel B labels are separate keys so each channel name can be translated
        /// on its own.
        /// </summary>
        public string PressureChannelA => LocalizationManager.Translate("PressureChannelA");
        public string PressureChannelB => LocalizationManager.Translate("PressureChannelB");
        public string Result => LocalizationManager.Translate("Result");

        #region Strings with Structure

        /// <summary>
        /// Returns the same Title24Strings instance on every read, the one created when this object
        /// was constructed.
        /// </summary>
        public Title24Strings Title24 { get => _title24; }
        /// <summary>
        /// Not marked readonly, unlike the four group fields below, but no member of this class
        /// assigns it after construction.
        /// </summary>
        Title24Strings _title24 = new Title24Strings();

        /// <summary>
        /// Like Title24, hands out the single AttmaStrings instance held in the field below rather
        /// than creating one per read.
        /// </summary>
        public AttmaStrings Attma { get => _attma; }
        AttmaStrings _attma = new AttmaStrings();

        /// <summary>
        /// The four groups from here on are held in readonly fields, so each property always
        /// returns the instance set when this object was built.
        /// </summary>
        public IOSUIStrings IOS => _ios;
        readonly IOSUIStrings _ios = new IOSUIStrings();

        /// <summary>
        /// Entry point for one-argument text; for example OneParameter.FlowUnits("CFM") calls
        /// TranslateOneParamString("FlowUnits", "CFM") and returns its result.
        /// </summary>
        public OneParamStrings OneParameter => _oneParameter;
        readonly OneParamStrings _oneParameter = new OneParamStrings();

        /// <summary>
        /// Entry point for two-argument text; arguments are forwarded in the order the method
        /// declares them.
        /// </summary>
        public TwoParamStrings TwoParameter => _twoParameter;
        readonly TwoParamStrings _twoParameter = new TwoParamStrings();

        /// <summary>
        /// Entry point for three-argument text, currently the adjusted-flow and corrected-flow
        /// labels.
        /// </summary>
        public ThreeParamStrings ThreeParameter => _threeParameter;
        readonly ThreeParamStrings _threeParameter = new ThreeParamStrings();

        #endregion

        #region SubClasses

        /// <summary>
        /// Unlike the parameter groups, this class does not inherit TranslateHelper; it holds only
        /// plain properties that call Translate directly on each read.
        /// </summary>
        public class IOSUIStrings
        {
            public string Change => LocalizationManager.Translate("Change");
            public string EnterTestCriteria => LocalizationManager.Translate("EnterTestCriteria");
            /// <summary>
            /// The property is ValidationError but the key is ValidationErrorTitle.
            /// </summary>
            public string ValidationError => LocalizationManager.Translate("ValidationErrorTitle");
        }

        /// <summary>
        /// Each method forwards its key and one argument to the inherited TranslateOneParamString;
        /// the argument is passed through unchanged, and how it is placed into the translated text
        /// is up to TranslateHelper.
        /// </summary>
        public class OneParamStrings : TranslateHelper
        {
            /// <summary>
            /// The argument is a unit string supplied by the caller; this method does no conversion
            /// or checking, so an empty or null unit goes straight to the helper.
            /// </summary>
            public string ActualPressureUnits(string pressureUnit)
            {
                return TranslateOneParamString("ActualPressureUnits", pressureUnit);
            }
            public string AreaServedDuctSystemUnits(string areaUnit)
            {
                // Area-unit labels here, EnvelopeAreaUnits and FloorAreaUnits, each take the
                // caller's area unit string; this class does not pick the unit.
                return TranslateOneParamString("AreaServedDuctSystemUnits", areaUnit);
            }
            public string AverageBaselineUnits(string pressureUnit)
            {
                return TranslateOneParamString("AverageBaselineUnits", pressureUnit);
            }
            /// <summary>
            /// BaselineUnits and BaselineRangeUnits take a parameter named pressureUnits in the
            /// plural, unlike the other pressure methods, but they forward it the same way.
            /// </summary>
            public string BaselineUnits(string pressureUnits)
            {
                return TranslateOneParamString("BaselineUnits", pressureUnits);
            }
            public string BaselineRangeUnits(string pressureUnits)
            {
                return TranslateOneParamString("BaselineRangeUnits", pressureUnits);
            }
            public string EnvelopeAreaUnits(string areaUnit)
            {
                return TranslateOneParamString("EnvelopeAreaUnits", areaUnit);
            }
            /// <summary>
            /// The method name includes AtNPa, but the key is EquivalentLeakageArea; the caller
            /// passes the reference pressure as a string, for example "50".
            /// </summary>
            public string EquivalentLeakageAreaAtNPa(string refPressure)
            {
                return TranslateOneParamString("EquivalentLeakageArea", refPressure);
            }
            public string FanPressureUnits(string pressureUnit)
            {
                return TranslateOneParamString("FanPressureUnits", pressureUnit);
            }
            public string FloorAreaUnits(string areaUnit)
            {
                return TranslateOneParamString("FloorAreaUnits", areaUnit);
            }
            public string FlowUnits(string flowUnit)
            {
                return TranslateOneParamString("FlowUnits", flowUnit);
            }
            public string InducedPressureUnits(string pressureUnit)
            {
                return TranslateOneParamString("InducedPressureUnits", pressureUnit);
            }
            public string InsideTempUnits(string temperatureUnit)
            {
                return TranslateOneParamString("InsideTempUnits", temperatureUnit);
            }
            /// <summary>
            /// Takes a test type rather than a unit; the caller decides what text describes the
            /// test type.
            /// </summary>
            public string InvalidTestData(string testType)
            {
                return TranslateOneParamString("InvalidTestData", testType);
            }
            public string OutsideTempUnits(string temperatureUnit)
            {
                return TranslateOneParamString("OutsideTempUnits", temperatureUnit);
            }
            /// <summary>
            /// PassingXResult and YourXResult below both take the same kind of result-unit string,
            /// so one unit value can be passed to both labels.
            /// </summary>
            public string PassingXResult(string resultUnit)
            {
                return TranslateOneParamString("PassingXResult", resultUnit);
            }
            /// <summary>
            /// The percentage arrives already formatted as a string, so rounding and decimal places
            /// are set by the caller, for example "2.5".
            /// </summary>
            public string PercentUncertaintyNPercent(string percentUncertainty)
            {
                return TranslateOneParamString("PercentUncertaintyNPercent", percentUncertainty);
            }
            /// <summary>
            /// The key is ResultUnitsMustBePositiveNumber, which differs from the method name; the
            /// method only builds the message and does not itself test any number.
            /// </summary>
            public string ResultUnitXMustBePositiveNumber(string resultUnit)
            {
                return TranslateOneParamString("ResultUnitsMustBePositiveNumber", resultUnit);
            }
            public string RoomPressureUnits(string pressureUnit)
            {
                return TranslateOneParamString("RoomPressureUnits", pressureUnit);
            }
            /// <summary>
            /// The unit here is a combined flow-per-area string chosen by the caller, not built
            /// from separate flow and area units.
            /// </summary>
            public string TargetAirPermeabilityUnits(string flowPerAreaUnit)
            {
                return TranslateOneParamString("TargetAirPermeabilityUnits", flowPerAreaUnit);
            }
            public string TargetPressureUnits(string pressureUnit)
            {
                return TranslateOneParamString("TargetPressureUnits", pressureUnit);
            }
            /// <summary>
            /// Takes the test-set number as a string, so the caller converts it first; for example
            /// TestSetN("2") forwards "2" under the TestSetN key, while the fixed TestSet1 property
            /// above covers only the first set.
            /// </summary>
            public string TestSetN(string testSetNumber)
            {
                return TranslateOneParamString("TestSetN", testSetNumber);
            }
            /// <summary>
            /// The parameter is named unit but is forwarded exactly like the other unit arguments.
            /// </summary>
            public string VolumeOfTestedAreaUnits(string unit)
            {
                return TranslateOneParamString("VolumeOfTestedAreaUnits", unit);
            }
            /// <summary>
            /// Uses the same result-unit argument as PassingXResult but a separate key,
            /// YourXResult.
            /// </summary>
            public string YourXResult(string resultUnit)
            {
                return TranslateOneParamString("YourXResult", resultUnit);
            }
        }

        /// <summary>
        /// Each method forwards its key and both arguments, in declared order, to the inherited
        /// TranslateTwoParamString.
        /// </summary>
        public class TwoParamStrings : TranslateHelper
        {
            /// <summary>
            /// The key is AirChangesAt50 even though both reference pressures are supplied by the
            /// caller, for example "50" and "50"; the resource text decides where each one appears.
            /// </summary>
            public string AirChangesAtNPaNN(string refPressure1, string refPressure2)
            {
                return TranslateTwoParamString("AirChangesAt50", refPressure1, refPressure2);
            }
            /// <summary>
            /// Here the first argument is the air-change count already formatted as text and the
            /// second is the pressure unit, so swapping them swaps their places in the output.
            /// </summary>
            public string AirChangesAtNPressureUnits(string airChanges, string pressureUnit)
            {
                return TranslateTwoParamString("AirChangesAtNPressureUnits", airChanges, pressureUnit);
            }
            public string AirFlowAtNPaQN(string refrencePressure1, string refrencePressure2)
            {
                // The key carries an ATTMA suffix and a fixed 50, but the method still takes two
                // reference-pressure strings that are forwarded unchanged.
                return TranslateTwoParamString("AirFlowAt50ATTMA", refrencePressure1, refrencePressure2);
            }
            /// <summary>
            /// Follows the same form as AirFlowAtNPaQN with the AirPermeabilityAt50ATTMA key.
            /// </summary>
            public string AirPermeabilityAtNAPN(string refrencePressure1, string refrencePressure2)
            {
                return TranslateTwoParamString("AirPermeabilityAt50ATTMA", refrencePressure1, refrencePressure2);
            }
            /// <summary>
            /// The volume value is passed as a string that the caller has already formatted, with
            /// its unit as the second argument.
            /// </summary>
            public string BasedOnNVolumeUnits(string volume, string volumeUnit)
            {
                return TranslateTwoParamString("BasedOnNVolumeUnits", volume, volumeUnit);
            }
            /// <summary>
            /// The flow value comes first and the reference pressure second, both as
            /// caller-formatted strings.
            /// </summary>
            public string NominalFlowResultNCFMNFlowRef(string cfm, string refPressure)
            {
                return TranslateTwoParamString("NominalFlowResultNCFMNFlowRef", cfm, refPressure);
            }
        }

        /// <summary>
        /// Each method forwards its key and all three arguments to the inherited
        /// TranslateThreeParamString.
        /// </summary>
        public class ThreeParamStrings : TranslateHelper
        {
            /// <summary>
            /// Argument order is value, flow unit, then a reference pressure that already includes
            /// its own unit, for example "1200", "CFM" and "50 Pa".
            /// </summary>
            public string AdjustedFlowNAtRefUnits(string adjustedFlow, string flowUnit, string referencePressureWithUnit)
            {
                return TranslateThreeParamString("AdjustedFlowNAtRefUnits", adjustedFlow, flowUnit, referencePressureWithUnit);
            }
            /// <summary>
            /// Same three-part form as the adjusted-flow label, under the CorrectedFlowAtRefUnits
            /// key, so the corrected and adjusted values can be shown in matching layouts.
            /// </summary>
            public string CorrectedFlowAtRefUnits(string correctedFlow, string flowUnit, string referencePressureWithUnit)
            {
                return TranslateThreeParamString("CorrectedFlowAtRefUnits", correctedFlow, flowUnit, referencePressureWithUnit);
            }
        }

        #endregion
    }
}
