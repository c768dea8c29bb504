/*
 * Links culture changes in the localization library to app state and spreads a chosen language to
 * the current view and to every view model already created. The library's CultureChanged event
 * feeds the number conversion provider and the two culture properties. ApplyTranslation sets a
 * culture from a code, refreshes the view, then reloads the strings of the created view models.
 */
using System.Globalization;
using CommonCalcApp;
using AutoTestManagement;
using rCloudMobile.Droid;
using PrilaVel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System.Linq;

namespace rCloud.DataManagement
{
    public static class TranslationManager
    {
        public const string CLASSNAME = "TranslationManager";

        /// <summary>
        /// Set together with CurrentCulture on every culture change, so it holds the latest
        /// culture, not only the first one.
        /// </summary>
        public static CultureInfo DeviceDefaultCulture { get; private set; }

        // The current culture is used to give the appropriate language to mobile textfields and POST requests
        public static CultureInfo CurrentCulture { get; private set; }

#region Everything Localization Related
        /// <summary>
        /// Called once at app start: follows every later culture change, then sets up the
        /// localization library, whose default culture reaches the handler at once.
        /// </summary>
        public static void InitializeLocalizationLibrary()
        {
            // Removing before adding keeps a single subscription if this is called more than once.
            LocalizationManager.CultureChanged -= AppLevelUpdatesWhenCultureChanged;
            LocalizationManager.CultureChanged += AppLevelUpdatesWhenCultureChanged;
            LocalizationManager.InitializeLocalizationProvider();
        }

        public static void AppLevelUpdatesWhenCultureChanged(object sender, System.EventArgs e)
        {
            App.LogDebugMessage($"{CLASSNAME}.AppLevelUpdatesWhenCultureChanged - Starting");
            // Conversion uses the library's number provider for the new culture from here on.
            Conversion.CurrentNumberConversionProvider = LocalizationManager.CurrentNumberConversionProvider;
            CurrentCulture = LocalizationManager.CurrentCulture;
            DeviceDefaultCulture = LocalizationManager.CurrentCulture;
            App.LogDebugMessage($"{CLASSNAME}.AppLevelUpdatesWhenCultureChanged - Finished");
        }


        // Helper method that calls relevant methods for all view models whenever culture is changed
        public static void ApplyTranslation(string countryCode)
        {
            App.LogDebugMessage($"{CLASSNAME}.ApplyTranslation(countryCode:{countryCode})");
            LocalizationManager.SetCultureBasedOnStringName(countryCode);

            App.UpdateCurrentView();
            ReloadViewModelStrings();
            App.LogDebugMessage($"{CLASSNAME}.ApplyTranslation - Finished");
        }

        // Used after setting a new culture to update all view models currently created
        private static void ReloadViewModelStrings()
        {
            App.LogDebugMessage($"{CLASSNAME}.ReloadViewModelStrings - Starting");
            // Each ContainsCreated check limits the refresh to view models already built, so this
            // never touches a view model that has not been created.
            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.EquipmentSetupViewModel>())
            {
                App.Locator.EquipmentSetup.UpdateNetworkStatusText();
            }
            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.MainViewModel>())
            {
                App.Locator.Main.GetNetworkName();
            }
            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.SettingsViewModel>())
            {
                App.Locator.Settings.ReloadStringProperties();
            }

            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.TestCategoryViewModel>())
            {
                App.Locator.TestCategoryVM.ReloadStringProperties();
            }

            // Templates are rebuilt before the test setup refresh, so the template looked up by
            // the auto test's template id comes from the newly built list.
            App.TemplateData.InitializeTemplates();

            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.TestSetupViewModel>())
            {
                var currentTemplate = App.TemplateData.PresetTemplates.AllTemplates.FirstOrDefault(t => t.ID == App.Locator.AutoTest.AutoTestTemplateId);
                if(currentTemplate != null)
                {
                    App.Locator.TestSetup.ReloadTemplateProperties(currentTemplate);
                }
                App.Locator.TestSetup.ReloadStringProperties();
            }
            
            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.TestLocationViewModel>())
            {
                App.Locator.TestLocation.ReloadStringProperties();
            }
            App.LogDebugMessage($"{CLASSNAME}.ReloadViewModelStrings - Finished");
        }

        /// <summary>
        /// Returns the input unchanged when no culture is set or the input is null or whitespace;
        /// otherwise applies the current culture's rules, so "hello world" becomes "Hello World".
        /// </summary>
        public static string ToTitleCase(string titleCaseMe) {
            string retVal = titleCaseMe;
            if ((CurrentCulture != null) && (CurrentCulture.TextInfo != null) && (!string.IsNullOrWhiteSpace(titleCaseMe)))
            {
                retVal = CurrentCulture.TextInfo.ToTitleCase(titleCaseMe);
            }
            return retVal;
        }
#endregion
    }
}
