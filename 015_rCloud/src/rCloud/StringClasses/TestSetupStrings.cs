/*
 * Maps test-setup choices such as test type, flow direction, fan and gauge location, and building
 * type to localized text. Each property calls LocalizationManager.Translate, using its own name as
 * the key, every time it is read.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    /// <summary>
    /// Holds no fields, so any instance behaves the same as another and one can be shared freely.
    /// </summary>
    public class TestSetupStrings
    {
        public string BackDoor =>
            LocalizationManager.Translate("BackDoor");
        public string BlowerDoor =>
            LocalizationManager.Translate("BlowerDoor");
        public string Depressurize =>
            LocalizationManager.Translate("Depressurize");
        public string DuctTest =>
            LocalizationManager.Translate("DuctTest");
        public string ExhaustFan =>
            LocalizationManager.Translate("ExhaustFan");
        public string FlowDirection =>
            LocalizationManager.Translate("FlowDirection");
        public string FrontDoor =>
            LocalizationManager.Translate("FrontDoor");
        public string GarageDoor =>
            LocalizationManager.Translate("GarageDoor");
        public string GaugeLocation =>
            LocalizationManager.Translate("GaugeLocation");
		public string NumberOfStories =>
			LocalizationManager.Translate("NumberOfStories");
		public string Other =>
            LocalizationManager.Translate("Other");
        public string Pressurize =>
            LocalizationManager.Translate("Pressurize");
        public string SelectTypeOfTest =>
            LocalizationManager.Translate("SelectTypeOfTest");
        public string SingleFamily =>
            LocalizationManager.Translate("SingleFamily");
        /// <summary>
        /// Shares its key with TestLocationStrings.TestFanLocation, so one resource entry supplies
        /// both.
        /// </summary>
        public string TestFanLocation =>
            LocalizationManager.Translate("TestFanLocation");
        public string Unspecified =>
            LocalizationManager.Translate("Unspecified");
        public string Window =>
            LocalizationManager.Translate("Window");
        public string YouMustSelectFanLocation =>
            LocalizationManager.Translate("YouMustSelectFanLocation");
	}
}
