using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MvvmLightAppCompat.Threading;
using Newtonsoft.Json;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Services;
using rCloud.StringClasses;
using rCloudMobile.Droid;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;

namespace rCloud.ViewModel
{
    /// <summary>
    /// Sign-in screen: signs in through LoginManager, shows its status text, and on success goes on
    /// the way MainViewModel.AutoLoginAsync does.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        const string CLASSNAME = "LoginViewModel";

        private const string _registerUrl = "https://accounts.service.example/Register";
        private const string _recoverUrl = "https://accounts.service.example/Recover";

        IRcloudMobileServiceClient _azureService;
        IRcloudNavigationService _navigationService;

        [JsonIgnore]
        [XmlIgnore]
        public LoginStrings VMStrings => App.AppStrings.Login;

        public string RegisterUrl { get { return _registerUrl; } }
        public string RecoverUrl { get { return _recoverUrl; } }

        public const string LoginEmailPropertyName = "LoginEmail";
        private string _loginEmail = string.Empty;
        public string LoginEmail
        {
            get { return _loginEmail; }
            set { Set(LoginEmailPropertyName, ref _loginEmail, value); }
        }

        public const string LoginPasswordPropertyName = "LoginPassword";
        private string _loginPassword = string.Empty;
        [JsonIgnore]
        [XmlIgnore]
        public string LoginPassword
        {
            get { return _loginPassword; }
            set { Set(LoginPasswordPropertyName, ref _loginPassword, value); }
        }

        public const string RememberLoginPropertyName = "RememberLogin";
        private bool _rememberLogin = AppSettings.RememberLogin;
        public bool RememberLogin
        {
            get { return _rememberLogin; }
            set { Set(RememberLoginPropertyName, ref _rememberLogin, value); }
        }

        public const string LoginInProgressPropertyName = "LoginInProgress";
        private bool _loginInProgress;
        public bool LoginInProgress
        {
            get { return _loginInProgress; }
            set { Set(LoginInProgressPropertyName, ref _loginInProgress, value); }
        }

        public const string LoginStatusTextPropertyName = "LoginStatusText";
        private string _loginStatusText = string.Empty;
        public string LoginStatusText
        {
            get { return _loginStatusText; }
            set { Set(LoginStatusTextPropertyName, ref _loginStatusText, value); }
        }

        public const string LoggedInUserPropertyName = "LoggedInUser";
        private rCloudServiceUser _loggedInUser;
        [JsonIgnore]
        [XmlIgnore]
        public rCloudServiceUser LoggedInUser
        {
            get { return _loggedInUser; }
            set { Set(LoggedInUserPropertyName, ref _loggedInUser, value); }
        }

        [JsonIgnore]
        [XmlIgnore]
        public RelayCommand CancelLoginCommand { get; }

        public LoginViewModel(IRcloudMobileServiceClient azureService, IRcloudNavigationService navigationService)
        {
            _azureService = azureService;
            _navigationService = navigationService;

            CancelLoginCommand = new RelayCommand(async () => await CancelLoginAsync());

            // LoginManager reports its progress through this message.
            Messenger.Default.Register<LoginStatusMessage>(this, msg =>
                DispatcherHelper.CheckBeginInvokeOnUI(() => LoginStatusText = msg.LoginStatusText));
        }

        /// <summary>
        /// Signs in with the entered email and password. LoginManager shows the service's errors and
        /// the welcome text itself; a blank field is refused here, since LoginManager throws on it.
        /// </summary>
        public async Task LoginAsync()
        {
            App.LogDebugMessage($"{CLASSNAME}.LoginAsync()");
            if (LoginInProgress)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(LoginEmail) || string.IsNullOrEmpty(LoginPassword))
            {
                await App.ShowMessageAsync(VMStrings.UsernamePasswordCantBeBlank, VMStrings.LoginError);
                return;
            }

            LoginInProgress = true;
            try
            {
                rCloudServiceUser user = await LoginManager.TryLoginAsync(LoginEmail.Trim(), LoginPassword, RememberLogin);
                AppSettings.RememberLogin = RememberLogin;

                if (user != null && UserDataManager.Instance.CurrentUserTechnician != null)
                {
                    LoggedInUser = user;
                    LoginPassword = string.Empty;
                    App.HideLoginUI();

                    await App.Locator.Main.ApplyLanguageAndUnitsUserPreferenceAsync();

                    if (App.ResumeAutoTestOnLogin)
                    {
                        await App.Locator.Main.TryResumeTestStateAsync();
                    }
                    else
                    {
                        _navigationService.NavigateToMainPage(new MainPageSyncArgs(true, fromLogin: true));
                    }
                }
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME}.LoginAsync - Exception caught: {e.Message}");
                App.LogAppException(e);
            }
            finally
            {
                LoginInProgress = false;
            }
        }

        /// <summary>
        /// Cancelling always signs out (LoginManager.CancelLoginAsync), so nothing of a half-done
        /// sign-in stays behind.
        /// </summary>
        private async Task CancelLoginAsync()
        {
            App.LogDebugMessage($"{CLASSNAME}.CancelLoginAsync()");
            await LoginManager.CancelLoginAsync(false);
            Reset();
        }

        /// <summary>
        /// Clears the password, the signed-in user, the progress and the status.
        /// </summary>
        public void Reset()
        {
            LoginPassword = string.Empty;
            LoggedInUser = null;
            LoginInProgress = false;
            LoginStatusText = string.Empty;
        }
    }
}
