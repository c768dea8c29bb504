/*
 * Supplies the fixed texts shown during automated tests, each as a static read-only property that
 * calls LocalizationManager.Translate on every read. Nothing is cached, so the text reflects the
 * language in effect at the moment of access. A value kept in a variable stays in the language it
 * was read in. All but three properties pass their own name as the key. The static fields at the
 * end each hold one shared instance of a parameterized-string class, through which messages with
 * inserted values are built.
 */
using PrilaVel;

namespace AutoTestManagement.Common
{
    public class TestBaseStrings
    {
        /// <summary>
        /// The key is a string literal, so renaming a property leaves its lookup unchanged, and
        /// changing a key means editing only the literal.
        /// </summary>
        public static string Abort { get => LocalizationManager.Translate("Abort"); }

        public static string AutoTestComplete { get => LocalizationManager.Translate("AutoTestComplete"); }

        public static string AutoZeroingGauge { get => LocalizationManager.Translate("AutoZeroingGauge"); }

        public static string AverageBaselineAbsoluteValueLimitExceeded { get => LocalizationManager.Translate("AverageBaselineAbsoluteValueLimitExceeded"); }

        public static string BadReadingReceived { get => LocalizationManager.Translate("BadReadingReceived"); }

        public static string BaselinePressureDoesntMeetRequirements { get => LocalizationManager.Translate("BaselinePressureDoesntMeetRequirements"); }

        public static string BaselinePressureMeetsReducedRequirements { get => LocalizationManager.Translate("BaselinePressureMeetsReducedRequirements"); }

        public static string BaselinePressureTestWarning { get => LocalizationManager.Translate("BaselinePressureTestWarning"); }
        /// <summary>
        /// Only one Line2 key exists for the baseline start warning.
        /// PreTestBaselineStartWarningLine1 and PostTestBaselineStartWarningLine1 have no separate
        /// Line2 property here.
        /// </summary>
        public static string BaselineStartWarningLine2 { get => LocalizationManager.Translate("BaselineStartWarningLine2"); }

        public static string Cancel { get => LocalizationManager.Translate("Cancel"); }
        public static string ChangeDirection { get => LocalizationManager.Translate("ChangeDirection"); }

        public static string CheckEquipment { get => LocalizationManager.Translate("CheckEquipment"); }
        public static string CaptureCompletedSuccessfully { get => LocalizationManager.Translate("CaptureCompletedSuccessfully"); }

        public static string CheckEquipmentSetupBeforeTesting { get => LocalizationManager.Translate("CheckEquipmentSetupBeforeTesting"); }
        public static string Continue { get => LocalizationManager.Translate("Continue"); }


        public static string Depressurize { get => LocalizationManager.Translate("Depressurize"); }
        public static string DepressurizeTestSet { get => LocalizationManager.Translate("DepressurizeTestSet"); }
        public static string DM32ConnectionError { get => LocalizationManager.Translate("DM32ConnectionError"); }

        public static string FlowTooLow { get => LocalizationManager.Translate("FlowTooLow"); }
        /// <summary>
        /// The low-flow warning is split by line: one Line1, a Line2 in MP and SP forms, and a
        /// Line3 only for SP. Putting the lines together is left to the caller.
        /// </summary>
        public static string FlowPressureLowWarningLine1 { get => LocalizationManager.Translate("FlowPressureLowWarningLine1"); }
        public static string FlowPressureLowWarningMPLine2 { get => LocalizationManager.Translate("FlowPressureLowWarningMPLine2"); }
        public static string FlowPressureLowWarningSPLine2 { get => LocalizationManager.Translate("FlowPressureLowWarningSPLine2"); }
        public static string FlowPressureLowWarningSPLine3 { get => LocalizationManager.Translate("FlowPressureLowWarningSPLine3"); }

        public static string InitializingGauge { get => LocalizationManager.Translate("InitializingGauge"); }
        /// <summary>
        /// The key here, AccuracyLevelInvalid, differs from the property name. ReducedAccuracy and
        /// StandardAccuracy below likewise read AccuracyLevelReduced and AccuracyLevelStandard.
        /// </summary>
        public static string Invalid { get => LocalizationManager.Translate("AccuracyLevelInvalid"); }

        public static string LostConnectionStoppingCapture { get => LocalizationManager.Translate("LostConnectionStoppingCapture"); }
        public static string LostConnectionToDM32ReconnectResume { get => LocalizationManager.Translate("LostConnectionToDM32ReconnectResume"); }

        public static string MaxPressureBelowMinimum { get => LocalizationManager.Translate("MaxPressureBelowMinimum"); }

        /// <summary>
        /// Paired words such as Pause and Pausing, or Resume and Resuming, are separate lookups;
        /// nothing here derives one from the other.
        /// </summary>
        public static string Pause { get => LocalizationManager.Translate("Pause"); }
        public static string Pausing { get => LocalizationManager.Translate("Pausing"); }
        public static string PostTestBaseline { get => LocalizationManager.Translate("PostTestBaseline"); }
        public static string PostTestBaselineComplete { get => LocalizationManager.Translate("PostTestBaselineComplete"); }
        public static string PostTestBaselineStartWarningLine1 { get => LocalizationManager.Translate("PostTestBaselineStartWarningLine1"); }

        public static string PressureOutOfRangeStoppingCapture { get => LocalizationManager.Translate("PressureOutOfRangeStoppingCapture"); }
        public static string PressureTargetUnreachable { get => LocalizationManager.Translate("PressureTargetUnreachable"); }

        public static string Pressurize { get => LocalizationManager.Translate("Pressurize"); }
        public static string PressurizeTestSet { get => LocalizationManager.Translate("PressurizeTestSet"); }

        public static string PreTestBaseline { get => LocalizationManager.Translate("PreTestBaseline"); }
        public static string PreTestBaselineComplete { get => LocalizationManager.Translate("PreTestBaselineComplete"); }
        public static string PreTestBaselineStartWarningLine1 { get => LocalizationManager.Translate("PreTestBaselineStartWarningLine1"); }

        public static string ReadyToCaptureReadings { get => LocalizationManager.Translate("ReadyToCaptureReadings"); }
        public static string ReducedAccuracy { get => LocalizationManager.Translate("AccuracyLevelReduced"); }

        public static string Resume { get => LocalizationManager.Translate("Resume"); }
        public static string Resuming { get => LocalizationManager.Translate("Resuming"); }
        public static string Retry { get => LocalizationManager.Translate("Retry"); }

        public static string SIMULATED { get => LocalizationManager.Translate("SIMULATED"); }

        public static string StablePressureCouldNotBeReached { get => LocalizationManager.Translate("StablePressureCouldNotBeReached"); }
        public static string StandardAccuracy { get => LocalizationManager.Translate("AccuracyLevelStandard"); }
        public static string Start { get => LocalizationManager.Translate("Start"); }

        public static string TestFailed { get => LocalizationManager.Translate("TestFailed"); }
        public static string TapStartBeginInducedPresure { get => LocalizationManager.Translate("TapStartBeginInducedPresure"); }
        /// <summary>
        /// These are four numbered scenario texts. This class returns each one by key and leaves
        /// the choice among them to the caller.
        /// </summary>
        public static string TestDirectionScenario1 { get => LocalizationManager.Translate("TestDirectionScenario1"); }
        public static string TestDirectionScenario2 { get => LocalizationManager.Translate("TestDirectionScenario2"); }
        public static string TestDirectionScenario3 { get => LocalizationManager.Translate("TestDirectionScenario3"); }
        public static string TestDirectionScenario4 { get => LocalizationManager.Translate("TestDirectionScenario4"); }
        public static string TestPausedTapResume { get => LocalizationManager.Translate("TestPausedTapResume"); }

        public static string TimedOut { get => LocalizationManager.Translate("TimedOut"); }
        /// <summary>
        /// The larger-range and smaller-range tips are separate keys; the caller decides which one
        /// applies.
        /// </summary>
        public static string TipTryLargerRange { get => LocalizationManager.Translate("TipTryLargerRange"); }
        public static string TipTrySmallerRange { get => LocalizationManager.Translate("TipTrySmallerRange"); }
        public static string UncoverFanTapStartToBegin { get => LocalizationManager.Translate("UncoverFanTapStartToBegin"); }
        public static string Wait { get => LocalizationManager.Translate("Wait"); }
        public static string WaitingForPressureToStabilize { get => LocalizationManager.Translate("WaitingForPressureToStabilize"); }
        /// <summary>
        /// Each of these is created once during static initialization and is used as
        /// TestBaseStrings.OneParameter.MethodName(...). The classes carry no fields, so one
        /// instance serves every caller.
        /// </summary>
        internal static OneParamStrings OneParameter = new OneParamStrings();

        internal static TwoParamStrings TwoParameter = new TwoParamStrings();

        internal static ThreeParamStrings ThreeParameter = new ThreeParamStrings();

        internal static FourParamStrings FourParameter = new FourParamStrings();

        /// <summary>
        /// FiveParameter supplies the baseline summary, the only message in these classes built
        /// from five values.
        /// </summary>
        internal static FiveParamStrings FiveParameter = new FiveParamStrings();
    }
}
