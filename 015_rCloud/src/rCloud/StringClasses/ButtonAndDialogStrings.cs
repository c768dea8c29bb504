/*
 * Gathers the translated captions for common buttons and dialogs as read-only properties. Nothing
 * is cached: every read calls LocalizationManager.Translate with a key that matches the property's
 * name, so a caller gets whatever that lookup returns at that moment. Each key is a string
 * literal, so renaming a property does not change the key it reads.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    /// <summary>
    /// Holds no state of its own, so any number of instances return the same text for the same key.
    /// </summary>
    public class ButtonAndDialogStrings
    {
        public string Add { get { return LocalizationManager.Translate("Add"); } }
        public string Apply { get { return LocalizationManager.Translate("Apply"); } }
        public string Back { get { return LocalizationManager.Translate("Back"); } }
        public string Cancel { get { return LocalizationManager.Translate("Cancel"); } }
        public string Clear { get { return LocalizationManager.Translate("Clear"); } }
        public string Close { get { return LocalizationManager.Translate("Close"); } }
        public string Copy { get { return LocalizationManager.Translate("Copy"); } }
        public string Delete { get { return LocalizationManager.Translate("Delete"); } }
        public string Discard { get { return LocalizationManager.Translate("Discard"); } }
        /// <summary>
        /// DiscardChangesQ and Discard are separate keys, each looked up on its own.
        /// </summary>
        public string DiscardChangesQ { get { return LocalizationManager.Translate("DiscardChangesQ"); } }
        public string Done { get { return LocalizationManager.Translate("Done"); } }
        public string Edit { get { return LocalizationManager.Translate("Edit"); } }
        public string Error { get { return LocalizationManager.Translate("Error"); } }
        public string Next { get { return LocalizationManager.Translate("Next"); } }
        public string No { get { return LocalizationManager.Translate("No"); } }
        public string NotFound { get { return LocalizationManager.Translate("NotFound"); } }
        public string OK { get { return LocalizationManager.Translate("OK"); } }
        public string Refresh { get { return LocalizationManager.Translate("Refresh"); } }
        public string Remove { get { return LocalizationManager.Translate("Remove"); } }
        public string Retry { get { return LocalizationManager.Translate("Retry"); } }
        public string Save { get { return LocalizationManager.Translate("Save"); } }
        /// <summary>
        /// Saving and Save read different keys and are translated independently.
        /// </summary>
        public string Saving { get { return LocalizationManager.Translate("Saving"); } }
        public string Success { get { return LocalizationManager.Translate("Success"); } }
        public string UnsavedChangesDialogTitle { get { return LocalizationManager.Translate("UnsavedChangesDialogTitle"); } }
        public string Update { get { return LocalizationManager.Translate("Update"); } }
        public string UpdatesFound { get { return LocalizationManager.Translate("UpdatesFound"); } }
        public string Warning { get { return LocalizationManager.Translate("Warning"); } }
        /// <summary>
        /// Yes and No read the same keys as the matching ConverterStrings properties.
        /// </summary>
        public string Yes { get { return LocalizationManager.Translate("Yes"); } }
    }
}
