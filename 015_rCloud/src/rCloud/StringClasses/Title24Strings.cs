/*
 * Collects localized Title 24 labels, input-validation messages and smoke-test compliance text.
 * Plain labels are looked up by key through LocalizationManager on every read. The one message
 * that embeds values goes through TwoParamStrings, and IOSUIStrings groups a few short labels
 * under the IOS property. Both nested objects are created once per Title24Strings instance and
 * returned through read-only properties.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    /// <summary>
    /// Holds no translated text itself; every value comes back from LocalizationManager at the time
    /// of the read.
    /// </summary>
    public class Title24Strings
    {
        /// <summary>
        /// Returns a field that is declared further down. Field initializers run at construction,
        /// so this declaration order never leaves the property null.
        /// </summary>
        public Title24Strings.IOSUIStrings IOS { get { return _ios; } }
        /// <summary>
        /// Returns the same instance on every read, shared by all callers of this Title24Strings
        /// object.
        /// </summary>
        public Title24Strings.TwoParamStrings TwoParameter { get { return _twoParameter; } }
        public string AhuFlowDeteminationMethod { get { return LocalizationManager.Translate("AhuFlowDeteminationMethod"); } }
        public string Alteration { get { return LocalizationManager.Translate("Alteration"); } }
        public string AlterationUsingSmokeTest { get { return LocalizationManager.Translate("AlterationUsingSmokeTest"); } }
        public string BuildingType { get { return LocalizationManager.Translate("BuildingType"); } }
        public string CFM50CFMAt50Pa { get { return LocalizationManager.Translate("CFM50CFMAt50Pa"); } }
        public string CodeStandard { get { return LocalizationManager.Translate("CodeStandard"); } }
        public string CompletelyNewSystem { get { return LocalizationManager.Translate("CompletelyNewSystem"); } }
        /// <summary>
        /// The Invalid keys here, for condenser capacity, duct leakage factor and heating capacity,
        /// are fixed texts; none of them takes the entered value.
        /// </summary>
        public string CondenserCapacityInvalid { get { return LocalizationManager.Translate("CondenserCapacityInvalid"); } }
        public string CondenserCapacityTon { get { return LocalizationManager.Translate("CondenserCapacityTon"); } }
        public string ConditionedFloorAreaSqFt { get { return LocalizationManager.Translate("ConditionedFloorAreaSqFt"); } }
        public string CoolingSystemMethod { get { return LocalizationManager.Translate("CoolingSystemMethod"); } }
        public string DefaultAirflowMethod { get { return LocalizationManager.Translate("DefaultAirflowMethod"); } }
        public string DuctLeakageFactorInvalid { get { return LocalizationManager.Translate("DuctLeakageFactorInvalid"); } }
        public string DuctLeakageTestConditions { get { return LocalizationManager.Translate("DuctLeakageTestConditions"); } }
        public string DuctLeakageTestMethod { get { return LocalizationManager.Translate("DuctLeakageTestMethod"); } }
        public string DuctSystemComplianceCategory { get { return LocalizationManager.Translate("DuctSystemComplianceCategory"); } }
        public string EnterBuildingLeakageTargetRequired { get { return LocalizationManager.Translate("EnterBuildingLeakageTargetRequired"); } }
        public string HeatingCapacityInvalid { get { return LocalizationManager.Translate("HeatingCapacityInvalid"); } }
        public string HeatingCapacityKbtuH { get { return LocalizationManager.Translate("HeatingCapacityKbtuH"); } }
        public string HeatingSystemMethod { get { return LocalizationManager.Translate("HeatingSystemMethod"); } }
        public string LeakageFactor { get { return LocalizationManager.Translate("LeakageFactor"); } }
        public string LeakageToOutside { get { return LocalizationManager.Translate("LeakageToOutside"); } }
        public string MeasuredAhuFlowCFM { get { return LocalizationManager.Translate("MeasuredAhuFlowCFM"); } }
        public string MeasuredAirflowMethod { get { return LocalizationManager.Translate("MeasuredAirflowMethod"); } }
        public string Replacement { get { return LocalizationManager.Translate("Replacement"); } }
        public string ReplacementUsingSmokeTest { get { return LocalizationManager.Translate("ReplacementUsingSmokeTest"); } }
        public string SmokeMachineComplianceRequirement { get { return LocalizationManager.Translate("SmokeMachineComplianceRequirement"); } }
        public string SmokeMachineUsedExplanation { get { return LocalizationManager.Translate("SmokeMachineUsedExplanation"); } }
        public string SmokeMachineUsedQuestion { get { return LocalizationManager.Translate("SmokeMachineUsedQuestion"); } }
        public string SystemCompliesWithAllowableRate { get { return LocalizationManager.Translate("SystemCompliesWithAllowableRate"); } }
        public string SystemPassesUsingSmokeTest { get { return LocalizationManager.Translate("SystemPassesUsingSmokeTest"); } }
        public string TargetAllowedDuctLeakRateCFM { get { return LocalizationManager.Translate("TargetAllowedDuctLeakRateCFM"); } }
        public string TestFinal { get { return LocalizationManager.Translate("TestFinal"); } }
        /// <summary>
        /// Parallels AttmaStrings.TestMissingATTMAData, but each class reads its own key.
        /// </summary>
        public string TestMissingTitle24Data { get { return LocalizationManager.Translate("TestMissingTitle24Data"); } }
        public string TestRoughInAHU { get { return LocalizationManager.Translate("TestRoughInAHU"); } }
        public string TestRoughInNoAHU { get { return LocalizationManager.Translate("TestRoughInNoAHU"); } }
        /// <summary>
        /// TotalLeakage and LeakageToOutside are separate keys, looked up independently.
        /// </summary>
        public string TotalLeakage { get { return LocalizationManager.Translate("TotalLeakage"); } }

        /// <summary>
        /// Created with the object and never replaced, because the field is readonly, so the IOS
        /// getter always hands back this instance.
        /// </summary>
        private readonly Title24Strings.IOSUIStrings _ios = new IOSUIStrings();
        private readonly Title24Strings.TwoParamStrings _twoParameter = new TwoParamStrings();

        /// <summary>
        /// Inherits TranslateHelper to get TranslateTwoParamString; IOSUIStrings below has no base
        /// type because it holds only fixed labels.
        /// </summary>
        public class TwoParamStrings : TranslateHelper
        {
            /// <summary>
            /// Both arguments are strings supplied by the caller. They are passed to
            /// TranslateTwoParamString under the key DuctLeakageAllowedInvalid, method first and
            /// missing requirement second.
            /// </summary>
            public string DuctLeakageAllowedInvalid(string selectedAirflowMethod, string missingRequirement) { return TranslateTwoParamString("DuctLeakageAllowedInvalid", selectedAirflowMethod, missingRequirement); }
        }

        /// <summary>
        /// Its keys Airflow, FloorArea and HeatingCapacity are separate from similar outer keys
        /// such as HeatingCapacityKbtuH and ConditionedFloorAreaSqFt, so the two sets are looked up
        /// independently.
        /// </summary>
        public class IOSUIStrings
        {
            public string Airflow { get { return LocalizationManager.Translate("Airflow"); } }
            public string FloorArea { get { return LocalizationManager.Translate("FloorArea"); } }
            public string HeatingCapacity { get { return LocalizationManager.Translate("HeatingCapacity"); } }
        }
    }
}
