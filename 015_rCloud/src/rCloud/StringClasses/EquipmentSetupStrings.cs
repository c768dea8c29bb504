/*
 * Supplies the equipment-setup screens with display text: nearly every property passes a fixed key
 * to LocalizationManager.Translate. Because the properties are expression-bodied, that lookup runs
 * again on every read instead of being stored. Callers hold an instance and read properties by
 * name. Strings only for iOS, and strings that need a value inserted, sit in nested classes
 * reached through the IOS and OneParameter fields. Those two nested objects are created together
 * with the outer object and are the only state it keeps.
 */
using System;

using PrilaVel;

namespace rCloud.StringClasses
{
    public class EquipmentSetupStrings
    {
        /// <summary>
        /// Here and in most members below the key literal repeats the property name, but Translate
        /// only ever receives the literal, so renaming a property leaves its lookup unchanged.
        /// </summary>
        public string AddingRequiredDevice => LocalizationManager.Translate("AddingRequiredDevice");
        public string AlreadyConnected => LocalizationManager.Translate("AlreadyConnected");
        public string AreYouSure => LocalizationManager.Translate("AreYouSure");

        /// <summary>
        /// The AutoTestError group is keyed by the same text as each property name; a key is sent
        /// exactly as spelled, so editing the name and the literal separately changes which entry
        /// is fetched.
        /// </summary>
        public string AutoTestErrorDoorFanSerialMissing => LocalizationManager.Translate("AutoTestErrorDoorFanSerialMissing");
        public string AutoTestErrorGaugeSerialMissing => LocalizationManager.Translate("AutoTestErrorGaugeSerialMissing");
        public string AutoTestErrorTestLocationInfoInvalid => LocalizationManager.Translate("AutoTestErrorTestLocationInfoInvalid");
        public string AutoTestErrorTestLocationInfoMissing => LocalizationManager.Translate("AutoTestErrorTestLocationInfoMissing");
        public string AutoTestErrorConditionsMissing => LocalizationManager.Translate("AutoTestErrorConditionsMissing");
        public string AutoTestErrorSquareFootageMissing => LocalizationManager.Translate("AutoTestErrorSquareFootageMissing");
        public string AutoTestErrorVolumeMissing => LocalizationManager.Translate("AutoTestErrorVolumeMissing");
        public string AutoTestErrorGaugeNotConnected => LocalizationManager.Translate("AutoTestErrorGaugeNotConnected");
        /// <summary>
        /// The key string matches the property name character for character; keep the two in step
        /// when touching either.
        /// </summary>
        public string AutoTestErrorTemplageMissing => LocalizationManager.Translate("AutoTestErrorTemplageMissing");
        public string AutoTestErrorUnableToStartTest => LocalizationManager.Translate("AutoTestErrorUnableToStartTest");

        /// <summary>
        /// Read on every access, so a message built from several of these properties reflects
        /// whatever Translate returns at the time each one is read.
        /// </summary>
        public string CannotChangeDeviceTestInProgress => LocalizationManager.Translate("CannotChangeDeviceTestInProgress");
        public string ChangeFan => LocalizationManager.Translate("ChangeFan");
        public string ChangeRange => LocalizationManager.Translate("ChangeRange");
        public string ChangingDeviceWillInvalidateTest => LocalizationManager.Translate("ChangingDeviceWillInvalidateTest");
        public string CheckingNetwork => LocalizationManager.Translate("CheckingNetwork");
        public string Connect => LocalizationManager.Translate("Connect");
        public string ConnectAnyway => LocalizationManager.Translate("ConnectAnyway");
        public string Connected => LocalizationManager.Translate("Connected");
        public string ConnectedGauge => LocalizationManager.Translate("ConnectedGauge");
        public string ConnectedTestEquipment => LocalizationManager.Translate("ConnectedTestEquipment");
        public string ConnectingToGauge => LocalizationManager.Translate("ConnectingToGauge");
        public string ConnectToTestGaugeToEnableFanSelection => LocalizationManager.Translate("ConnectToTestGaugeToEnableFanSelection");
        public string ConnectToYourTestGauge => LocalizationManager.Translate("ConnectToYourTestGauge");

        public string Disconnect => LocalizationManager.Translate("Disconnect");
        public string DisconnectingGaugeWillCancelTest => LocalizationManager.Translate("DisconnectingGaugeWillCancelTest");
        public string DM32HotspotIpAddress => LocalizationManager.Translate("DM32HotspotIpAddress");
        public string DontConnect => LocalizationManager.Translate("DontConnect");

        public string EquipmentSetup => LocalizationManager.Translate("EquipmentSetup");

        public string FindGauge => LocalizationManager.Translate("FindGauge");
        public string FindingGauge => LocalizationManager.Translate("FindingGauge");
        public string ForDemoDebugOnly => LocalizationManager.Translate("ForDemoDebugOnly");
        public string FoundGauges => LocalizationManager.Translate("FoundGauges");

        public string GaugeConnected => LocalizationManager.Translate("GaugeConnected");
        public string GaugeDisconnected => LocalizationManager.Translate("GaugeDisconnected");
        public string GaugeFoundConnectFailed => LocalizationManager.Translate("GaugeFoundConnectFailed");
        public string GaugeReconnecting => LocalizationManager.Translate("GaugeReconnecting");

        public string ManageFans => LocalizationManager.Translate("ManageFans");
        public string MobileHotspotAddress => LocalizationManager.Translate("MobileHotspotAddress");
        public string MultipleGaugesFound => LocalizationManager.Translate("MultipleGaugesFound");
        public string MySavedFans => LocalizationManager.Translate("MySavedFans");

        public string Nevermind => LocalizationManager.Translate("Nevermind");
        public string NoFanSelected => LocalizationManager.Translate("NoFanSelected");
        public string NoGaugeConnected => LocalizationManager.Translate("NoGaugeConnected");
        public string NoInternet => LocalizationManager.Translate("NoInternet");
        public string None => LocalizationManager.Translate("None");
        public string NoSavedFansFoundTapManageFans => LocalizationManager.Translate("NoSavedFansFoundTapManageFans");
        public string NotConnected => LocalizationManager.Translate("NotConnected");
        /// <summary>
        /// The only member in this class that skips Translate: it returns the same fixed English
        /// sentence whatever language is active, and no resource key is needed for it.
        /// </summary>
        public string NotConnectedDM32X => "DM32X gauge services stopped. Tap button below to start.";
        public string NotConnectedSearchAgain => LocalizationManager.Translate("NotConnectedSearchAgain");

        public string Range => LocalizationManager.Translate("Range");
        public string Refresh => LocalizationManager.Translate("Refresh");

        public string SelectARange => LocalizationManager.Translate("SelectARange");
        public string SelectedFanInvalidForTest => LocalizationManager.Translate("SelectedFanInvalidForTest");
        public string SelectGaugeToConnect => LocalizationManager.Translate("SelectGaugeToConnect");
        public string SelectTestFan => LocalizationManager.Translate("SelectTestFan");
        public string SelectYourTestFan => LocalizationManager.Translate("SelectYourTestFan");
        public string SimulateAGauge => LocalizationManager.Translate("SimulateAGauge");
        public string SIMULATED => LocalizationManager.Translate("SIMULATED");
        public string StopGaugeSimulation => LocalizationManager.Translate("StopGaugeSimulation");
        public string StartGaugeSimulation => LocalizationManager.Translate("StartGaugeSimulation");
        public string StartTest => LocalizationManager.Translate("StartTest");

        public string TapOkToClearDataChangeConfiguration => LocalizationManager.Translate("TapOkToClearDataChangeConfiguration");
        public string TapOkToClearDataChangeDevice => LocalizationManager.Translate("TapOkToClearDataChangeDevice");
        public string Test => LocalizationManager.Translate("Test");
        public string TestFan => LocalizationManager.Translate("TestFan");
        public string TestGauge => LocalizationManager.Translate("TestGauge");
        public string TestInProgress => LocalizationManager.Translate("TestInProgress");
        public string TestNotes => LocalizationManager.Translate("TestNotes");
        public string TestWasStartedWithDiferentGauge => LocalizationManager.Translate("TestWasStartedWithDiferentGauge");
        public string ThisTestRequiresSameConfiguration => LocalizationManager.Translate("ThisTestRequiresSameConfiguration");

        public string UnableToFindGaugeOpenSettingsTryAgain => LocalizationManager.Translate("UnableToFindGaugeOpenSettingsTryAgain");
        public string UsingNetwork => LocalizationManager.Translate("UsingNetwork");

        public string ValidUntil => LocalizationManager.Translate("ValidUntil");

        public string YouMustConnectGauge => LocalizationManager.Translate("YouMustConnectGauge");
        public string YouMustSelectFan => LocalizationManager.Translate("YouMustSelectFan");

        // iOS UI TEXT
        public readonly IOSUIStrings IOS = new IOSUIStrings();
        /// <summary>
        /// Reached through the readonly IOS field, so each outer instance keeps the same nested
        /// object for its whole lifetime.
        /// </summary>
        public class IOSUIStrings
        {
            public string ConnectToAGauge => LocalizationManager.Translate("ConnectToAGauge");
            public string DisconnectedFromGauge => LocalizationManager.Translate("DisconnectedFromGauge");
            public string GaugeDiscovery => LocalizationManager.Translate("GaugeDiscovery");
            public string NoGaugesFound => LocalizationManager.Translate("NoGaugesFound");
            /// <summary>
            /// Property and key differ: NoFansFound reads the "NoSavedFansFound" entry, so
            /// searching the resources by the property name will not find it.
            /// </summary>
            public string NoFansFound => LocalizationManager.Translate("NoSavedFansFound");
            /// <summary>
            /// Reads the "ValidationErrorTitle" entry, not one named after the property.
            /// </summary>
            public string ValidationError => LocalizationManager.Translate("ValidationErrorTitle");
        }

        // One parameter strings
        public OneParamStrings OneParameter = new OneParamStrings();
        /// <summary>
        /// Inherits TranslateHelper for its TranslateOneParamString method; members here are
        /// methods rather than properties because the caller must supply the value that goes into
        /// the text.
        /// </summary>
        public class OneParamStrings : TranslateHelper
        {
            /// <summary>
            /// Passes the key "NoGaugesFoundOnNetwork" and the caller's network name to the
            /// inherited helper; the trailing X in the method name is not part of the key.
            /// </summary>
            public string NoGaugesFoundOnNetworkX(string networkName) => TranslateOneParamString("NoGaugesFoundOnNetwork", networkName);
        }
    }
}
