/*
 * Sets up the app's dependency container once, in the static constructor, and then hands out view
 * models through instance properties. The static constructor installs a service locator over the
 * default SimpleIoc container and builds one shared service client, whose expired-authentication
 * callback goes to MainViewModel. It then initialises Azure Mobile Services and SQLite, and
 * registers the client, a location service built on that client, and the view model types. Most
 * getters resolve through the common ServiceLocator and turn any failure into a logged null;
 * About, TestSetup and ComplianceChecklist let exceptions through. Two static helpers use
 * reflection to copy property values from a saved object onto a view model, skipping properties
 * marked JsonIgnore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using rCloudMobile.Droid;

namespace rCloud.ViewModel;

public class ViewModelLocator
{
    /// <summary>
    /// Prefix for the debug messages that the getters write when a view model cannot be resolved.
    /// </summary>
    private const string CLASSNAME = "ViewModelLocator";

    /// <summary>
    /// Navigation page keys. Each constant's value is identical to its own name, so the constant
    /// and the plain string literal are interchangeable.
    /// </summary>
    public static class PageKeys
    {

        public const string About = "About";
        public const string AllTests = "AllTests";
        public const string AutoTestNewLocation = "AutoTestNewLocation";
        public const string AutoTestLocationNewConstruction = "AutoTestLocationNewConstruction";
        public const string AutoTestLocationPreload = "AutoTestLocationPreload";
        public const string AutoTestPhotos = "AutoTestPhotos";
        public const string AutoTestResults = "AutoTestResults";
        public const string ComplianceChecklist = "ComplianceChecklist";
        public const string AutoTestEquipmentSetup = "AutoTestEquipmentSetup";
        public const string FanTestView = "FanTestView";
        public const string Login = "Login";
        public const string MapView = "MapView";
        public const string MultiPointAutoTest = "MultiPointAutoTest";
        public const string NewTestTemplateEnclosures = "NewTestTemplateEnclosures";
        public const string NewTestTemplateStandards = "NewTestTemplateStandards";
        public const string NewTestTemplatePoints = "NewTestTemplatePoints";
        public const string NewTestTemplateParameters = "NewTestTemplateParameters";
        public const string OfflineTestsBrowse = "OfflineTestsBrowse";
        public const string OfflineTestsUpload = "OfflineTestsUpload";
        public const string RepeatedSinglePointAutoTest = "RepeatedSinglePointAutoTest";
        public const string SinglePointAutoTest = "SinglePointAutoTest";
        public const string SplashPage = "SplashPage";
        public const string TestLocationBrowseView = "TestLocationBrowseView";
        public const string UserProfile = "UserProfile";
        public const string WebView = "WebView";
        public const string Main = "Main";
        public const string GaugeSetup = "GaugeSetup";
        public const string ToDoTests = "ToDoTests";
        public const string Settings = "Settings";
        public const string EditFlowEP = "EditFlowEP";
        public const string NewTestTemplateVariants = "NewTestTemplateVariants";
        public const string ExhaustFanTest = "ExhaustFanTest";
    }

    /// <summary>
    /// The runtime runs this once, before the first instance is created or any static member is
    /// used, so every registration is in place before any getter below runs. An exception thrown
    /// here leaves the whole type unusable, because later accesses raise
    /// TypeInitializationException.
    /// </summary>
    static ViewModelLocator()
    {
        // Every getter resolves through CommonServiceLocator.ServiceLocator.Current, so the
        // provider must be set before any of them runs. The lambda hands back the same locator
        // object on every call.
        var locator = new rCloud.Common.SimpleIocServiceLocator(GalaSoft.MvvmLight.Ioc.SimpleIoc.Default);
        CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => locator);

        // Callback passed into the service client. It awaits the static
        // MainViewModel.AuthenticationExpired and returns the user that call yields.
        Func<Task<rCloudServiceClient.DataModel.rCloudServiceUser>> logOutAction = async delegate ()
        {
            return await MainViewModel.AuthenticationExpired();
        };

        // Only one client is created here. The registrations below capture it, so every consumer
        // of the client interface shares this object and its settings.
        var serviceClient = new rCloudServiceClient.rCloudMobileServiceClientBase(
            logOutAction,
            App.RetroString,
            null, 
            null, 
            App.Logger);

        // Initialises the Azure Mobile Services platform and the bundled SQLite provider before
        // the client's local store path is set.
        Microsoft.WindowsAzure.MobileServices.CurrentPlatform.Init();
        SQLitePCL.Batteries.Init();
        var localStorageFolderPath = rCloud.Common.FileHelpers.LocalStorageFolderPath;

        // The local database file, defaultstore.db, lives in the app's local storage folder.
        serviceClient.StorePath = System.IO.Path.Combine(localStorageFolderPath, "defaultstore.db");
        serviceClient.DeviceOSVersion = rCloud.Common.DeviceInformation.ModelAndOSVersion;

        // The factory returns the captured client rather than constructing a new one, so each
        // resolve yields the same instance configured above.
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<rCloudServiceClient.IRcloudMobileServiceClient>(() => serviceClient);
        // The geocoding and weather service is built around the same shared client, cast to its
        // interface.
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<PeldaRel.ISelsatoGeoCodingAndWeatherService>(() => new PeldaRel.LocationServiceBase((rCloudServiceClient.IRcloudMobileServiceClient)serviceClient));

        // A design navigation service is registered only in design mode, and only if no navigation
        // service is registered yet. Outside design mode this constructor registers no navigation
        // service.
        if (GalaSoft.MvvmLight.ViewModelBase.IsInDesignModeStatic)
        {
            if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<rCloud.Services.IRcloudNavigationService>())
            {
                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<rCloud.Services.IRcloudNavigationService, rCloud.Design.DesignNavigationService>();
            }
        }

        // Types are only registered here, not created. SimpleIoc builds each one on first resolve
        // and then returns that same cached instance for every unkeyed request.
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<MainViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TestCategoryViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<AutoTestViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<ExhaustFanTestViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<LoginViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TestLocationViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TestResultsViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<EquipmentSetupViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<OfflineTestsViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<FanTestViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<UserProfileViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<AboutViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<SettingsViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<EditFlowEPViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TestSetupViewModel>();
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<ComplianceChecklistViewModel>();

    }

    /// <summary>
    /// Returns the shared MainViewModel, or null if resolution fails, so callers and bindings must
    /// handle null.
    /// </summary>
    public MainViewModel Main
    {
        get
        {
            try
            {
                // An unkeyed GetInstance returns the container's cached instance, so repeated
                // reads of this property give the same object.
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<MainViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                // Both catch blocks log and return null; the ActivationException branch and the
                // general branch behave the same.
                App.LogDebugMessage($"{CLASSNAME} - MainViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME} - MainViewModel not available: {e.Message}");
                return null;
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as Main: the cached TestCategoryViewModel, or a logged null on
    /// failure.
    /// </summary>
    public TestCategoryViewModel TestCategoryVM
    {
        get
        {
            try
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<TestCategoryViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                App.LogDebugMessage($"{CLASSNAME} - TestCategoryViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {                                
                App.LogDebugMessage($"{CLASSNAME} - TestCategoryViewModel not available: {e.Message}");
                return null;
            }
        }
    }
    /// <summary>
    /// Returns the shared AutoTestViewModel, or null after logging if resolution throws.
    /// </summary>
    public AutoTestViewModel AutoTest
    {
        get
        {
            try
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<AutoTestViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                App.LogDebugMessage($"{CLASSNAME} - AutoTestViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME} - AutoTestViewModel not available: {e.Message}");
                return null;
            }
        }
    }

    /// <summary>
    /// Returns the shared FanTestViewModel, or null after logging if resolution throws.
    /// </summary>
    public FanTestViewModel FanTestVM
    {
        get
        {
            try
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<FanTestViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                App.LogDebugMessage($"{CLASSNAME} - FanTestViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {                                
                App.LogDebugMessage($"{CLASSNAME} - FanTestViewModel not available: {e.Message}");
                return null;
            }
        }
    }

    /// <summary>
    /// Returns the shared LoginViewModel, or null after logging if resolution throws.
    /// </summary>
    public LoginViewModel Login
    {
        get
        {
            try
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<LoginViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                App.LogDebugMessage($"{CLASSNAME} - LoginViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {                                
                App.LogDebugMessage($"{CLASSNAME} - LoginViewModel not available: {e.Message}");
                return null;
            }
        }
    }

    /// <summary>
    /// Returns the shared TestLocationViewModel, or null after logging if resolution throws.
    /// </summary>
    public TestLocationViewModel TestLocation
    {
        get
        {
            try
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<TestLocationViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                App.LogDebugMessage($"{CLASSNAME} - TestLocationViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME} - TestLocationViewModel not available: {e.Message}");
                return null;
            }
        }
    }

    /// <summary>
    /// Returns the shared TestResultsViewModel, or null after logging if resolution throws.
    /// </summary>
    public TestResultsViewModel TestResults
    {
        get
        {
            try
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<TestResultsViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                App.LogDebugMessage($"{CLASSNAME} - TestResultsViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME} - TestResultsViewModel not available: {e.Message}");
                return null;
            }
        }
    }

    /// <summary>
    /// Returns the shared EquipmentSetupViewModel, or null after logging if resolution throws.
    /// </summary>
    public EquipmentSetupViewModel EquipmentSetup
    {
        get
        {
            try
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<EquipmentSetupViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                App.LogDebugMessage($"{CLASSNAME} - EquipmentSetupViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME} - EquipmentSetupViewModel not available: {e.Message}");
                return null;
            }
        }
    }

    /// <summary>
    /// Returns the shared OfflineTestsViewModel, or null after logging if resolution throws.
    /// </summary>
    public OfflineTestsViewModel OfflineTests
    {
        get
        {
            try
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<OfflineTestsViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                App.LogDebugMessage($"{CLASSNAME} - OfflineTestsViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME} - OfflineTestsViewModel not available: {e.Message}");
                return null;
            }
        }
    }

    /// <summary>
    /// Returns the shared UserProfileViewModel, or null after logging if resolution throws.
    /// </summary>
    public UserProfileViewModel UserProfile
    {
        get
        {
            try
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<UserProfileViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                App.LogDebugMessage($"{CLASSNAME} - UserProfileViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME} - UserProfileViewModel not available: {e.Message}");
                return null;
            }
        }
    }

    /// <summary>
    /// Has no try block, so an ActivationException or constructor failure reaches whatever reads
    /// this property instead of becoming null.
    /// </summary>
    public AboutViewModel About
    {
        get
        {
            return CommonServiceLocator.ServiceLocator.Current.GetInstance<AboutViewModel>();
        }
    }

    /// <summary>
    /// Returns the shared SettingsViewModel, or null after logging if resolution throws.
    /// </summary>
    public SettingsViewModel Settings
    {
        get
        {
            try
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<SettingsViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                App.LogDebugMessage($"{CLASSNAME} - SettingsViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME} - SettingsViewModel not available: {e.Message}");
                return null;
            }
        }
    }

    /// <summary>
    /// Returns the shared ExhaustFanTestViewModel, or null after logging if resolution throws.
    /// </summary>
    public ExhaustFanTestViewModel ExhaustFanTest
    {
        get
        {
            try
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<ExhaustFanTestViewModel>();
            }
            catch (CommonServiceLocator.ActivationException e)
            {
                App.LogDebugMessage($"{CLASSNAME} - ExhaustFanTestViewModel not available: {e.Message}");
                return null;
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME} - ExhaustFanTestViewModel not available: {e.Message}");
                return null;
            }
        }
    }

    /// <summary>
    /// Has no try block, so resolution errors propagate to the reader.
    /// </summary>
    public TestSetupViewModel TestSetup
    {
        get
        {
            return CommonServiceLocator.ServiceLocator.Current.GetInstance<TestSetupViewModel>();
        }
    }

    /// <summary>
    /// Has no try block, so resolution errors propagate to the reader.
    /// </summary>
    public ComplianceChecklistViewModel ComplianceChecklist
    {
        get
        {
            return CommonServiceLocator.ServiceLocator.Current.GetInstance<ComplianceChecklistViewModel>();
        }
    }

    public static void Cleanup()
    {
    }

    /// <summary>
    /// Copies values from savedState onto an existing view model, matching properties by name. A
    /// null savedState or viewModel throws on the first lines, before the try block, so that
    /// exception reaches the caller.
    /// </summary>
    public static void RestoreViewModelFromState(object savedState, GalaSoft.MvvmLight.ViewModelBase viewModel)
    {
        // GetRuntimeProperties includes inherited and non-public properties of the runtime type,
        // not only the public ones declared on it.
        List<System.Reflection.PropertyInfo> stateProps = savedState.GetType().GetRuntimeProperties().ToList();
        List<System.Reflection.PropertyInfo> viewModelProps = viewModel.GetType().GetRuntimeProperties().ToList();
        List<string> viewModelPropNames = viewModelProps.Select(p => p.Name).ToList();

        try
        {
            var viewModelTypeInfo = viewModel.GetType().GetTypeInfo();
            for (var i = 0; i < stateProps.Count; i++)
            {
                // GetDeclaredProperty searches only the view model's own runtime type. A
                // JsonIgnore attribute on a property inherited from a base class is therefore not
                // seen, and that property is still copied.
                bool isJsonIgnored = viewModelTypeInfo.GetDeclaredProperty(stateProps[i].Name) != null &&
                             viewModelTypeInfo.GetDeclaredProperty(stateProps[i].Name).GetCustomAttribute(typeof(Newtonsoft.Json.JsonIgnoreAttribute)) != null;

                // The setter check is made on the state object's property, not on the view
                // model's. If the view model's matching property has no setter, SetValue throws,
                // and the catch below ends the loop.
                if (viewModelPropNames.Contains(stateProps[i].Name) && stateProps[i].SetMethod != null && !isJsonIgnored)
                {
                    // Single throws if the view model reports two runtime properties with this
                    // name, for example one hidden with new. That exception also ends the loop
                    // through the catch.
                    viewModelProps.Single(p => p.Name == stateProps[i].Name).SetValue(viewModel, stateProps[i].GetValue(savedState));
                }
            }
            // Reached only if every matching property was copied without an exception.
            App.LogDebugMessage($"ViewModelLocator.RestoreViewModelFromState - State restored");
        }
        catch (Exception e)
        {
            // A failure stops the loop partway through. Properties copied before it keep their new
            // values and later ones keep their old values; nothing is rolled back.
            App.LogDebugMessage($"ViewModelLocator.RestoreViewModelFromState - State restore failed: {e.Message}");
        }
    }

    /// <summary>
    /// Resolves the container's shared instance of T and overwrites its properties from savedState,
    /// so the returned object is the same one every other resolver of T receives. Because
    /// savedState is also a T, names match one to one unless its runtime type is a subclass.
    /// </summary>
    public static T CreateViewModelFromState<T>(T savedState) where T : GalaSoft.MvvmLight.ViewModelBase
    {
        App.LogDebugMessage($"ViewModelLocator.CreateViewModelFromState(savedState:{savedState}) - State restored");
        // Resolution sits outside the try block, so an ActivationException from GetInstance
        // reaches the caller.
        T viewModel =
            CommonServiceLocator.ServiceLocator
                .Current
                .GetInstance<T>();

        if (viewModel != null)
        {
            // A null savedState throws here, outside the try block, and the exception propagates
            // to the caller.
            List<System.Reflection.PropertyInfo> stateProps = savedState.GetType().GetRuntimeProperties().ToList();
            List<System.Reflection.PropertyInfo> viewModelProps = viewModel.GetType().GetRuntimeProperties().ToList();
            List<string> viewModelPropNames = viewModelProps.Select(p => p.Name).ToList();

            try
            {
                var viewModelTypeInfo = viewModel.GetType().GetTypeInfo();
                // Uses the same copy rules as RestoreViewModelFromState: a matching name, a setter
                // on the state property, and no JsonIgnore on a property declared by the view
                // model's own type.
                for (var i = 0; i < stateProps.Count; i++)
                {
                    bool isJsonIgnored = viewModelTypeInfo.GetDeclaredProperty(stateProps[i].Name) != null &&
                                 viewModelTypeInfo.GetDeclaredProperty(stateProps[i].Name).GetCustomAttribute(typeof(Newtonsoft.Json.JsonIgnoreAttribute)) != null;

                    if (viewModelPropNames.Contains(stateProps[i].Name) && stateProps[i].SetMethod != null && !isJsonIgnored)
                    {
                        viewModelProps.Single(p => p.Name == stateProps[i].Name).SetValue(viewModel, stateProps[i].GetValue(savedState));
                    }
                }
                App.LogDebugMessage($"ViewModelLocator.CreateViewModelFromState - State restored");
            }
            catch (Exception e)
            {
                // Any exception stops copying. Properties already set stay set, and the method
                // still returns the partly updated view model.
                App.LogDebugMessage($"ViewModelLocator.CreateViewModelFromState - State restore failed: {e.Message}");
            }
        }

        // The view model is returned whether or not the restore succeeded, so callers cannot tell
        // a full restore from a partial one.
        return viewModel;
    }
}
