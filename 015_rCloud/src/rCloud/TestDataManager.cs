/*
 * Holds the single test record the app is building and every step that fills it: equipment, site
 * conditions and location first, then the finished automated or exhaust-fan results. A static,
 * eagerly created instance owns a Test object, the active template, the flow-equation parameters
 * and an observable image list, and every method is static and writes into that shared Test.
 * Setters that affect readiness end by calling CheckAutoTestReadyToRun, which recomputes
 * AutoTestReady and broadcasts it through the MVVM Light messenger. After a run, SetAutoTestData
 * or SetExhaustTestData converts the test engine's sets, readings and standard-specific
 * calculation results into the cloud data model, and IsTestDataReadyToSubmit scans the result for
 * NaN values. Choosing a different template or creating a new test replaces the Test object, so
 * anything written to the old one before that call is lost.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DM32SDKBase;
using IDMGaugeLib;
using rCloud.Displayable;
using rCloud.ViewModel;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;
using AutoTestManagement;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using rCloud.DataManagement;
using rCloud.Services;
using MvvmLightAppCompat;
using MvvmLightAppCompat.Threading;
using WelvaRo;
using rCloud.Model;
using rCloud.TestClasses;
using RalraRio.Enums;
using CommonCalcApp;
using AutoTestManagement.TestClasses;
using RalraRio;
using LocalStorageAccess;
using rCloudMobile.Droid;

namespace rCloud
{
    /// <summary>
    /// Singleton whose state lives on the one instance while all operations are static and reach
    /// that state through Instance, so the order in which callers invoke the setters decides what
    /// the Test finally holds.
    /// </summary>
    public class TestDataManager
    {
        /// <summary>
        /// Class name for log messages
        /// </summary>
        private const string CLASSNAME = "TestDataManager";

        /// <summary>
        /// Test section is only ready when the gauge is connected and location and Fan have been set, and conditions are set.
        /// </summary>
        public bool AutoTestReady { get; private set; }

        /// <summary>
        /// Set true only by SetTestConditions when it is given non-null conditions. It goes back to
        /// false on a null call, on a template change in SetAutoTestTemplate, and in CreateNewTest.
        /// IsTestLocationReady reads this flag, so location readiness cannot be reached until
        /// conditions have been supplied.
        /// </summary>
        private bool _conditionsSet;
        /// <summary>
        /// The active AutoTest template.
        /// </summary>
        private RcloudTestTemplate _template;

        /// <summary>
        /// Backing store for the current record. The constructor, SetAutoTestTemplate and
        /// CreateNewTest replace it with a whole new Test rather than clearing its fields, so a
        /// reference a caller kept to the old object no longer sees later writes.
        /// </summary>
        private Test _test;
        public Test Test {
            get { return _test; } 
            private set {
                _test = value;
            } 
        }
        /// <summary>
        /// Last value passed to SetFanFlowEquationParameters, kept in its converted form while the
        /// Test receives the ToFlowEPFan version. Neither CreateNewTest nor SetAutoTestTemplate
        /// resets it.
        /// </summary>
        private UnitConvertedFlowEPFan _fanFlowEquationParms;
        public UnitConvertedFlowEPFan FanFlowEquationParms
        {
            get { return _fanFlowEquationParms; }
        }

        /// <summary>
        /// Only SetAutoTestTemplate and CreateNewTest replace the template. It is null until one of
        /// them runs, a null template keeps AutoTestReady false, and GetTestPageKey needs it to be
        /// set.
        /// </summary>
        public RcloudTestTemplate Template
        {
            get { return _template; }
        }

        #region Images
        /// <summary>
        /// Contains image files associated with the latest auto test or auto test being run. Generally used 
        /// by VM's that need to show images specific to the current auto test.
        /// </summary>
        private readonly ObservableCollection<ICrossFileInfo> _autoTestImageFiles = new ObservableCollection<ICrossFileInfo>();

        /// <summary>
        /// Gets the auto test image files associated with the latest auto test or auto test being run.
        /// </summary>
        /// <value>The auto test image files.</value>
        public ObservableCollection<ICrossFileInfo> AutoTestImageFiles { get { return _autoTestImageFiles; } }

        #endregion

        #region Conditions Check
        /// <summary>
        /// Only true once the monitor is connected and all equipment is configured. Otherwise set to no.
        /// </summary>
        private bool IsTestEquipmentReady => !string.IsNullOrWhiteSpace(Instance.Test.FanSerial) && !string.IsNullOrWhiteSpace(Instance.Test.GaugeSerial);

        /// <summary>
        /// Only true once the monitor is connected. Otherwise set to no.
        /// </summary>
        private bool IsGaugeConnected
        {
            // A gauge being simulated on the auto-test view model counts as connected, so
            // readiness can be reached without hardware attached.
            get
            {
                var vm = App.Locator.AutoTest;
                return GaugeConnectionManager.IsGaugeConnected || vm.IsSimulatingGauge;
            }
        }

        /// <summary>
        /// Only true once the test location is validated is locked in. Otherwise set to no.
        /// </summary>
        private bool IsTestLocationReady => App.Locator.TestLocation.IsDataValidated && 
            Instance.Test.TestLocation != null && Instance._conditionsSet &&
            Instance.Test.TestLocation.SquareFootage != 0.0 && Instance.Test.TestLocation.Volume != 0.0;

        /// <summary>
        /// Gets the service for accessing storage
        /// </summary>
        private static IRcloudMobileServiceClient AzureService => SimpleIoc.Default.GetService(typeof(IRcloudMobileServiceClient)) as IRcloudMobileServiceClient;
        /// <summary>
        /// Resolved from the IoC container on each access rather than cached; if the service is not
        /// registered, the as-cast yields null.
        /// </summary>
        private static IRcloudNavigationService NavService => SimpleIoc.Default.GetService(typeof(IRcloudNavigationService)) as IRcloudNavigationService;

        /// <summary>
        /// Shared dialog button strings; the Yes text is also what ShowCancelAutoTestDialogAsync
        /// compares the dialog result against.
        /// </summary>
        public static StringClasses.ButtonAndDialogStrings DialogStrings => App.AppStrings.ButtonsAndDialogs;
        /// <summary>
        /// Auto-test strings supplying the title and message of the cancel confirmation.
        /// </summary>
        public static StringClasses.TestStrings VMStrings => App.AppStrings.AutoTest;
        #endregion

        /// <summary>
        /// Built by the static initializer, so the instance and its empty Test exist before any
        /// static member is first used.
        /// </summary>
        private static readonly TestDataManager instance = new TestDataManager();

        /// <summary>
        /// Private so Instance is the only way in. Starting with a blank Test lets the readiness
        /// checks read Test fields without a null check.
        /// </summary>
        private TestDataManager() { 
            Test = new Test();
        }
        public static TestDataManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Recomputes AutoTestReady from four checks: fan and gauge serials are present; the
        /// location is validated, has conditions and has non-zero square footage and volume; a
        /// gauge is connected or simulated; and a template is chosen. The &amp;&amp; chain stops at
        /// the first failing check.
        /// </summary>
        internal static void CheckAutoTestReadyToRun()
        {
            if (Instance.IsTestEquipmentReady && Instance.IsTestLocationReady && Instance.IsGaugeConnected && Instance.Template != null)
            {
                Instance.AutoTestReady = true;
            }
            else
            {
                Instance.AutoTestReady = false;
            }
            // The message is sent on every call, even when the value has not changed, so
            // subscribers see repeated identical notifications.
            Messenger.Default.Send(new AutoTestReadyMessage(Instance.AutoTestReady));
        }

        /// <summary>
        /// Explains a false AutoTestReady by testing the same conditions as
        /// CheckAutoTestReadyToRun, but it reports each failing part separately; an empty list
        /// means ready. For example, a null TestLocation with conditions never set yields both the
        /// location-missing and the conditions-missing messages. The square-footage and volume
        /// messages are skipped in that case because they need a location.
        /// </summary>
        internal static List<string> AutoTestNotReadyToRunErrors()
        {
            var retVal = new List<string>();
            if (!Instance.IsTestEquipmentReady)
            {
                // Inside the equipment block each serial is checked again, so a missing fan serial
                // and a missing gauge serial each produce their own message.
                if (string.IsNullOrWhiteSpace(Instance.Test.FanSerial))
                {
                    retVal.Add(App.AppStrings.EquipmentSetup.AutoTestErrorDoorFanSerialMissing);
                }
                if (string.IsNullOrWhiteSpace(Instance.Test.GaugeSerial))
                {
                    retVal.Add(App.AppStrings.EquipmentSetup.AutoTestErrorGaugeSerialMissing);
                }
            }

            if (!Instance.IsTestLocationReady)
            {
                if (!App.Locator.TestLocation.IsDataValidated)
                {
                    retVal.Add(App.AppStrings.EquipmentSetup.AutoTestErrorTestLocationInfoInvalid);
                }
                if (Instance.Test.TestLocation == null)
                {
                    retVal.Add(App.AppStrings.EquipmentSetup.AutoTestErrorTestLocationInfoMissing);
                }
                if (!Instance._conditionsSet)
                {
                    retVal.Add(App.AppStrings.EquipmentSetup.AutoTestErrorConditionsMissing);
                }
                // The null guard means a missing location is reported once, by the message above,
                // instead of failing here.
                if (Instance.Test.TestLocation != null && Instance.Test.TestLocation.SquareFootage == 0)
                {
                    retVal.Add(App.AppStrings.EquipmentSetup.AutoTestErrorSquareFootageMissing);
                }
                if (Instance.Test.TestLocation != null && Instance.Test.TestLocation.Volume == 0)
                {
                    retVal.Add(App.AppStrings.EquipmentSetup.AutoTestErrorVolumeMissing);
                }
            }
            // Gauge connection and template are separate readiness conditions, so they are checked
            // outside the equipment and location blocks.
            if (!Instance.IsGaugeConnected)
            {
                retVal.Add(App.AppStrings.EquipmentSetup.AutoTestErrorGaugeNotConnected);
            }
            if (Instance.Template == null)
            {
                retVal.Add(App.AppStrings.EquipmentSetup.AutoTestErrorTemplageMissing);
            }
            return retVal;
        }

        /// <summary>
        /// Copies each engine reading into the upload sample shape in input order, renaming Flow to
        /// CFM; an empty input gives an empty list.
        /// </summary>
        private static List<PressureTargetSample> ConvertTestSamples(IEnumerable<TestReading> samplesIn)
        {
            var result = new List<PressureTargetSample>();
            foreach (var currentSample in samplesIn)
            {
                var newSample = new PressureTargetSample
                {
                    PrA = currentSample.PrA,
                    PrB = currentSample.PrB,
                    CFM = currentSample.Flow,
                    Index = currentSample.Index
                };
                result.Add(newSample);
            }
            return result;
        }

        /// <summary>
        /// Baseline samples keep only PrA and Index; the reading's other values are not carried
        /// over.
        /// </summary>
        private static List<BaselineReading> ConvertBaselineSamples(IEnumerable<TestReading> samplesIn)
        {
            var result = new List<BaselineReading>();
            foreach (var currentSample in samplesIn)
            {
                var newSample = new BaselineReading
                {
                    PrA = currentSample.PrA,
                    Index = currentSample.Index
                };
                result.Add(newSample);
            }
            return result;
        }

        /// <summary>
        /// Picks the navigation key for the test page, so Template must be set before the call. The
        /// exhaust-fan enclosure check comes first, so an exhaust-fan template goes to
        /// ExhaustFanTest whatever its points type. Otherwise Multi and RepeatedIndividual each
        /// have their own page, and every other points type falls through to the single-point page.
        /// </summary>
        public static string GetTestPageKey()
        {
            if (Instance.Template.EnclosureType == EnclosureType.ExhaustFan)
            {
                return "ExhaustFanTest";
            }
            if (Instance.Template.TestPointsType == AutoTestManagement.TestPoints.Multi)
            {
                return "MultiPointAutoTest";
            }
            if (Instance.Template.TestPointsType == AutoTestManagement.TestPoints.RepeatedIndividual)
            {
                return "RepeatedSinglePointAutoTest";
            }
            return "SinglePointAutoTest";
        }

        /// <summary>
        /// Maps the exhaust-fan pass/fail choice onto the upload comparison enum one to one; any
        /// value outside the four cases becomes NotSet.
        /// </summary>
        internal static EnumTestTargetComparison PassFailResultToEnumTestTargetComparison(PassFailDeterminer input)
        {
            switch (input)
            {
                case PassFailDeterminer.GreaterThan:
                    return EnumTestTargetComparison.GreaterThanTarget;
                case PassFailDeterminer.GreaterThanOrEqualTo:
                    return EnumTestTargetComparison.GreaterThanOrEqualTarget;
                case PassFailDeterminer.LessThan:
                    return EnumTestTargetComparison.LessThanTarget;
                case PassFailDeterminer.LessThanOrEqualTo:
                    return EnumTestTargetComparison.LessThanOrEqualTarget;
                default:
                    return EnumTestTargetComparison.NotSet;
            }
        }

        /// <summary>
        /// Records equipment from live device objects and then re-evaluates readiness. A null fan
        /// leaves FanModel empty but still stores fanSerial. A null gauge blanks the gauge serial
        /// and firmware and sets the calibration date to DateTimeOffset.MinValue, and the empty
        /// serial then keeps IsTestEquipmentReady false. The stored gauge serial comes from the
        /// gauge object, not from any argument.
        /// </summary>
        public static void SetTestEquipment(Device fan, string fanSerial, IDMGauge gauge, string gaugeModel, bool isGaugeCalibrationValid) {
            App.LogDebugMessage($"{nameof(TestDataManager)}.{nameof(SetTestEquipment)}()");

            Instance.Test.FanSerial = fanSerial;
            // The model string is the make and the name joined by one space, so make "M" and name
            // "N" give "M N".
            Instance.Test.FanModel = fan != null ? $"{fan.Make} {fan.Name}" : "";
            Instance.Test.GaugeSerial = gauge != null ? gauge.SerialNumber : "";
            Instance.Test.GaugeModel = gaugeModel;
            Instance.Test.GaugeFirmwareVersion = gauge != null ? gauge.FirmwareVersion : "";
            Instance.Test.GaugeCalibrationDate = gauge != null ? new DateTimeOffset(gauge.CalibrationDate) : DateTimeOffset.MinValue;
            Instance.Test.GaugeCalibrationIsValid = isGaugeCalibrationValid;

            CheckAutoTestReadyToRun();
        }

        /// <summary>
        /// Overload for values that are already extracted. It stores each argument exactly as
        /// given, with no null substitution, and then re-evaluates readiness.
        /// </summary>
        internal static void SetTestEquipment(string fanModel, string fanSerial, string gaugeSerial, string gaugeFirmware, string gaugeModel, DateTimeOffset gaugeCalibrationDate, bool isGaugeCalibrationValid)
        {
            App.LogDebugMessage($"{nameof(TestDataManager)}.{nameof(SetTestEquipment)}()");

            Instance.Test.FanSerial = fanSerial;
            Instance.Test.FanModel = fanModel;
            Instance.Test.GaugeSerial = gaugeSerial;
            Instance.Test.GaugeModel = gaugeModel;
            Instance.Test.GaugeFirmwareVersion = gaugeFirmware;
            Instance.Test.GaugeCalibrationDate = gaugeCalibrationDate;
            Instance.Test.GaugeCalibrationIsValid = isGaugeCalibrationValid;

            CheckAutoTestReadyToRun();
        }

        /// <summary>
        /// Stores the pre-test conditions, marks them as set and re-checks readiness. A null
        /// argument only clears the conditions flag and leaves the earlier temperatures in the
        /// Test.
        /// </summary>
        public static void SetTestConditions(LocationConditions conditions) {
            if (conditions != null)
            {
                // Math.Round with zero digits uses the default to-even rounding, so 72.5 becomes
                // 72 while 73.5 becomes 74 before the cast to int.
                Instance.Test.InsideTempF = (int)Math.Round(conditions.IndoorTemp, 0);
                Instance.Test.OutsideTempF = (int)Math.Round(conditions.OutdoorTemp, 0);
                // A missing wind speed is stored as null rather than 0, so "not measured" stays
                // distinct from "calm".
                if (conditions.WindSpeed.HasValue)
                {
                    Instance.Test.WindSpeedMph = (int)Math.Round(conditions.WindSpeed.Value, 0);
                }
                else
                {
                    Instance.Test.WindSpeedMph = null;
                }
                // Pressure is kept to six decimals. When the conditions carry no pressure,
                // 101.325, the standard atmosphere in kilopascals, is stored instead.
                if (conditions.AtmosphericPressure.HasValue)
                {
                    Instance.Test.AtmosphericPressure = Math.Round(conditions.AtmosphericPressure.Value, 6);
                }
                else
                {
                    Instance.Test.AtmosphericPressure = 101.325;
                }
                // IsTestLocationReady checks this flag, not the temperature values, so conditions
                // count as present once this line runs.
                Instance._conditionsSet = true;

            }
            else
            {
                Instance._conditionsSet = false;
            }
            CheckAutoTestReadyToRun();
        }
        /// <summary>
        /// Records post-test temperatures with the same rounding as the pre-test ones. A null
        /// argument is ignored, and readiness is not re-checked because post-test values play no
        /// part in it.
        /// </summary>
        public static void SetPostTestConditions(LocationConditions conditions)
        {
            if (conditions != null)
            {
                Instance.Test.PostTestInsideTempF = (int)Math.Round(conditions.IndoorTemp, 0);
                Instance.Test.PostTestOutsideTempF = (int)Math.Round(conditions.OutdoorTemp, 0);
            }
        }

        /// <summary>
        /// Stores the location and re-evaluates readiness. The passed object itself is changed: a
        /// BuildingTypeId that does not parse, or parses outside 1 to 3, is rewritten to "1". So
        /// "abc", "0" and "4" all become "1", while "2" is kept. A null location leaves the
        /// previous one in place.
        /// </summary>
        public static void SetTestLocation(TestLocation location) {

            if(location != null) {
                int buildingTypeIntCheck = 0;
                bool buildingTypeIsInt = Int32.TryParse(location.BuildingTypeId, out buildingTypeIntCheck);

                // TryParse leaves the out value at 0 when parsing fails, so an unparsable id fails
                // this range check exactly as "0" does.
                if (buildingTypeIntCheck <1 || buildingTypeIntCheck > 3)
                    location.BuildingTypeId = (1).ToString();

                // An empty or null Id keeps whatever TestLocationId the Test already had, while
                // the location object is still replaced.
                if (!string.IsNullOrEmpty(location.Id)) {
                    Instance.Test.TestLocationId = location.Id;
                }
                Instance.Test.TestLocation = location;
            }
            CheckAutoTestReadyToRun();
        }

        /// <summary>
        /// Copies measurements into the Test under one of two policies. With overwriteExisting,
        /// each supplied value replaces the stored one when the two differ. Without it, a value is
        /// written only into a field that is still 0, and only if the new value is non-zero. Null
        /// arguments never change anything, and readiness is not re-checked here.
        /// </summary>
        public static void SetTestLocationMeasurements(bool overwriteExisting, double? elevation, double? squareFootage, double? volume, double? envelopeArea)
        {
            if (overwriteExisting)
            {
                // Elevation and envelope area are stored as integers. Convert.ToInt32 rounds to
                // the nearest whole number with ties to even, so 152.5 becomes 152 and 152.6
                // becomes 153, and the comparison uses that rounded value too.
                if (elevation != null && Instance.Test.Elevation != Convert.ToInt32(elevation))
                {
                    Instance.Test.Elevation = Convert.ToInt32(elevation);
                }
                if (squareFootage != null && Instance.Test.SquareFootage != squareFootage)
                {
                    Instance.Test.SquareFootage = (double)squareFootage;
                }
                if (volume != null && Instance.Test.Volume != volume)
                {
                    Instance.Test.Volume = (double)volume;
                }
                if (envelopeArea != null && Instance.Test.EnvelopeSurfaceArea != Convert.ToInt32(envelopeArea))
                {
                    Instance.Test.EnvelopeSurfaceArea = Convert.ToInt32(envelopeArea);
                }
            }
            else
            {
                // Fill-only mode: a stored SquareFootage of 1800 is kept even when 2000 is
                // supplied, but a stored 0 takes the 2000; a supplied 0 is never written.
                if (elevation != null && Instance.Test.Elevation == 0 && elevation != 0)
                {
                    Instance.Test.Elevation = Convert.ToInt32(elevation);
                }
                if (squareFootage != null && Instance.Test.SquareFootage == 0 && squareFootage != 0.0)
                {
                    Instance.Test.SquareFootage = (double)squareFootage;
                }
                if (volume != null && Instance.Test.Volume == 0 && volume != 0.0)
                {
                    Instance.Test.Volume = (double)volume;
                }
                if (envelopeArea != null && Instance.Test.EnvelopeSurfaceArea == 0 && envelopeArea != 0)
                {
                    Instance.Test.EnvelopeSurfaceArea = Convert.ToInt32(envelopeArea);
                }
            }
        }

        /// <summary>
        /// This and the following setters each write one Test field and do not re-check readiness,
        /// so they can be called in any order before results are recorded.
        /// </summary>
        public static void SetBlowerDoorLocation(string locationString)
        {            
            Instance.Test.BlowerDoorLocation = locationString;
        }

        /// <summary>
        /// Surrounding whitespace is trimmed before the notes are stored.
        /// </summary>
        public static void SetTestNotes(string notes)
        {            
            Instance.Test.Notes = notes.Trim();
        }


        /// <summary>
        /// Each standard-specific setter from here on assigns its argument straight to the matching
        /// Test property with no validation.
        /// </summary>
        public static void SetTestTitle24DuctTest(Title24DuctTest title24DuctTest)
        {
            Instance.Test.Title24DuctTest = title24DuctTest;
        }

        public static void SetTestTitle24BlowerDoorData(Title24BlowerDoorTest title24BlowerTest)
        {
            Instance.Test.Title24BlowerDoorTest = title24BlowerTest;
        }


        public static void SetAttmaBlowerDoorData(ATTMABlowerDoorTest attmaBlowerTest)
        {
            Instance.Test.ATTMABlowerDoorTest = attmaBlowerTest;
        }

        public static void SetISO9972BlowerDoorData(ISO9972BlowerDoorTest isoBlowerTest)
        {
            Instance.Test.ISO9972BlowerDoorTest = isoBlowerTest;
        }

        public static void SetResnet380BlowerDoorData(Resnet380BlowerDoorTest r380BlowerTest)
        {
            Instance.Test.Resnet380BlowerDoorTest = r380BlowerTest;
        }

        public static void SetResnet380DuctTestData(Resnet380DuctTest r380DuctTest)
        {
            
            Instance.Test.Resnet380DuctTest = r380DuctTest;
        }


        public static void SetResnet380_2019BlowerDoorData(Resnet380_2019BlowerDoorTest r380_2019BlowerTest)
        {
            Instance.Test.Resnet380_2019BlowerDoorTest = r380_2019BlowerTest;
        }

        /// <summary>
        /// Only the accuracies actually supplied are written, and a null leaves the stored value as
        /// it was. Calling with only volumeAccuracy, for example, changes just the volume figure.
        /// </summary>
        public static void SetBuildingMeasurementAccuracy(double? volumeAccuracy = null, double? areaAccuracy = null, double? floorAreaAccuracy = null)
        {
            if (areaAccuracy != null)
            {
                Instance.Test.BuildingAreaMeasurementsAccuracy = (double)areaAccuracy;
            }

            if (volumeAccuracy != null)
            {
                Instance.Test.BuildingVolumeMeasurementsAccuracy = (double)volumeAccuracy;
            }

            if (floorAreaAccuracy != null)
            {
                Instance.Test.BuildingFloorAreaMeasurementsAccuracy = (double)floorAreaAccuracy;
            }
        }

        /// <summary>
        /// Writes one value into all three accuracy fields, replacing any earlier per-field values
        /// from SetBuildingMeasurementAccuracy.
        /// </summary>
        public static void SetOverallBuildingmeasurementAcuracy(double overallAccuracy)
        {
            Instance.Test.BuildingAreaMeasurementsAccuracy = overallAccuracy;
            Instance.Test.BuildingVolumeMeasurementsAccuracy = overallAccuracy;
            Instance.Test.BuildingFloorAreaMeasurementsAccuracy = overallAccuracy;
        }

        /// <summary>
        /// SetAutoTestData copies this value into every TestDataSet it builds, so it must be set
        /// before results are recorded to appear there.
        /// </summary>
        public static void SetGaugeLocation(EnumGaugeLocation gaugeLocation)
        {
            Instance.Test.GaugeLocation = gaugeLocation;
        }



        /// <summary>
        /// Set test data from completed AutoTest
        /// </summary>
        internal static void SetAutoTestData(AutoTestManagement.AutoTestBase test, TestClasses.AutoTestResults testResults,
                    TestType testType, TestComplianceData complianceData, Technician technician, string testNotes)
        {
            // Both arguments are required because every record built below carries technician.Id
            // and the loop walks test.TestSets.
            if (test == null)
            {
                throw new ArgumentNullException(nameof(test));
            }

            if (technician == null)
            {
                throw new ArgumentNullException(nameof(technician));
            }

            App.LogDebugMessage($"{nameof(TestDataManager)}.{nameof(SetAutoTestData)}()");

            int  uniqueBaselinesCount = test.TestSets.Sum(t => t.BaselineResults.Count);
            int uniqueInducedPressureTargetsCount = test.TestSets.Sum(t => t.InducedPressureTargets.Count);
            var baselineReadings = new List<BaselineTarget>();
            var inducedPressureTargets = new List<PressureTarget>();
            // Each branch of the loop adds exactly one TestDataSet per engine test set, in set
            // order, so TestSetNumber matches the set's index.
            var allResults = new List<TestDataSet>();

            // These flags choose the calculation branch. When several standard results exist, the
            // if/else chains give ATTMA priority, then ISO 9972, then ICC/RESNET 380, then ASTM
            // E779, and that same choice holds for every set and target. allSetResultsReturned
            // only means testResults is non-null; it gates the summary block after the loop.
            var allSetResultsReturned = (testResults != null);
            var attmaResultsReturned = (testResults?.AttmaResult != null);
            var isoResultsReturned = (testResults?.ISO9972Result != null);
            var astmE779ResultsReturned = (testResults?.ASTME779Result != null);
            var icRESNET380ResultsReturned = (testResults?.ICCRESNET380Result != null);

            App.LogDebugMessage($"{nameof(TestDataManager)}.SetAutoTestData - Compiling baseline and induced pressure targets for {test.TestSets.Count} test sets.");
            // The same testSetIndex is used to read test.TestSets and the chosen standard's
            // AllSets, so the two lists must line up set for set.
            for (int testSetIndex = 0; testSetIndex < test.TestSets.Count; testSetIndex++) //Run for each set that was compiled for the tests
            {
                App.LogDebugMessage($"{nameof(TestDataManager)}.SetAutoTestData - Started compiling pressure targets for TestSet:{testSetIndex}.");

                //Compile the results for the current test set
                TestDataSet newTest;
                if (attmaResultsReturned)
                {
                    // ATTMA path: values are read from the raw result object in its own units and
                    // converted field by field. The later standards instead convert the whole
                    // object with ReturnCalculationResultsInDisplayUnits.
                    CalculationResultsObject results = testResults.AttmaResult.AllSets[testSetIndex].DataSetResults;
                    UnitSet resultUnits = results.ResultsUnitSet;

                    double interceptCEnv = 0;
                    double interceptCL = 0;
                    double slope = 0;
                    double interceptCEnvLowerConf = 0;
                    double interceptCEnvUpperConf = 0;
                    double interceptCLLowerConf = 0;
                    double interceptCLUpperConf = 0;
                    // Fills the seven regression values through ref parameters, requested in cfm75
                    // flow so the intercepts match the flow stored below.
                    results.ReturnRegressionValuesForFlowUnit(CommonCalcApp.Units.cfm75, ref interceptCEnv, ref interceptCL, ref slope,
                                                    ref interceptCEnvLowerConf, ref interceptCEnvUpperConf, ref interceptCLLowerConf, ref interceptCLUpperConf);

                    // The ATTMA set fills AirPermeability rather than FlowPerEnvelopeArea and
                    // leaves AirFlow2 and the confidence-bound fields unset. Uncertainties arrive
                    // as fractions and are stored as percentages to one decimal, so 0.0734 becomes
                    // 7.3. Any direction other than Depressurization is recorded as
                    // Pressurization.
                    newTest = new TestDataSet
                    {
                        AirChanges = Math.Round(results.ACHResult, 6),
                        AirChangesUncert = Math.Round(results.ACHUncertainty * 100, 1),
                        AirFlow = Math.Round(Conversion.UnitConvert(results.FlowResult , resultUnits.FlowUnit.UnitEnum, CommonCalcApp.Units.cfm75),8),
                        AirFlowUncert = Math.Round(results.FlowUncertainty * 100, 1),
                        AirPermeability = Math.Round(Conversion.UnitConvert(results.FlowPerEnvelopeAreaResult, CommonCalcApp.Units.CMH_BUILD_SECOND_PER_METER_2, CommonCalcApp.Units.cfm75_BUILD_MIN_PER_FOOT_2),8),
                        AirPermeabilityUncert = Math.Round(results.FlowPerEnvelopeAreaUncertainty * 100, 1),
                        Correlation = Math.Round(results.SampleRegressionResult.CorrelationR, 6),
                        EffectiveLeakageArea = Math.Round(Conversion.UnitConvert(results.EFLAResult, resultUnits.SquareLeakageUnit.UnitEnum, CommonCalcApp.Units.IN2),8),
                        EffectiveLeakageAreaUncert = Math.Round(results.EFLAUncertainty * 100, 1),
                        EquivalentLeakageArea = Math.Round(Conversion.UnitConvert(results.EQLAResult, resultUnits.SquareLeakageUnit.UnitEnum, CommonCalcApp.Units.IN2),8),
                        EquivalentLeakageAreaUncert = Math.Round(results.EQLAUncertainty * 100, 1),
                        FlowPerFloorArea = Math.Round(Conversion.UnitConvert(results.FlowPerFloorAreaResult, CommonCalcApp.Units.CMH_BUILD_SECOND_PER_METER_2, CommonCalcApp.Units.cfm75_BUILD_MIN_PER_FOOT_2),8),
                        FlowPerFloorAreaUncert = Math.Round(results.FlowPerFloorAreaUncertainty * 100, 1),
                        GaugeLocation = Instance.Test.GaugeLocation,
                        InterceptCEnv = Math.Round(interceptCEnv, 8),
                        InterceptCEnvLowConf = Math.Round(interceptCEnvLowerConf, 8),
                        InterceptCEnvUpConf = Math.Round(interceptCEnvUpperConf, 8),
                        InterceptCL = Math.Round(interceptCL, 8),
                        InterceptCLLowConf = Math.Round(interceptCLLowerConf, 8),
                        InterceptCLUpConf = Math.Round(interceptCLUpperConf, 8),
                        Slope = Math.Round(results.SampleRegressionResult.CalculatedSlope, 6),
                        SlopeLowConf = Math.Round(results.SampleRegressionResult.SlopeN_LowerConfidence, 6),
                        SlopeUpConf = Math.Round(results.SampleRegressionResult.SlopeN_UpperConfidence, 6),
                        TechnicianId = technician.Id,
                        TestDirection = (test.TestSets[testSetIndex].TestDirection == AutoTestManagement.TestDirection.Depressurization ? EnumTestPressurizationType.Depressurization : EnumTestPressurizationType.Pressurization),
                        TestSetNumber = testSetIndex
                    };
                    allResults.Add(newTest);
                }
                else if (isoResultsReturned)
                {
                    // ISO path: the results are converted once into the app's native unit set and
                    // then read directly, with no further per-field conversion.
                    CalculationResultsObject results = testResults.ISO9972Result.AllSets[testSetIndex].DataSetResults;
                    UnitSet resultUnits = results.ResultsUnitSet;

                    UnitSet displayUnits = UnitsManager.RCloudNativeUnits;

                    var displayCalculationResults = results.ReturnCalculationResultsInDisplayUnits(displayUnits);

                    double interceptCEnv = 0;
                    double interceptCL = 0;
                    double slope = 0;
                    double interceptCEnvLowerConf = 0;
                    double interceptCEnvUpperConf = 0;
                    double interceptCLLowerConf = 0;
                    double interceptCLUpperConf = 0;
                    // Regression values are requested in the display flow unit so the intercepts
                    // agree with the converted flow results.
                    displayCalculationResults.ReturnRegressionValuesForFlowUnit(displayUnits.FlowUnit.UnitEnum, ref interceptCEnv, ref interceptCL, ref slope,
                                                        ref interceptCEnvLowerConf, ref interceptCEnvUpperConf, ref interceptCLLowerConf, ref interceptCLUpperConf);

                    // AirFlow2 holds the flow result itself and AirFlow holds the FlowAtACHRef
                    // result. Only this branch fills both the envelope and the floor
                    // specific-leakage-area groups.
                    newTest = new TestDataSet
                    {
                        AirChanges = Math.Round(displayCalculationResults.ACHResult, 6),
                        AirChangesUncert = Math.Round(displayCalculationResults.ACHUncertainty * 100, 1),
                        AirChangesLowConf = Math.Round(displayCalculationResults.ACHLowerConfidence, 6),
                        AirChangesUpConf = Math.Round(displayCalculationResults.ACHUpperConfidence, 6),
                        AirFlow2 = Math.Round(displayCalculationResults.FlowResult, 8),
                        AirFlow2Uncert = Math.Round(displayCalculationResults.FlowUncertainty * 100, 1),
                        AirFlow2LowConf = Math.Round(displayCalculationResults.FlowLowerConfidence, 8),
                        AirFlow2UpConf = Math.Round(displayCalculationResults.FlowUpperConfidence, 8),
                        AirFlow = Math.Round(displayCalculationResults.FlowAtACHRefResult, 8),
                        AirFlowUncert = Math.Round(displayCalculationResults.FlowAtACHRefUncertainty * 100, 1),
                        AirFlowLowConf = Math.Round(displayCalculationResults.FlowAtACHRefLowerConfidence, 8),
                        AirFlowUpConf = Math.Round(displayCalculationResults.FlowAtACHRefUpperConfidence, 8),
                        Correlation = Math.Round(displayCalculationResults.SampleRegressionResult.CorrelationR2, 6),
                        EffectiveLeakageArea = Math.Round(displayCalculationResults.EFLAResult, 8),
                        EffectiveLeakageAreaUncert = Math.Round(displayCalculationResults.EFLAUncertainty * 100, 1),
                        EffectiveLeakageAreaLowConf = Math.Round(displayCalculationResults.EFLALowerConfidence, 8),
                        EffectiveLeakageAreaUpConf = Math.Round(displayCalculationResults.EFLAUpperConfidence, 8),
                        EquivalentLeakageArea = Math.Round(displayCalculationResults.EQLAResult, 8),
                        EquivalentLeakageAreaUncert = Math.Round(displayCalculationResults.EQLAUncertainty * 100, 1),
                        EquivalentLeakageAreaLowConf = Math.Round(displayCalculationResults.EQLALowerConfidence, 8),
                        EquivalentLeakageAreaUpConf = Math.Round(displayCalculationResults.EQLAUpperConfidence, 8),
                        FlowPerEnvelopeArea = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaResult, 6),
                        FlowPerEnvelopeAreaUncert = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaUncertainty * 100, 1),
                        FlowPerEnvelopeAreaLowConf = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaLowerConfidence, 6),
                        FlowPerEnvelopeAreaUpConf = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaUpperConfidence, 6),
                        FlowPerFloorArea = Math.Round(displayCalculationResults.FlowPerFloorAreaResult, 8),
                        FlowPerFloorAreaUncert = Math.Round(displayCalculationResults.FlowPerFloorAreaUncertainty * 100, 1),
                        FlowPerFloorAreaLowConf = Math.Round(displayCalculationResults.FlowPerFloorAreaLowerConfidence, 8),
                        FlowPerFloorAreaUpConf = Math.Round(displayCalculationResults.FlowPerFloorAreaUpperConfidence, 8),
                        GaugeLocation = Instance.Test.GaugeLocation,
                        InterceptCEnv = Math.Round(interceptCEnv, 8),
                        InterceptCEnvLowConf = Math.Round(interceptCEnvLowerConf, 8),
                        InterceptCEnvUpConf = Math.Round(interceptCEnvUpperConf, 8),
                        InterceptCL = Math.Round(interceptCL, 8),
                        InterceptCLLowConf = Math.Round(interceptCLLowerConf, 8),
                        InterceptCLUpConf = Math.Round(interceptCLUpperConf, 8),
                        Slope = Math.Round(displayCalculationResults.SampleRegressionResult.CalculatedSlope, 6),
                        SlopeLowConf = Math.Round(displayCalculationResults.SampleRegressionResult.SlopeN_LowerConfidence, 6),
                        SlopeUpConf = Math.Round(displayCalculationResults.SampleRegressionResult.SlopeN_UpperConfidence, 6),
                        SpecificLeakageAreaEnvelope = Math.Round(displayCalculationResults.EFLAPerEnvelopeAreaResult, 8),
                        SpecificLeakageAreaEnvelopeUncert = Math.Round(displayCalculationResults.EFLAPerEnvelopeAreaUncertainty * 100, 1),
                        SpecificLeakageAreaEnvelopeLowConf = Math.Round(displayCalculationResults.EFLAPerEnvelopeAreaLowerConfidence, 8),
                        SpecificLeakageAreaEnvelopeUpConf = Math.Round(displayCalculationResults.EFLAPerEnvelopeAreaUpperConfidence, 8),
                        SpecificLeakageAreaFloor = Math.Round(displayCalculationResults.EFLAPerFloorAreaResult, 8),
                        SpecificLeakageAreaFloorUncert = Math.Round(displayCalculationResults.EFLAPerFloorAreaUncertainty * 100, 1),
                        SpecificLeakageAreaFloorLowConf = Math.Round(displayCalculationResults.EFLAPerFloorAreaLowerConfidence, 8),
                        SpecificLeakageAreaFloorUpConf = Math.Round(displayCalculationResults.EFLAPerFloorAreaUpperConfidence, 8),
                        TechnicianId = technician.Id,
                        TestDirection = (test.TestSets[testSetIndex].TestDirection == AutoTestManagement.TestDirection.Depressurization ? EnumTestPressurizationType.Depressurization : EnumTestPressurizationType.Pressurization),
                        TestSetNumber = testSetIndex
                    };
                    allResults.Add(newTest);
                }
                else if(icRESNET380ResultsReturned)
                {
                    // The cast to the RESNET results type is what makes SLA and NLA readable. When
                    // the set carries no results, a placeholder built from an empty
                    // RegressionResult and standard air density is used instead, so the conversion
                    // and regression calls still have an object to work on. The stored values then
                    // come from that placeholder.
                    ICCRESNET380_CalculationResultsObject results = (ICCRESNET380_CalculationResultsObject)testResults.ICCRESNET380Result.AllSets[testSetIndex].DataSetResults;
                    if (testResults.ICCRESNET380Result.AllSets[testSetIndex].DataSetResults == null)
                    {
                        results = new ICCRESNET380_CalculationResultsObject(new RegressionResult(), null, AstmConstants.StandardDensityOfAir, 1.0);
                    }
                    UnitSet resultUnits = results.ResultsUnitSet;

                    UnitSet displayUnits = UnitsManager.RCloudNativeUnits;

                    // The as-cast keeps the RESNET-specific SLA and NLA values reachable after the
                    // unit conversion.
                    var displayCalculationResults = results.ReturnCalculationResultsInDisplayUnits(displayUnits) as ICCRESNET380_CalculationResultsObject;

                    double interceptCEnv = 0;
                    double interceptCL = 0;
                    double slope = 0;
                    double interceptCEnvLowerConf = 0;
                    double interceptCEnvUpperConf = 0;
                    double interceptCLLowerConf = 0;
                    double interceptCLUpperConf = 0;
                    displayCalculationResults.ReturnRegressionValuesForFlowUnit(displayUnits.FlowUnit.UnitEnum, ref interceptCEnv, ref interceptCL, ref slope,
                                                        ref interceptCEnvLowerConf, ref interceptCEnvUpperConf, ref interceptCLLowerConf, ref interceptCLUpperConf);

                    // SpecificLeakageAreaFloor is taken from SLAResult, and NormalizedLeakageArea
                    // is filled only in this branch; the envelope specific-leakage fields stay
                    // unset for this standard.
                    newTest = new TestDataSet
                    {
                        AirChanges = Math.Round(displayCalculationResults.ACHResult, 6),
                        AirChangesUncert = Math.Round(displayCalculationResults.ACHUncertainty * 100, 1),
                        AirChangesLowConf = Math.Round(displayCalculationResults.ACHLowerConfidence, 6),
                        AirChangesUpConf = Math.Round(displayCalculationResults.ACHUpperConfidence, 6),
                        AirFlow2 = Math.Round(displayCalculationResults.FlowResult,8),
                        AirFlow2Uncert = Math.Round(displayCalculationResults.FlowUncertainty * 100, 1),
                        AirFlow2LowConf = Math.Round(displayCalculationResults.FlowLowerConfidence, 8),
                        AirFlow2UpConf = Math.Round(displayCalculationResults.FlowUpperConfidence, 8),
                        AirFlow = Math.Round(displayCalculationResults.FlowAtACHRefResult, 8),
                        AirFlowUncert = Math.Round(displayCalculationResults.FlowAtACHRefUncertainty * 100, 1),
                        AirFlowLowConf = Math.Round(displayCalculationResults.FlowAtACHRefLowerConfidence, 8),
                        AirFlowUpConf = Math.Round(displayCalculationResults.FlowAtACHRefUpperConfidence, 8),
                        Correlation = Math.Round(displayCalculationResults.SampleRegressionResult.CorrelationR2, 6),
                        EffectiveLeakageArea = Math.Round(displayCalculationResults.EFLAResult, 8),
                        EffectiveLeakageAreaUncert = Math.Round(displayCalculationResults.EFLAUncertainty * 100, 1),
                        EffectiveLeakageAreaLowConf = Math.Round(displayCalculationResults.EFLALowerConfidence, 8),
                        EffectiveLeakageAreaUpConf = Math.Round(displayCalculationResults.EFLAUpperConfidence, 8),
                        EquivalentLeakageArea = Math.Round(displayCalculationResults.EQLAResult, 8),
                        EquivalentLeakageAreaUncert = Math.Round(displayCalculationResults.EQLAUncertainty * 100, 1),
                        EquivalentLeakageAreaLowConf = Math.Round(displayCalculationResults.EQLALowerConfidence, 8),
                        EquivalentLeakageAreaUpConf = Math.Round(displayCalculationResults.EQLAUpperConfidence, 8),
                        FlowPerEnvelopeArea = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaResult, 6),
                        FlowPerEnvelopeAreaUncert = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaUncertainty * 100, 1),
                        FlowPerEnvelopeAreaLowConf = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaLowerConfidence, 6),
                        FlowPerEnvelopeAreaUpConf = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaUpperConfidence, 6),
                        FlowPerFloorArea = Math.Round(displayCalculationResults.FlowPerFloorAreaResult, 8),
                        FlowPerFloorAreaUncert = Math.Round(displayCalculationResults.FlowPerFloorAreaUncertainty * 100, 1),
                        FlowPerFloorAreaLowConf = Math.Round(displayCalculationResults.FlowPerFloorAreaLowerConfidence, 8),
                        FlowPerFloorAreaUpConf = Math.Round(displayCalculationResults.FlowPerFloorAreaUpperConfidence, 8),
                        GaugeLocation = Instance.Test.GaugeLocation,
                        InterceptCEnv = Math.Round(interceptCEnv, 8),
                        InterceptCEnvLowConf = Math.Round(interceptCEnvLowerConf, 8),
                        InterceptCEnvUpConf = Math.Round(interceptCEnvUpperConf, 8),
                        InterceptCL = Math.Round(interceptCL, 8),
                        InterceptCLLowConf = Math.Round(interceptCLLowerConf, 8),
                        InterceptCLUpConf = Math.Round(interceptCLUpperConf, 8),
                        Slope = Math.Round(displayCalculationResults.SampleRegressionResult.CalculatedSlope, 6),
                        SlopeLowConf = Math.Round(displayCalculationResults.SampleRegressionResult.SlopeN_LowerConfidence, 6),
                        SlopeUpConf = Math.Round(displayCalculationResults.SampleRegressionResult.SlopeN_UpperConfidence, 6),
                        SpecificLeakageAreaFloor = Math.Round(displayCalculationResults.SLAResult, 8),
                        NormalizedLeakageArea = Math.Round(displayCalculationResults.NLAResult, 8),
                        TechnicianId = technician.Id,
                        TestDirection = (test.TestSets[testSetIndex].TestDirection == AutoTestManagement.TestDirection.Depressurization ? EnumTestPressurizationType.Depressurization : EnumTestPressurizationType.Pressurization),
                        TestSetNumber = testSetIndex
                    };



                    allResults.Add(newTest);
                }
                else if (astmE779ResultsReturned)
                {
                    // Direction is worked out once here and reused for TestDirection in the set
                    // built below.
                    var pressureType = (test.TestSets[testSetIndex].TestDirection == AutoTestManagement.TestDirection.Depressurization ? EnumTestPressurizationType.Depressurization : EnumTestPressurizationType.Pressurization);

                    bool dataSetResultsValid = testResults.ASTME779Result.DataSetResultsValid;
                    bool pressureResultsReturned = (pressureType == EnumTestPressurizationType.Pressurization) ? testResults.ASTME779Result.PressurizeSummaryCalculated : false;
                    bool depressureResultsReturned = (pressureType == EnumTestPressurizationType.Depressurization) ? testResults.ASTME779Result.DePressurizeSummaryCalculated : false;
                    bool overallResultsReturned = testResults.ASTME779Result.OverallSummaryCalculated;

                    // A set without results gets the same placeholder treatment as in the RESNET
                    // branch, using the plain CalculationResultsObject constructor.
                    CalculationResultsObject results = testResults.ASTME779Result.AllSets[testSetIndex].DataSetResults;
                    if (testResults.ASTME779Result.AllSets[testSetIndex].DataSetResults == null)
                    {
                        results = new CalculationResultsObject(new RegressionResult(), null, AstmConstants.StandardDensityOfAir);
                    }

                    UnitSet resultUnits = results.ResultsUnitSet;

                    var displayUnits = UnitsManager.RCloudNativeUnits;

                    var displayCalculationResults = results.ReturnCalculationResultsInDisplayUnits(displayUnits);

                    double interceptCEnv = 0;
                    double interceptCL = 0;
                    double slope = 0;
                    double interceptCEnvLowerConf = 0;
                    double interceptCEnvUpperConf = 0;
                    double interceptCLLowerConf = 0;
                    double interceptCLUpperConf = 0;
                    displayCalculationResults.ReturnRegressionValuesForFlowUnit(displayUnits.FlowUnit.UnitEnum, ref interceptCEnv, ref interceptCL, ref slope,
                                                        ref interceptCEnvLowerConf, ref interceptCEnvUpperConf, ref interceptCLLowerConf, ref interceptCLUpperConf);

                    // Same mapping as the ISO branch except that no specific or normalized
                    // leakage-area fields are filled.
                    newTest = new TestDataSet
                    {
                        AirChanges = Math.Round(displayCalculationResults.ACHResult, 6),
                        AirChangesUncert = Math.Round(displayCalculationResults.ACHUncertainty * 100, 1),
                        AirChangesLowConf = Math.Round(displayCalculationResults.ACHLowerConfidence, 6),
                        AirChangesUpConf = Math.Round(displayCalculationResults.ACHUpperConfidence, 6),
                        AirFlow2 = Math.Round(displayCalculationResults.FlowResult, 8),
                        AirFlow2Uncert = Math.Round(displayCalculationResults.FlowUncertainty * 100, 1),
                        AirFlow2LowConf = Math.Round(displayCalculationResults.FlowLowerConfidence, 8),
                        AirFlow2UpConf = Math.Round(displayCalculationResults.FlowUpperConfidence, 8),
                        AirFlow = Math.Round(displayCalculationResults.FlowAtACHRefResult, 8),
                        AirFlowUncert = Math.Round(displayCalculationResults.FlowAtACHRefUncertainty * 100, 1),
                        AirFlowLowConf = Math.Round(displayCalculationResults.FlowAtACHRefLowerConfidence, 8),
                        AirFlowUpConf = Math.Round(displayCalculationResults.FlowAtACHRefUpperConfidence, 8),
                        Correlation = Math.Round(displayCalculationResults.SampleRegressionResult.CorrelationR2, 6),
                        EffectiveLeakageArea = Math.Round(displayCalculationResults.EFLAResult, 8),
                        EffectiveLeakageAreaUncert = Math.Round(displayCalculationResults.EFLAUncertainty * 100, 1),
                        EffectiveLeakageAreaLowConf = Math.Round(displayCalculationResults.EFLALowerConfidence, 8),
                        EffectiveLeakageAreaUpConf = Math.Round(displayCalculationResults.EFLAUpperConfidence, 8),
                        EquivalentLeakageArea = Math.Round(displayCalculationResults.EQLAResult, 8),
                        EquivalentLeakageAreaUncert = Math.Round(displayCalculationResults.EQLAUncertainty * 100, 1),
                        EquivalentLeakageAreaLowConf = Math.Round(displayCalculationResults.EQLALowerConfidence, 8),
                        EquivalentLeakageAreaUpConf = Math.Round(displayCalculationResults.EQLAUpperConfidence, 8),
                        FlowPerEnvelopeArea = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaResult, 6),
                        FlowPerEnvelopeAreaUncert = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaUncertainty * 100, 1),
                        FlowPerEnvelopeAreaLowConf = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaLowerConfidence, 6),
                        FlowPerEnvelopeAreaUpConf = Math.Round(displayCalculationResults.FlowPerEnvelopeAreaUpperConfidence, 6),
                        FlowPerFloorArea = Math.Round(displayCalculationResults.FlowPerFloorAreaResult, 8),
                        FlowPerFloorAreaUncert = Math.Round(displayCalculationResults.FlowPerFloorAreaUncertainty * 100, 1),
                        FlowPerFloorAreaLowConf = Math.Round(displayCalculationResults.FlowPerFloorAreaLowerConfidence, 8),
                        FlowPerFloorAreaUpConf = Math.Round(displayCalculationResults.FlowPerFloorAreaUpperConfidence, 8),
                        GaugeLocation = Instance.Test.GaugeLocation,
                        InterceptCEnv = Math.Round(interceptCEnv, 8),
                        InterceptCEnvLowConf = Math.Round(interceptCEnvLowerConf, 8),
                        InterceptCEnvUpConf = Math.Round(interceptCEnvUpperConf, 8),
                        InterceptCL = Math.Round(interceptCL, 8),
                        InterceptCLLowConf = Math.Round(interceptCLLowerConf, 8),
                        InterceptCLUpConf = Math.Round(interceptCLUpperConf, 8),
                        Slope = Math.Round(displayCalculationResults.SampleRegressionResult.CalculatedSlope, 6),
                        SlopeLowConf = Math.Round(displayCalculationResults.SampleRegressionResult.SlopeN_LowerConfidence, 6),
                        SlopeUpConf = Math.Round(displayCalculationResults.SampleRegressionResult.SlopeN_UpperConfidence, 6),
                        TechnicianId = technician.Id,
                        TestDirection = pressureType,
                        TestSetNumber = testSetIndex
                    };
                    allResults.Add(newTest);
                }
                else //Just create an empty test set if no results were compiled
                {
                    // Without any standard result the set is still created, so the set numbering
                    // has no gaps, but it carries only gauge location, technician and direction.
                    newTest = new TestDataSet
                    {
                        GaugeLocation = Instance.Test.GaugeLocation,
                        TechnicianId = technician.Id,
                        TestDirection = (test.TestSets[testSetIndex].TestDirection == AutoTestManagement.TestDirection.Depressurization ? EnumTestPressurizationType.Depressurization : EnumTestPressurizationType.Pressurization),
                        TestSetNumber = testSetIndex
                    };
                    allResults.Add(newTest);
                }
     
                App.LogDebugMessage($"{nameof(TestDataManager)}.SetAutoTestData - TestSet:{testSetIndex}: Found {test.TestSets[testSetIndex].BaselineResults.Count} BaselineResults.");

                //Setup and package the baseline readings for the current test set
                for (int baselineIndex = 0; baselineIndex < test.TestSets[testSetIndex].BaselineResults.Count; baselineIndex++)
                {
                    // DurationSeconds is the absolute whole-second span between StartTime and
                    // EndTime, so their order does not matter. A baseline from 10:00:00 to
                    // 10:00:30.4 gives -30.4, which rounds to -30 and is stored as 30.
                    BaselineTarget newBaseline = new BaselineTarget()
                    {
                        IsBaselineAfter = test.TestSets[testSetIndex].BaselineResults[baselineIndex].IsBaselineAfter,
                        IsBaselineBefore = test.TestSets[testSetIndex].BaselineResults[baselineIndex].IsBaselineBefore,
                        Average = test.TestSets[testSetIndex].BaselineResults[baselineIndex].AverageBaseline,
                        Range = test.TestSets[testSetIndex].BaselineResults[baselineIndex].BaselineRange,
                        DurationSeconds = Math.Abs(Convert.ToInt32((test.TestSets[testSetIndex].BaselineResults[baselineIndex].StartTime - test.TestSets[testSetIndex].BaselineResults[baselineIndex].EndTime).TotalSeconds)),
                        TestSetIndex = testSetIndex,
                        TechnicianId = technician.Id
                    };
                    // The baseline's samples are serialized into a single string on the target
                    // rather than kept as separate records.
                    var samples = ConvertBaselineSamples(test.TestSets[testSetIndex].BaselineResults[baselineIndex].Readings);
                    var samplesString = BaselineTarget.SerializeBaselineSamples(samples);
                    newBaseline.SamplesString = samplesString;
                    baselineReadings.Add(newBaseline);
                }

                App.LogDebugMessage($"{nameof(TestDataManager)}.SetAutoTestData - TestSet:{testSetIndex}: Found {test.TestSets[testSetIndex].InducedPressureTargets.Count} InducedPressureTargets.");


                // One PressureTarget is built per induced target in every set. Flow figures come
                // from the chosen standard's target-point data when present, otherwise from the
                // engine's measured average.
                for (int inducedTargetIndex = 0; inducedTargetIndex < test.TestSets[testSetIndex].InducedPressureTargets.Count; inducedTargetIndex++)
                {
                    // These stay null when no standard branch runs, so the upload carries no
                    // error, intermediate or corrected flow for that target.
                    double? error = null;
                    double? intermediateFlow = null;
                    double? correctedFlow = null;
                    
                    var currentInduced = test.TestSets[testSetIndex].InducedPressureTargets[inducedTargetIndex];
                    // The measured average is only the default; each standard branch replaces it
                    // with that standard's flow for this target pressure.
                    double avgFlow = currentInduced.AvgFlow;

                    if (attmaResultsReturned)
                    {
                        TargetPointInfoCollection attmaTPInfo = testResults.AttmaResult.AllSets[testSetIndex].TargetInfoPointSet;

                        double attmaFlow = 0;
                        double attmaIntermediateFlow = 0;
                        double attmaCorrectedFlow = 0;
                        double attmaError = 0;
                        bool attmaTargetIsLowFlow = false;
                        double attmaRefFlow = 0;
                        double attmaQC = 0;
                        bool attmaTargetHasPoints = false;
                        // Looks up the target point by TargetPressure and returns flows, error and
                        // flags through ref parameters; only the flow, intermediate flow,
                        // corrected flow and error are kept.
                        attmaTPInfo.ReturnFlowsAndRoomPressuresForTargetPoint(currentInduced.TargetPressure, ref attmaRefFlow, ref attmaQC, ref attmaFlow,
                                    ref attmaIntermediateFlow, ref attmaCorrectedFlow, ref attmaError, ref attmaTargetIsLowFlow, ref attmaTargetHasPoints);


                        // Each of the three flows goes through the same UnitConvertAndRound call
                        // with a PascalHumidified source and a cfm75 target and six decimals; the
                        // error is only rounded. The other standard branches use the same unit
                        // pair.
                        avgFlow = UnitsManager.UnitConvertAndRound(attmaFlow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                        error = Math.Round(attmaError, 6);
                        intermediateFlow = UnitsManager.UnitConvertAndRound(attmaIntermediateFlow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                        correctedFlow = UnitsManager.UnitConvertAndRound(attmaCorrectedFlow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                    }
                    else if (isoResultsReturned)
                    {
                        // Same lookup and conversion as the ATTMA branch, against the ISO 9972
                        // target-point set.
                        TargetPointInfoCollection isoTPInfo = testResults.ISO9972Result.AllSets[testSetIndex].TargetInfoPointSet;

                        double isoFlow = 0;
                        double isoIntermediateFlow = 0;
                        double isoCorrectedFlow = 0;
                        double isoError = 0;
                        bool isoTargetIsLowFlow = false;
                        double isoRefFlow = 0;
                        double isoQC = 0;
                        bool isoTargetHasPoints = false;
                        isoTPInfo.ReturnFlowsAndRoomPressuresForTargetPoint(currentInduced.TargetPressure, ref isoRefFlow, ref isoQC, ref isoFlow,
                                    ref isoIntermediateFlow, ref isoCorrectedFlow, ref isoError, ref isoTargetIsLowFlow, ref isoTargetHasPoints);

                        avgFlow = UnitsManager.UnitConvertAndRound(isoFlow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                        error = Math.Round(isoError, 6);
                        intermediateFlow = UnitsManager.UnitConvertAndRound(isoIntermediateFlow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                        correctedFlow = UnitsManager.UnitConvertAndRound(isoCorrectedFlow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                    }
                    else if (icRESNET380ResultsReturned)
                    {

                        // Same lookup and conversion, against the ICC/RESNET 380 target-point set.
                        TargetPointInfoCollection r380TPInfo = testResults.ICCRESNET380Result.AllSets[testSetIndex].TargetInfoPointSet;

                        double r380Flow = 0;
                        double r380IntermediateFlow = 0;
                        double r380CorrectedFlow = 0;
                        double r380Error = 0;
                        bool r380TargetIsLowFlow = false;
                        double r380RefFlow = 0;
                        double r380QC = 0;
                        bool r380TargetHasPoints = false;
                        r380TPInfo.ReturnFlowsAndRoomPressuresForTargetPoint(currentInduced.TargetPressure, ref r380RefFlow, ref r380QC, ref r380Flow,
                                    ref r380IntermediateFlow, ref r380CorrectedFlow, ref r380Error, ref r380TargetIsLowFlow, ref r380TargetHasPoints);

                        avgFlow = UnitsManager.UnitConvertAndRound(r380Flow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                        error = Math.Round(r380Error, 6);
                        intermediateFlow = UnitsManager.UnitConvertAndRound(r380IntermediateFlow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                        correctedFlow = UnitsManager.UnitConvertAndRound(r380CorrectedFlow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                    }
                    else if (astmE779ResultsReturned)
                    {
                        // Same lookup and conversion, against the ASTM E779 target-point set.
                        TargetPointInfoCollection e779TPInfo = testResults.ASTME779Result.AllSets[testSetIndex].TargetInfoPointSet;

                        double e779Flow = 0;
                        double e779IntermediateFlow = 0;
                        double e779CorrectedFlow = 0;
                        double e779Error = 0;
                        bool e77TargetIsLowFlow = false;
                        double e779RefFlow = 0;
                        double e779QC = 0;
                        bool e779TargetHasPoints = false;
                        e779TPInfo.ReturnFlowsAndRoomPressuresForTargetPoint(currentInduced.TargetPressure, ref e779RefFlow, ref e779QC, ref e779Flow,
                                    ref e779IntermediateFlow, ref e779CorrectedFlow, ref e779Error, ref e77TargetIsLowFlow, ref e779TargetHasPoints);

                        avgFlow = UnitsManager.UnitConvertAndRound(e779Flow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                        error = Math.Round(e779Error, 6);
                        intermediateFlow = UnitsManager.UnitConvertAndRound(e779IntermediateFlow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                        correctedFlow = UnitsManager.UnitConvertAndRound(e779CorrectedFlow, CommonCalcApp.Units.PascalHumidified, CommonCalcApp.Units.cfm75, 6);
                    }
                    //Setup and package the pressure target readings for the current test set
                    //Package the induced pressure results
                    var newInducedPressure = new PressureTarget
                    {
                        AvgFlow = avgFlow,
                        AvgPrA = test.TestSets[testSetIndex].InducedPressureTargets[inducedTargetIndex].AvgPrA,
                        AvgPrB = test.TestSets[testSetIndex].InducedPressureTargets[inducedTargetIndex].AvgPrB,
                        FanModel = test.TestSets[testSetIndex].InducedPressureTargets[inducedTargetIndex].DeviceName,
                        Range = test.TestSets[testSetIndex].InducedPressureTargets[inducedTargetIndex].RangeName,
                        TargetPa = test.TestSets[testSetIndex].InducedPressureTargets[inducedTargetIndex].TargetPressure,
                        TimeAvg = test.TestSets[testSetIndex].InducedPressureTargets[inducedTargetIndex].TimeAvg,
                        IsDepressurize = test.TestSets[testSetIndex].TestDirection == AutoTestManagement.TestDirection.Depressurization,
                        TestSetIndex = testSetIndex,
                        TechnicianId = technician.Id,
                        CorrectedFlow = correctedFlow,
                        Error = error,
                        IntermediateFlow = intermediateFlow
                    };

                    //Package the samples for this target
                    var samples = ConvertTestSamples(test.TestSets[testSetIndex].InducedPressureTargets[inducedTargetIndex].Readings);
                    // The target's samples are serialized into one string, as is done for
                    // baselines.
                    var samplesString = PressureTarget.SerializePressureTargetSamples(samples);
                    newInducedPressure.SamplesString = samplesString;

                    inducedPressureTargets.Add(newInducedPressure);
                }
            }

            //Finalize the test results
            Instance.Test.BaselineTargets = baselineReadings.ToArray<BaselineTarget>();
            // These arrays replace whatever the Test held, so calling this method twice keeps only
            // the second run's targets and sets.
            Instance.Test.PressureTargets = inducedPressureTargets.ToArray<PressureTarget>();
            Instance.Test.TestDataSets = allResults.ToArray<TestDataSet>();
            // Each distinct range name is listed once, so targets on ranges Open, A and Open give
            // "Open,A".
            Instance.Test.FanRanges = string.Join(",", Instance.Test.PressureTargets.Select(t => t.Range).Distinct().ToArray());
            // Only the first target of the first set supplies the time-average value; with no sets
            // it is 0.
            Instance.Test.TimeAverageSeconds = test.TestSets.Count > 0 ? test.TestSets[0].InducedPressureTargets[0].TimeAvg : 0;
            // The template's ID, not testType, is what is stored as TestTypeId.
            Instance.Test.TestTypeId = test.Template.ID.ToString();

            Instance.Test.TestType = testType;
            Instance.Test.Technician = technician;
            // Stamped with the device's local time, with the offset also kept separately in
            // minutes; an offset of -05:00 gives -300.
            DateTimeOffset currentTime = DateTimeOffset.Now;
            Instance.Test.TestDate = currentTime;
            Instance.Test.TestDateOffsetMinutes = Convert.ToInt32(currentTime.Offset.TotalMinutes);
            Instance.Test.Notes = testNotes.Trim();
            Instance.Test.AppVersion = App.Locator.Main.AppVersion;
            Instance.Test.FlowRefPressure = test.Template.FanFlowRefPressure;



            if(allSetResultsReturned)
            {
                // Summary block: it runs whenever a results object exists, even when none of the
                // standard-specific results is present.
                Instance.Test.AccuracyLevelId = testResults.AutoTestAccuracyLevel.Id.ToString();

                // The level is matched on its string id. If nothing matches, AccuracyLevel becomes
                // null while AccuracyLevelId is still set.
                Instance.Test.AccuracyLevel = (from a in AccuracyLevel.AccuracyLevels where a.Id == Instance.Test.AccuracyLevelId select a).FirstOrDefault();
                Instance.Test.InducedPressureResult = testResults.InducedPressureResult;
                Instance.Test.NominalFlowResult = testResults.NominalFlowResult;
                Instance.Test.CorrectedFlowResult = testResults.CorrectedFlowResult;
                Instance.Test.AccuracyAdjustmentFactor = testResults.AccuracyAdjustmentFactor;
                Instance.Test.AdjustedFlowResult = testResults.AdjustedFlowResult;
                Instance.Test.StandardDeviation = testResults.StandardDeviationResult;
                Instance.Test.PercentUncertainty = testResults.FlowUncertaintyAt95;
                // AchResult is written here to three decimals, but the RESNET, E779 and
                // multi-point branches below write it again, so the last matching write wins.
                Instance.Test.AchResult = Math.Round(testResults.AchResult, 3);
                if (testResults.EqlaResult != null)
                {
                    Instance.Test.EquivalentLeakageAreaResult = Math.Round((double)testResults.EqlaResult, 6);
                }

                if (testResults.AirPermeabilityResult != null)
                {
                    Instance.Test.AirPermeabilityResult = Math.Round((double)testResults.AirPermeabilityResult, 6);
                }

                // ICC/RESNET 380: a missing EFLA result becomes 0, and ACH and adjusted flow are
                // written again without rounding.
                if (icRESNET380ResultsReturned)
                {
                    var ela = testResults.EflaResult ?? 0;

                    Instance.Test.EffectiveLeakageAreaResult = ela;

                    Instance.Test.AchResult = testResults.AchResult;

                    Instance.Test.AdjustedFlowResult = testResults.AdjustedFlowResult;

                    // For building tests, the adjusted flow and ELA are copied into whichever
                    // RESNET blower-door record applies. That is the older one when
                    // IsResnet380BlowerDoorTest is true, otherwise the 2019 one, which must
                    // already have been assigned.
                    if (Instance.Test.IsBuildingTest)
                    {
                        if (Instance.Test.IsResnet380BlowerDoorTest)
                        {
                            Instance.Test.Resnet380BlowerDoorTest.AdjustedCFM50 = testResults.AdjustedFlowResult;
                            Instance.Test.Resnet380BlowerDoorTest.AdjustedELA = ela;
                        }
                        else
                        {
                            Instance.Test.Resnet380_2019BlowerDoorTest.AdjustedCFM50 = testResults.AdjustedFlowResult;
                            Instance.Test.Resnet380_2019BlowerDoorTest.AdjustedELA = ela;
                        }
                    }

                    // Holds the overall intercept C converted from the summary flow unit to cfm75;
                    // it is stored below as CalculatedInterceptResult.
                    double adjustedFlowResult = Conversion.UnitConvert(testResults.ICCRESNET380Result.OverallInterceptC,
                        testResults.ICCRESNET380Result.SummaryUnitSet.FlowUnit.UnitEnum, CommonCalcApp.Units.cfm75);

                    Instance.Test.CorrelationResult = Math.Round(testResults.ICCRESNET380Result.OverallCorrelationR2, 6);
                    Instance.Test.CalculatedInterceptResult = Math.Round(adjustedFlowResult, 6);
                    Instance.Test.CalculatedSlopeResult = Math.Round(testResults.ICCRESNET380Result.OverallSlope, 6);
                }
                else if(astmE779ResultsReturned)
                {
                    double adjustedFlowResult = Conversion.UnitConvert(testResults.ASTME779Result.OverallInterceptC,
                        testResults.ASTME779Result.SummaryUnitSet.FlowUnit.UnitEnum, CommonCalcApp.Units.cfm75);

                    Instance.Test.CorrelationResult = Math.Round(testResults.ASTME779Result.OverallCorrelationR2, 6);
                    Instance.Test.CalculatedInterceptResult = Math.Round(adjustedFlowResult, 6);
                    Instance.Test.CalculatedSlopeResult = Math.Round(testResults.ASTME779Result.OverallSlope, 6);
                    Instance.Test.AchResult = Math.Round(testResults.ASTME779Result.OverallACHResult, 6);
                }
            }
            
            // Multi-point templates take the overall intercept, slope, ACH and EFLA from the
            // chosen standard's summary. The block runs after the one above, so for E779 it
            // repeats those writes and adds EFLA, while for ATTMA and ISO it is the only place
            // they are set. RESNET 380 has no branch here.
            if(test.Template.TestPointsType == AutoTestManagement.TestPoints.Multi)
            {
                if (attmaResultsReturned)
                {
                    double adjustedFlowResult = Conversion.UnitConvert(testResults.AttmaResult.OverallInterceptC,
                        testResults.AttmaResult.SummaryUnitSet.FlowUnit.UnitEnum, CommonCalcApp.Units.cfm75);
                    Instance.Test.CalculatedInterceptResult = Math.Round(adjustedFlowResult, 6);
                    Instance.Test.CalculatedSlopeResult = Math.Round(testResults.AttmaResult.OverallSlope, 6);
                    Instance.Test.AchResult = Math.Round(testResults.AttmaResult.OverallACHResult, 6);

                    // The overall EFLA is converted from the summary leakage-area unit to square
                    // inches and kept to eight decimals.
                    var area = Math.Round(Conversion.UnitConvert(testResults.AttmaResult.OverallEFLAResult, testResults.AttmaResult.SummaryUnitSet.SquareLeakageUnit.UnitEnum, CommonCalcApp.Units.IN2), 8);
                    Instance.Test.EffectiveLeakageAreaResult = area;
                }
                else if (isoResultsReturned)
                {
                    double adjustedFlowResult = Conversion.UnitConvert(testResults.ISO9972Result.OverallInterceptC,
                        testResults.ISO9972Result.SummaryUnitSet.FlowUnit.UnitEnum, CommonCalcApp.Units.cfm75);
                    Instance.Test.CalculatedInterceptResult = Math.Round(adjustedFlowResult, 6);
                    Instance.Test.CalculatedSlopeResult = Math.Round(testResults.ISO9972Result.OverallSlope, 6);
                    Instance.Test.AchResult = Math.Round(testResults.ISO9972Result.OverallACHResult, 6);

                    var area = Math.Round(Conversion.UnitConvert(testResults.ISO9972Result.OverallEFLAResult, testResults.ISO9972Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, CommonCalcApp.Units.IN2), 8);
                    Instance.Test.EffectiveLeakageAreaResult = area;
                }
                else if (astmE779ResultsReturned)
                {
                    double adjustedFlowResult = Conversion.UnitConvert(testResults.ASTME779Result.OverallInterceptC,
                        testResults.ASTME779Result.SummaryUnitSet.FlowUnit.UnitEnum, CommonCalcApp.Units.cfm75);
                    Instance.Test.CalculatedInterceptResult = Math.Round(adjustedFlowResult, 6);
                    Instance.Test.CalculatedSlopeResult = Math.Round(testResults.ASTME779Result.OverallSlope, 6);
                    Instance.Test.AchResult = Math.Round(testResults.ASTME779Result.OverallACHResult, 6);

                    var area = Math.Round(Conversion.UnitConvert(testResults.ASTME779Result.OverallEFLAResult, testResults.ASTME779Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, CommonCalcApp.Units.IN2), 8);
                    Instance.Test.EffectiveLeakageAreaResult = area;
                }
            }

            // Without compliance data, the target, comparison and compliance fields keep whatever
            // values the Test already had.
            if (complianceData != null) {
                Instance.Test.TestTarget = complianceData.TestTarget;
                Instance.Test.TestTargetComparison = complianceData.TestTargetComparison;
                Instance.Test.ResultComplaint = complianceData.ResultComplaint;
            }

            App.LogDebugMessage($"{nameof(TestDataManager)}.SetAutoTestData - Done setting AutoTest data.");
        }

        /// <summary>
        /// Set test data from completed passive test.
        /// </summary>
        internal static void SetExhaustTestData(AutoTestManagement.TestClasses.PassiveTestBase test, TestType testType, Technician technician, List<ExhaustFanLocation> exhaustFanLocations)
        {
            // Same argument rules as SetAutoTestData; the technician id goes onto every
            // exhaust-fan record.
            if (test == null)
            {
                throw new ArgumentNullException(nameof(test));
            }

            if (technician == null)
            {
                throw new ArgumentNullException(nameof(technician));
            }

            App.LogDebugMessage($"{nameof(TestDataManager)}.SetPassiveTestData()");

            // ranges collects comma-terminated range names. A name already contained in the string
            // is not added again, and the trailing comma is trimmed at the end, so "A," then "B,"
            // ends as "A,B".
            var allResults = new List<ExhaustFanTestDataSet>();
            string ranges = "";

            App.LogDebugMessage($"{nameof(TestDataManager)}.SetPassiveTestData - Compiling result data for {test.PassiveTestSets.Count} test sets.");
            for (int testSetIndex = 0; testSetIndex < test.PassiveTestSets.Count; testSetIndex++)
            {
                App.LogDebugMessage($"{nameof(TestDataManager)}.SetPassiveTestData - Started compiling result data for TestSet:{testSetIndex}.");
                App.LogDebugMessage($"{nameof(TestDataManager)}.SetPassiveTestData - TestSet:{testSetIndex}: Found {test.PassiveTestSets[testSetIndex].PassivePressureResults.Count} PassivePressureResults.");

                // Null results are skipped, so there can be fewer records than results. Lookups
                // into exhaustFanLocations still use the result's position within its set.
                for (int passiveResultDexIndex = 0; passiveResultDexIndex < test.PassiveTestSets[testSetIndex].PassivePressureResults.Count; passiveResultDexIndex++)
                {
                    if (test.PassiveTestSets[testSetIndex].PassivePressureResults[passiveResultDexIndex] != null)
                    {
                        if (test.PassiveTestSets[testSetIndex].PassivePressureResults[passiveResultDexIndex].RangeName != null &&
                            !ranges.Contains(test.PassiveTestSets[testSetIndex].PassivePressureResults[passiveResultDexIndex].RangeName))
                        {
                            ranges = ranges + test.PassiveTestSets[testSetIndex].PassivePressureResults[passiveResultDexIndex].RangeName + ",";
                        }
                        var newExhaustFan = new ExhaustFanTestDataSet
                        {
                            DeviceName = test.PassiveTestSets[testSetIndex].PassivePressureResults[passiveResultDexIndex].DeviceName,
                            DeviceRange = test.PassiveTestSets[testSetIndex].PassivePressureResults[passiveResultDexIndex].RangeName,
                            FlowResult = test.PassiveTestSets[testSetIndex].PassivePressureResults[passiveResultDexIndex].AvgFlow,

                            GaugeCalibrationDate = exhaustFanLocations[passiveResultDexIndex].GaugeCalibrationDate,
                            GaugeFirmwareVersion = exhaustFanLocations[passiveResultDexIndex].GaugeFirmwareVersion,
                            GaugeModel = exhaustFanLocations[passiveResultDexIndex].GaugeModel,
                            GaugeSerial = exhaustFanLocations[passiveResultDexIndex].GaugeSerial,
                            LocationName = exhaustFanLocations[passiveResultDexIndex].LocationName,
                            Notes = exhaustFanLocations[passiveResultDexIndex].Notes,
                            ResultCompliant = exhaustFanLocations[passiveResultDexIndex].IsResultCompliant ? EnumTestResultCompliant.Compliant : EnumTestResultCompliant.NonCompliant,
                            TargetFlow = exhaustFanLocations[passiveResultDexIndex].TargetFlowResult,
                            TestTargetComparison = PassFailResultToEnumTestTargetComparison(exhaustFanLocations[passiveResultDexIndex].SelectedPassFailDeterminer.PassFailDeterminer),
                            TechnicianId = technician.Id,
                            TestSetNumber = testSetIndex
                        };
                        allResults.Add(newExhaustFan);
                    }
                }


            }

            

            //Finalize the test results
            Instance.Test.ExhaustFanTestDataSets = allResults.ToArray();

            // As in the auto-test path, only the first result of the first set supplies the time
            // average; with no sets it is 0.
            Instance.Test.TimeAverageSeconds = test.PassiveTestSets.Count > 0 ? test.PassiveTestSets[0].PassivePressureResults[0].TimeAvg : 0;



            Instance.Test.TestTypeId = test.Template.ID.ToString();

            Instance.Test.TestType = testType;
            Instance.Test.Technician = technician;
            
            DateTimeOffset currentTime = DateTimeOffset.Now;
            Instance.Test.TestDate = currentTime;
            Instance.Test.TestDateOffsetMinutes = Convert.ToInt32(currentTime.Offset.TotalMinutes);

            Instance.Test.AppVersion = App.Locator.Main.AppVersion;
            Instance.Test.FlowRefPressure = test.Template.FanFlowRefPressure;

            Instance.Test.AccuracyLevelId = AutoTestManagement.AutoTestAccuracyLevels.Standard.Id.ToString();//Hard Code For Current Accuracy Makes Passive Test Page Less Complicated

            // The level object is looked up with the same Standard id, so it is null only if
            // AccuracyLevels has no entry with that id.
            Instance.Test.AccuracyLevel = (from a in AccuracyLevel.AccuracyLevels where a.Id == AutoTestManagement.AutoTestAccuracyLevels.Standard.Id.ToString() select a).FirstOrDefault();


            // Replaced with empty arrays, so no pressure or baseline targets from an earlier
            // auto-test remain on the Test.
            Instance.Test.PressureTargets = new PressureTarget[0];
            Instance.Test.BaselineTargets= new BaselineTarget[0];
            Instance.Test.FanRanges = ranges.TrimEnd(',');

            App.LogDebugMessage($"{nameof(TestDataManager)}.SetPassiveTestData - Done setting test data.");
        }

        /// <summary>
        /// Stores a GPS fix and re-checks readiness. All three values exactly zero is treated as
        /// "no fix" and clears the location instead. A fix counts as verified when the reported
        /// accuracy is below 300, so 150 verifies and 300 does not.
        /// </summary>
        public static void SetTestGpsLocation(double latitude, double longitude, double accuracy) {
            if (latitude != 0.0 || longitude != 0.0 || accuracy != 0.0) {
                        Instance.Test.GpsLat = latitude;
                        Instance.Test.GpsLon = longitude;
                        Instance.Test.GpsReportedAccuracy = accuracy;
                if (accuracy < 300)
                {
                    Instance.Test.GpsVerified = true;
                }
                else {
                    Instance.Test.GpsVerified = false;
                }

            }else {
                ClearTestGpsLocation();
            }
            CheckAutoTestReadyToRun();
        }

        /// <summary>
        /// Clear out the gps location from the test
        /// </summary>
        public static void ClearTestGpsLocation() {
            // Resets the coordinates to zero, clears verification and sets the accuracy to null
            // rather than 0.
            Instance.Test.GpsLat = 0;
            Instance.Test.GpsLon = 0;
            Instance.Test.GpsVerified = false;
            Instance.Test.GpsReportedAccuracy = null;
        }

        /// <summary>
        /// Sets the active auto test template and starts a new test for it.
        /// </summary>
        /// <param name="template">The new test template.</param>
        public static void SetAutoTestTemplate(RcloudTestTemplate template) {
            // Only a change of template starts a fresh Test. Passing the template already active,
            // compared by reference, does nothing and keeps the current data. The user's pass/fail
            // unit is carried into the new Test, and the image collection is left as it is, unlike
            // in CreateNewTest.
            if (Instance._template == template) {
                return;
            }

            EnumTestTypePassFailResultUnit unitUsedInTestType = Instance.Test.UserSelectedPassFailUnit;
            Instance.Test = new Test();
            Instance._conditionsSet = false;
            Instance.Test.UserSelectedPassFailUnit = unitUsedInTestType;
            Instance._template = template;
            CheckAutoTestReadyToRun();
            // Subscribers get the template message only after readiness has been recomputed and
            // broadcast.
            Messenger.Default.Send(new AutoTestTemplateChangedMessage(template));
        }

        public static void SetPassFailResultUnit(EnumTestTypePassFailResultUnit passFailResultUnit)
        {            
            App.LogDebugMessage($"{nameof(TestDataManager)}.SetPassFailResultUnit - setting Test.UserSelectedPassFailUnit to '{passFailResultUnit}'");
            Instance.Test.UserSelectedPassFailUnit = passFailResultUnit;
            // The second log reads the value back from the Test, so it shows what was actually
            // stored.
            App.LogDebugMessage($"{nameof(TestDataManager)}.SetPassFailResultUnit - setting Test.UserSelectedPassFailUnit returned '{Instance.Test.UserSelectedPassFailUnit}'");
        }

        public static void SetFanFlowEquationParameters(UnitConvertedFlowEPFan flowEPFan)
        {
            Instance._fanFlowEquationParms = flowEPFan;
            // The Test receives the ToFlowEPFan form. The Id is copied only when non-blank;
            // otherwise any earlier FlowEPFanId stays.
            Instance.Test.FlowEPFan = flowEPFan.ToFlowEPFan();
            if (!string.IsNullOrWhiteSpace(flowEPFan.Id))
            {
                Instance.Test.FlowEPFanId = flowEPFan.Id;
            }            
        }

        public static void SetTestPressurizationType(EnumTestPressurizationType testPressurizationType)
        {
            Instance.Test.PressurizationType = testPressurizationType;
        }

        /// <summary>
        /// Gets if test data is valid to submit
        /// Cannot have any member of the test with the value of double.NaN
        /// </summary>
        /// <returns><c>true</c>, if test data is ready to submit was ised, <c>false</c> otherwise.</returns>
        public static bool IsTestDataReadyToSubmit(Test test)
        {
            // Counts NaN values across the summary fields and every TestDataSet, and the data is
            // ready only when the count stays zero. Nullable fields count only when they hold NaN,
            // so nulls pass, and a null test returns true. Example: one set whose Slope is NaN,
            // with every other value numeric, gives a count of 1 and false.
            int nullOrNanCount = 0;
            if (test != null)
            {
                nullOrNanCount += double.IsNaN(test.AccuracyAdjustmentFactor) ? 1 : 0;
                nullOrNanCount += double.IsNaN(test.AchResult)? 1 : 0;                
                nullOrNanCount += double.IsNaN(test.AdjustedFlowResult) ? 1 : 0;                
                nullOrNanCount += (test.AirPermeabilityResult == null || !double.IsNaN((double)test.AirPermeabilityResult) )? 0 : 1;
                nullOrNanCount += (test.AtmosphericPressure == null || !double.IsNaN((double)test.AtmosphericPressure)) ? 0 : 1;
                nullOrNanCount += (test.BuildingAreaMeasurementsAccuracy == null || !double.IsNaN((double)test.BuildingAreaMeasurementsAccuracy)) ? 0 : 1;
                nullOrNanCount += (test.BuildingFloorAreaMeasurementsAccuracy == null || !double.IsNaN((double)test.BuildingFloorAreaMeasurementsAccuracy)) ? 0 : 1;
                nullOrNanCount += (test.BuildingHeightAboveGround == null || !double.IsNaN((double)test.BuildingHeightAboveGround)) ? 0 : 1;
                nullOrNanCount += (test.BuildingVolumeMeasurementsAccuracy == null || !double.IsNaN((double)test.BuildingVolumeMeasurementsAccuracy)) ? 0 : 1;
                nullOrNanCount += (test.CalculatedInterceptResult == null || !double.IsNaN((double)test.CalculatedInterceptResult)) ? 0 : 1;
                nullOrNanCount += (test.CalculatedSlopeResult == null || !double.IsNaN((double)test.CalculatedSlopeResult)) ? 0 : 1;
                nullOrNanCount += double.IsNaN(test.CorrectedFlowResult) ? 1 : 0;
                nullOrNanCount += (test.CorrelationResult == null || !double.IsNaN((double)test.CorrelationResult)) ? 0 : 1;
                nullOrNanCount += double.IsNaN(test.DistanceToLocation) ? 1 : 0;
                nullOrNanCount += (test.EffectiveLeakageAreaResult == null || !double.IsNaN((double)test.EffectiveLeakageAreaResult)) ? 0 : 1;
                nullOrNanCount += (test.EquivalentLeakageAreaResult == null || !double.IsNaN((double)test.EquivalentLeakageAreaResult)) ? 0 : 1;
                nullOrNanCount += double.IsNaN(test.FlowRefPressure) ? 1 : 0;
                nullOrNanCount += (test.GpsLat == null || !double.IsNaN((double)test.GpsLat)) ? 0 : 1;
                nullOrNanCount += (test.GpsLon == null || !double.IsNaN((double)test.GpsLon)) ? 0 : 1;
                nullOrNanCount += (test.GpsReportedAccuracy == null || !double.IsNaN((double)test.GpsReportedAccuracy)) ? 0 : 1;
                nullOrNanCount += double.IsNaN(test.InducedPressureResult) ? 1 : 0;
                nullOrNanCount += double.IsNaN(test.NominalFlowResult) ? 1 : 0;
                nullOrNanCount += (test.PercentUncertainty == null || !double.IsNaN((double)test.PercentUncertainty)) ? 0 : 1;
                nullOrNanCount += double.IsNaN(test.SquareFootage) ? 1 : 0;
                nullOrNanCount += (test.StandardDeviation == null || !double.IsNaN((double)test.StandardDeviation)) ? 0 : 1;
                nullOrNanCount += double.IsNaN(test.TestTarget) ? 1 : 0;
                nullOrNanCount += double.IsNaN(test.Volume) ? 1 : 0;
            }
            // Only TestDataSets are scanned here; exhaust-fan sets, pressure targets and baseline
            // targets are not checked.
            if (test != null && test.TestDataSets != null)
            {
                foreach (var testSet in test.TestDataSets)
                {
                    nullOrNanCount += (testSet.AirChanges == null || !double.IsNaN((double)testSet.AirChanges))? 0:1;
                    nullOrNanCount += (testSet.AirChangesLowConf == null || !double.IsNaN((double)testSet.AirChangesLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirChangesUncert == null || !double.IsNaN((double)testSet.AirChangesUncert)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirChangesUpConf == null || !double.IsNaN((double)testSet.AirChangesUpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirFlow == null || !double.IsNaN((double)testSet.AirFlow)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirFlow2 == null || !double.IsNaN((double)testSet.AirFlow2)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirFlow2LowConf == null || !double.IsNaN((double)testSet.AirFlow2LowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirFlow2Uncert == null || !double.IsNaN((double)testSet.AirFlow2Uncert)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirFlow2UpConf == null || !double.IsNaN((double)testSet.AirFlow2UpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirFlowLowConf == null || !double.IsNaN((double)testSet.AirFlowLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirFlowUncert == null || !double.IsNaN((double)testSet.AirFlowUncert)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirFlowUpConf == null || !double.IsNaN((double)testSet.AirFlowUpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirPermeability == null || !double.IsNaN((double)testSet.AirPermeability)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirPermeabilityLowConf == null || !double.IsNaN((double)testSet.AirPermeabilityLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirPermeabilityUncert == null || !double.IsNaN((double)testSet.AirPermeabilityUncert)) ? 0 : 1;
                    nullOrNanCount += (testSet.AirPermeabilityUpConf == null || !double.IsNaN((double)testSet.AirPermeabilityUpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.Correlation == null || !double.IsNaN((double)testSet.Correlation)) ? 0 : 1;
                    nullOrNanCount += (testSet.EffectiveLeakageArea == null || !double.IsNaN((double)testSet.EffectiveLeakageArea)) ? 0 : 1;
                    nullOrNanCount += (testSet.EffectiveLeakageAreaLowConf == null || !double.IsNaN((double)testSet.EffectiveLeakageAreaLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.EffectiveLeakageAreaUncert == null || !double.IsNaN((double)testSet.EffectiveLeakageAreaUncert)) ? 0 : 1;
                    nullOrNanCount += (testSet.EffectiveLeakageAreaUpConf == null || !double.IsNaN((double)testSet.EffectiveLeakageAreaUpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.EquivalentLeakageArea == null || !double.IsNaN((double)testSet.EquivalentLeakageArea)) ? 0 : 1;
                    nullOrNanCount += (testSet.EquivalentLeakageAreaLowConf == null || !double.IsNaN((double)testSet.EquivalentLeakageAreaLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.EquivalentLeakageAreaUncert == null || !double.IsNaN((double)testSet.EquivalentLeakageAreaUncert)) ? 0 : 1;
                    nullOrNanCount += (testSet.EquivalentLeakageAreaUpConf == null || !double.IsNaN((double)testSet.EquivalentLeakageAreaUpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.FlowPerEnvelopeArea == null || !double.IsNaN((double)testSet.FlowPerEnvelopeArea)) ? 0 : 1;
                    nullOrNanCount += (testSet.FlowPerEnvelopeAreaLowConf == null || !double.IsNaN((double)testSet.FlowPerEnvelopeAreaLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.FlowPerEnvelopeAreaUncert == null || !double.IsNaN((double)testSet.FlowPerEnvelopeAreaUncert)) ? 0 : 1;
                    nullOrNanCount += (testSet.FlowPerEnvelopeAreaUpConf == null || !double.IsNaN((double)testSet.FlowPerEnvelopeAreaUpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.FlowPerFloorArea == null || !double.IsNaN((double)testSet.FlowPerFloorArea)) ? 0 : 1;
                    nullOrNanCount += (testSet.FlowPerFloorAreaLowConf == null || !double.IsNaN((double)testSet.FlowPerFloorAreaLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.FlowPerFloorAreaUncert == null || !double.IsNaN((double)testSet.FlowPerFloorAreaUncert)) ? 0 : 1;
                    nullOrNanCount += (testSet.FlowPerFloorAreaUpConf == null || !double.IsNaN((double)testSet.FlowPerFloorAreaUpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.InterceptCEnv == null || !double.IsNaN((double)testSet.InterceptCEnv)) ? 0 : 1;
                    nullOrNanCount += (testSet.InterceptCEnvLowConf == null || !double.IsNaN((double)testSet.InterceptCEnvLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.InterceptCEnvUpConf == null || !double.IsNaN((double)testSet.InterceptCEnvUpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.InterceptCL == null || !double.IsNaN((double)testSet.InterceptCL)) ? 0 : 1;
                    nullOrNanCount += (testSet.InterceptCLLowConf == null || !double.IsNaN((double)testSet.InterceptCLLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.InterceptCLUpConf == null || !double.IsNaN((double)testSet.InterceptCLUpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.NormalizedLeakageArea == null || !double.IsNaN((double)testSet.NormalizedLeakageArea)) ? 0 : 1;
                    nullOrNanCount += (testSet.Slope == null || !double.IsNaN((double)testSet.Slope)) ? 0 : 1;
                    nullOrNanCount += (testSet.SlopeLowConf == null || !double.IsNaN((double)testSet.SlopeLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.SlopeUpConf == null || !double.IsNaN((double)testSet.SlopeUpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.SpecificLeakageAreaEnvelope == null || !double.IsNaN((double)testSet.SpecificLeakageAreaEnvelope)) ? 0 : 1;
                    nullOrNanCount += (testSet.SpecificLeakageAreaEnvelopeLowConf == null || !double.IsNaN((double)testSet.SpecificLeakageAreaEnvelopeLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.SpecificLeakageAreaEnvelopeUncert == null || !double.IsNaN((double)testSet.SpecificLeakageAreaEnvelopeUncert)) ? 0 : 1;
                    nullOrNanCount += (testSet.SpecificLeakageAreaEnvelopeUpConf == null || !double.IsNaN((double)testSet.SpecificLeakageAreaEnvelopeUpConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.SpecificLeakageAreaFloor == null || !double.IsNaN((double)testSet.SpecificLeakageAreaFloor)) ? 0 : 1;
                    nullOrNanCount += (testSet.SpecificLeakageAreaFloorLowConf == null || !double.IsNaN((double)testSet.SpecificLeakageAreaFloorLowConf)) ? 0 : 1;
                    nullOrNanCount += (testSet.SpecificLeakageAreaFloorUncert == null || !double.IsNaN((double)testSet.SpecificLeakageAreaFloorUncert)) ? 0 : 1;
                    nullOrNanCount += (testSet.SpecificLeakageAreaFloorUpConf == null || !double.IsNaN((double)testSet.SpecificLeakageAreaFloorUpConf)) ? 0 : 1;
                }
            }
            return nullOrNanCount == 0;
        }

        /// <summary>
        /// Always resets, even for the template already active. It creates a new Test, clears the
        /// conditions flag and the image list, then re-checks readiness and sends the template
        /// message as SetAutoTestTemplate does. The user's pass/fail unit is not carried over.
        /// </summary>
        public static void CreateNewTest(RcloudTestTemplate template) {
            Instance.Test = new Test();
            Instance._conditionsSet = false;
            // CheckBeginInvokeOnUI runs the clear at once on the UI thread or queues it there,
            // since the observable collection is bound to views.
            DispatcherHelper.CheckBeginInvokeOnUI(() => { Instance.AutoTestImageFiles.Clear(); });
            Instance._template = template;
            CheckAutoTestReadyToRun();
            Messenger.Default.Send(new AutoTestTemplateChangedMessage(template));
        }

        internal static async Task ShowCancelAutoTestDialogAsync()
        {
            var result = await App.ShowMessageAsync(VMStrings.AreYouSureCancelTest, VMStrings.ConfirmTestCancel,
                new DialogService.DialogCommand(DialogStrings.Yes), new DialogService.DialogCommand(DialogStrings.No));
            // Only an explicit Yes cancels; No or a null dialog result leaves the test as it is.
            if (result != null && result == DialogStrings.Yes)
            {
                await CancelAutoTestAsync();
            }
        }

        /// <summary>
        /// Forfeits the current test cleaning up temporary test data.
        /// Be sure to set a pretty message if you intend to display it to the user.
        /// </summary>
        public static async Task CancelAutoTestAsync() 
        {
            //Reset the location auto test values....
            if (SimpleIoc.Default.ContainsCreated<TestLocationViewModel>())
            {
                // Each reset is guarded by ContainsCreated, so cancelling resets only view models
                // that already exist and never creates one just to reset it.
                App.Locator.TestLocation.Reset();
            }

            //Reset the autotest view model.
            if (SimpleIoc.Default.ContainsCreated<AutoTestViewModel>())
            {
                var autoTestVM = App.Locator.AutoTest;
                // The running test is stopped and awaited before Reset, so the view model is not
                // reset while its test is still running.
                await autoTestVM.StopTestAsync(false);
                autoTestVM.Reset();
            }

            //Reset the exhaust test view model.
            if (SimpleIoc.Default.ContainsCreated<ExhaustFanTestViewModel>())
            {
                var exhaustFanTestVM = App.Locator.ExhaustFanTest;
                await exhaustFanTestVM.StopTestAsync(false);
                exhaustFanTestVM.Reset();
            }

            if (SimpleIoc.Default.ContainsCreated<EquipmentSetupViewModel>())
            {
                App.Locator.EquipmentSetup.Reset();
            }

            if (SimpleIoc.Default.ContainsCreated<TestSetupViewModel>())
            {
                App.Locator.TestSetup.Reset();
            }

            if (SimpleIoc.Default.ContainsCreated<ComplianceChecklistViewModel>())
            {
                App.Locator.ComplianceChecklist.Reset();
            }            
            
            //Delete the application state file.
            await UserDataManager.DeleteAppStateAsync();
            // Releases the display lock on the active gauge, if there is one.
            if (GaugeConnectionManager.ActiveGauge != null)
            {
                GaugeConnectionManager.ActiveGauge.SetDisplayLock(false);
            }
            // Incoming app data is reset only when a test state was handed to the app.
            if (IncomingAppDataManager.IncomingTestState != null)
            {
                IncomingAppDataManager.Reset();
            }

            //Go back to the main menu.
            NavService.NavigateToMainPage();
        }

        /// <summary>
        /// Creates the path list on first use and adds a path only once, so a duplicate image is
        /// ignored. HasPictures is derived from the observable list's count.
        /// </summary>
        private static void AddImageToTest(ICrossFileInfo image) {
            if (Instance.Test.ImagePaths == null) {
                Instance.Test.ImagePaths = new List<string>();
            }
            if (!Instance.Test.ImagePaths.Contains(image.Path))
            {
                Instance.Test.ImagePaths.Add(image.Path);
                // The display list is updated on the UI thread, as in CreateNewTest.
                DispatcherHelper.CheckBeginInvokeOnUI(() => { Instance.AutoTestImageFiles.Add(image); });
            }
            Instance.Test.HasPictures = Instance.AutoTestImageFiles.Count > 0;
        }

        /// <summary>
        /// Paths are removed by Path but the display entry is matched by Name, so the first display
        /// entry sharing the image's name is the one removed.
        /// </summary>
        private static void RemoveImageFromTest(ICrossFileInfo image) {
            if (Instance.Test.ImagePaths != null)
            {
                Instance.Test.ImagePaths.Remove(image.Path);
            }
            var listimage = Instance.AutoTestImageFiles.FirstOrDefault(i => i.Name == image.Name);
            if (listimage != null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => { Instance.AutoTestImageFiles.Remove(listimage); });
            }
           Instance.Test.HasPictures = Instance.AutoTestImageFiles.Count > 0;
        }

        public static void AddAutoTestImageFile(ICrossFileInfo image)
        {
            // Null images are ignored, and so is any add once the display list already holds six
            // images.
            if (image == null || Instance.AutoTestImageFiles.Count >= 6) { return; }
            AddImageToTest(image);
            CheckAutoTestReadyToRun();
        }

        public static void RemoveAutoTestImageFile(ICrossFileInfo image)
        {
            // Null images are ignored; otherwise the image is removed and readiness re-checked.
            if (image == null) { return; }
            RemoveImageFromTest(image);
            CheckAutoTestReadyToRun();
        }
    }
}
