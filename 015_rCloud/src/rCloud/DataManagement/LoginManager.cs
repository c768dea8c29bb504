/*
 * Runs sign-in for the app: automatic login from stored credentials, interactive login with email
 * and password, logout, and cancellation. CredentialsManager holds two entries under two resource
 * names: one with the email and password, one with the user id and authentication token. Automatic
 * login tries the stored token first and checks it with the AzureService client. Unless
 * useAuthTokenOnly is set, it then falls back to the stored email and password through LoginAsync.
 * Both paths set the current user in UserDataManager, register the user with the service, load the
 * technician record and send LoginStatusMessage updates through the MvvmLight messenger, finishing
 * with an empty status. One CancellationTokenSource on the singleton is replaced by each entry
 * point and cancelled by CancelLoginAsync, and checkpoints between steps throw
 * OperationCanceledException.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using rCloud.Common;
using rCloud.Model;
using rCloud.StringClasses;
using rCloudMobile.Droid;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace rCloud.DataManagement
{
    public sealed class LoginManager : IDisposable
    {
        /// <summary>
        /// These two names key the stored credentials: this one holds email and password, the next
        /// holds user id and authentication token.
        /// </summary>
        const string AppResourceName = "rCloudApp_Prod";
        const string ServiceResourceName = "rCloudService_Prod";

        /// <summary>
        /// Passed into the error text shown when the service reports that the account has no
        /// membership.
        /// </summary>
        const string RCLOUDREGISTERURL = "https://accounts.service.example/Register";

        const string CLASSNAME = "LoginManager";

        /// <summary>
        /// Set while CancelLoginAsync runs, so a second call made during one returns at once.
        /// </summary>
        bool _cancellingLogin;
        /// <summary>
        /// AutoLoginAsync and TryLoginAsync replace this source, and CancelLoginAsync cancels it;
        /// LoginAsync uses the token its caller passes.
        /// </summary>
        private CancellationTokenSource _loginCancellationSource;

        private IRcloudMobileServiceClient AzureService
        {
            get
            {
                // Resolved from SimpleIoc on every access; the as-cast yields null if the resolved
                // object does not implement the interface.
                return SimpleIoc.Default.GetService(typeof(IRcloudMobileServiceClient)) as IRcloudMobileServiceClient;
            }
        }

        public static LoginStrings VMStrings => rCloudMobile.Droid.App.AppStrings.Login;

        static readonly LoginManager instance = new LoginManager();

        // Explicit static constructor to tell C# compiler
        // not to mark type as beforefieldinit
        static LoginManager()
        {
        }

        LoginManager() { }

        public static LoginManager Instance => instance;

        public static Task<rCloudServiceUser> AutoLoginAsync(bool useAuthTokenOnly = false)
        {
            rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.AutoLoginAsync(useAuthTokenOnly:{useAuthTokenOnly})");

            // The new source replaces any earlier one, so a later CancelLoginAsync targets this
            // attempt.
            instance._loginCancellationSource = new CancellationTokenSource();
            var token = instance._loginCancellationSource.Token;
            try
            {
                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginAsync - Returning AutoLoginWithCancellationAsync.");
                // The inner task is returned without being awaited here.
                return AutoLoginWithCancellationAsync(token, useAuthTokenOnly);
            }
            catch (OperationCanceledException)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginAsync - Login cancelled. Returning null.");
                return null;
            }
        }

        private static async Task<rCloudServiceUser> AutoLoginWithCancellationAsync(CancellationToken token, bool useAuthTokenOnly = false)
        {
            rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.AutoLoginWithCancellationAsync(useAuthTokenOnly:{useAuthTokenOnly})");

            rCloudServiceUser user = null;
            UserCredential serviceCredential = null;
            // Cancellation checkpoints like this one sit between the steps, so a cancel takes
            // effect at the next step boundary.
            token.ThrowIfCancellationRequested();
            try
            {
                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - Attempting to retrieve service credentials.");
                serviceCredential = await RetrieveAzureServiceCredentialsAsync();
            }
            catch (Exception e)
            {
                // A failure to read the stored token is logged and treated the same as having no
                // stored token.
                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - Exception getting service credentials: {e.Message}");
            }
            token.ThrowIfCancellationRequested();
            if (serviceCredential != null)
            {
                LoginStatusUpdated(VMStrings.LoggingIn);

                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - Service credentials found");
                // The service entry stores the user id as its UserName and the authentication
                // token as its Password, as written by StoreAzureServiceCredentialsAsync.
                user = new rCloudServiceUser(serviceCredential.UserName)
                {
                    AuthenticationToken = serviceCredential.Password
                };
                bool authenticationIsValid;
                try
                {
                    authenticationIsValid = Instance.AzureService.IsUserAuthenticationValid(user);
                }
                catch (Exception e)
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - Exception getting service credentials: {e.Message}");
                    // An exception from the validity check counts as an invalid token, which leads
                    // to the token being removed below.
                    authenticationIsValid = false;
                }
                if (authenticationIsValid)
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - Service credential valid, setting current user locally");
                    // The current user is set locally before the service call; an
                    // AzureServiceException from that call is only logged, and IsUserLoggedIn then
                    // decides whether the technician is loaded.
                    await UserDataManager.SetCurrentUserAsync(user.UserId);

                    token.ThrowIfCancellationRequested();

                    try
                    {
                        rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - Service credential valid, setting current user on Azure service");
                        await Instance.AzureService.SetServiceUserAsync(user, false);
                    }
                    catch (AzureServiceException e)
                    {
                        rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - Exception caught while setting azure service user: {e.Message}");
                    }

                    token.ThrowIfCancellationRequested();
                    // If the service does not report a logged-in user, user stays non-null and is
                    // returned without a technician being set.
                    if (Instance.AzureService.IsUserLoggedIn)
                    {
                        rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - Current user set on Azure service. Getting technician record from service.");
                        var loggedInTech = await Instance.AzureService.GetTechnicianAsync(user.UserId);
                        if (loggedInTech == null)
                        {
                            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - rCloudMobileServiceClientBase.IsUserLoggedIn is true, but unable to get technician record.");
                            // A missing technician record discards the stored token and clears
                            // user, which opens the password fallback below.
                            await RemoveAzureServiceCredentialsAsync();
                            user = null;
                        }
                        else
                        {
                            LoginStatusUpdated(VMStrings.OneParameter.WelcomeBackFirstNameX(loggedInTech.FirstName));
                            await Task.Delay(1000); // delay for a second so the login message can be displayed.
                            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - Setting logged in technician.");
                            UserDataManager.SetTechnicianAsync(loggedInTech);
                        }
                    }
                }
                else
                {                    
                    // An invalid token is deleted from storage so the next automatic login does
                    // not try it again.
                    await RemoveAzureServiceCredentialsAsync();
                    user = null;
                }
            }

            token.ThrowIfCancellationRequested();
            // Example: the token has expired, so it is removed and user becomes null; the stored
            // email and password then go to LoginAsync with rememberLogin true, which stores both
            // credentials again on success. With useAuthTokenOnly set, null is returned instead.
            if (user == null && !useAuthTokenOnly)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - Stored AzureService user is invalid. Attempting to use stored user credentials.");
                var appCredentials = await RetrieveAppCredentialsAsync();
                if (appCredentials != null)
                {
                    user = await LoginAsync(appCredentials.UserName, appCredentials.Password, true, instance._loginCancellationSource.Token);
                }
            }

            token.ThrowIfCancellationRequested();
            // An empty status clears the message shown during login.
            LoginStatusUpdated($"");
            string userId = (user != null) ? user.UserId : "null";
            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.AutoLoginWithCancellationAsync - Finished. Returning {userId}.");

            return user;
        }

        public static async Task<rCloudServiceUser> TryLoginAsync(string email, string password, bool rememberLogin)
        {
            rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.TryLoginAsync(email:{email}, password:[SECUREDATA], rememberLogin:{rememberLogin})");

            // Awaiting here lets an OperationCanceledException from any checkpoint become a null
            // result.
            instance._loginCancellationSource = new CancellationTokenSource();
            var token = instance._loginCancellationSource.Token;
            try
            {
                return await LoginWithCancellationAsync(email, password, rememberLogin, token);
            }
            catch (OperationCanceledException)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.TryLoginAsync - Login cancelled. Returning null.");
                return null;
            }
        }

        /// <summary>
        /// Used by the automatic-login fallback with the caller's token; cancellation also ends in
        /// null here.
        /// </summary>
        public static async Task<rCloudServiceUser> LoginAsync(string email, string password, bool rememberLogin, CancellationToken token)
        {
            rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.LoginAsync(email:{email}, password:[SECUREDATA], rememberLogin:{rememberLogin})");

            try
            {
                return await LoginWithCancellationAsync(email, password, rememberLogin, token);
            }
            catch (OperationCanceledException)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LoginAsync - LoginWithCancellationAsync task cancelled. Returning null.");
                return null;
            }
        }

        private static async Task<rCloudServiceUser> LoginWithCancellationAsync(string email, string password, bool rememberLogin, CancellationToken token)
        {
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                // Thrown before any status update; TryLoginAsync and LoginAsync catch only
                // OperationCanceledException, so this reaches their callers.
                throw new ArgumentException("Must provide valid email address and password");
            }
            rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.LoginWithCancellationAsync(email:{email}, password:[SECUREDATA], rememberLogin:{rememberLogin})");

            LoginStatusUpdated(VMStrings.LoggingIn);

            rCloudServiceUser user = null;
            // Stays empty for responses the switch does not map.
            string errMsg = "";

            token.ThrowIfCancellationRequested();
            try
            {
                // Only LoginServiceException is caught below; other exceptions propagate to the
                // caller.
                user = await Instance.AzureService.LoginUserAsync(email, password);
            }
            catch (LoginServiceException e)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LoginWithCancellationAsync - Caught AzureServiceException {e.Message}");
                switch (e.LoginServiceResponse)
                {
                    case LoginServiceResponse.NoRcloudAccount:
                        errMsg = VMStrings.OneParameter.YouDontHaveRcloudMembership(RCLOUDREGISTERURL);
                        break;
                    case LoginServiceResponse.NotActivated:
                        errMsg = VMStrings.YourAccountHasNotBeenActivated;
                        break;
                    case LoginServiceResponse.ResponseTimeout:
                        errMsg = VMStrings.TheRcloudServiceTookTooLong;
                        break;
                    case LoginServiceResponse.TechnicianNotFound:
                        errMsg = VMStrings.NoTechnicianRecordFound;
                        break;
                    case LoginServiceResponse.Unauthorized:
                        errMsg = VMStrings.CheckUsernamePassword;
                        break;
                    default:
                        break;
                }
                // An inner HttpRequestException overrides whichever message the switch chose.
                if (e.InnerException != null && e.InnerException.GetType() == typeof(System.Net.Http.HttpRequestException))
                {
                    errMsg = VMStrings.CouldntContactRcloud;
                }
            }

            token.ThrowIfCancellationRequested();
            if (user != null)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LoginWithCancellationAsync - Login success.");

                // When remember is on, both entries are saved; when it is off, both are removed so
                // a later automatic login finds nothing stored.
                if (rememberLogin)
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LoginWithCancellationAsync - Storing app credentials.");
                    await StoreAppCredentialsAsync(email, password);
                    await StoreAzureServiceCredentialsAsync(user.UserId, user.AuthenticationToken);
                }
                else
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LoginWithCancellationAsync - Removing app credentials.");
                    await RemoveAppCredentialsAsync();
                    await RemoveAzureServiceCredentialsAsync();
                }

                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LoginWithCancellationAsync - Setting current user.");
                await UserDataManager.SetCurrentUserAsync(user.UserId);
                token.ThrowIfCancellationRequested();

                // The same technician lookup as in automatic login, with a first-time welcome text
                // instead of a welcome-back text.
                if (Instance.AzureService.IsUserLoggedIn)
                {
                    var loggedInTech = await Instance.AzureService.GetTechnicianAsync(user.UserId);
                    if (loggedInTech == null)
                    {
                        rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LoginWithCancellationAsync - rCloudMobileServiceClientBase.IsUserLoggedIn is true, but unable to get technician record.");
                        await RemoveAzureServiceCredentialsAsync();
                        user = null;
                    }
                    else
                    {
                        LoginStatusUpdated(VMStrings.OneParameter.WelcomeFirstNameX(loggedInTech.FirstName));
                        await Task.Delay(1000); // delay for a second so the login message can be displayed.
                        rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LoginWithCancellationAsync - Setting logged in technician.");
                        UserDataManager.SetTechnicianAsync(loggedInTech);
                    }
                }
            }
            else
            {
                rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LoginWithCancellationAsync - Login failed. Resetting current user");
                // On failure the current user is reset and a dialog shows errMsg, which may be
                // empty.
                UserDataManager.ResetCurrentUser();
                await ShowLoginErrorAsync(errMsg);
            }
            token.ThrowIfCancellationRequested();
            LoginStatusUpdated($"");
            string userId = (user != null) ? user.UserId : "null";
            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LoginWithCancellationAsync - Finished. Returning {userId}.");
            return user;
        }

        private static async Task ShowLoginErrorAsync(string errMsg)
        {
            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.ShowLoginErrorAsync(errMsg:{errMsg})");

            await App.ShowMessageAsync(errMsg, VMStrings.LoginError);
        }

        #region Logout
        /// <summary>
        /// Clears both stored credentials and the current user, sets RememberLogin back to true,
        /// then logs the user out of the service.
        /// </summary>
        public static async Task LogoutAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LogoutAsync()");

            await RemoveAppCredentialsAsync();
            await RemoveAzureServiceCredentialsAsync();
            UserDataManager.ResetCurrentUser();
            AppSettings.RememberLogin = true;
            Instance.AzureService.LogoutUser();

            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.LogoutAsync - Finished");
        }

        /// <summary>
        /// Cancels login. MUST BE ONLY WAY TO CANCEL OUT OF LOGIN PROCESS
        /// </summary>
        public static async Task CancelLoginAsync(bool removeStoredCredentials)
        {
            rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.CancelLoginAsync(removeStoredCredentials:{removeStoredCredentials})");

            if (Instance._cancellingLogin)
            {
                return;
            }
            Instance._cancellingLogin = true;

            // Cancels only a source that exists and has not been cancelled yet; the logout below
            // always runs.
            if (Instance._loginCancellationSource != null)
            {
                if (!Instance._loginCancellationSource.IsCancellationRequested)
                {
                    Instance._loginCancellationSource.Cancel();
                }
            }

            await LogoutAsync();

            if (removeStoredCredentials)
            {
                // Optionally wipes every entry held by CredentialsManager, not just the two login
                // entries.
                await CredentialsManager.RemoveAllAsync();
            }

            Instance._cancellingLogin = false;

            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.CancelLoginAsync - Finished");
        }
        #endregion

        private static void LoginStatusUpdated(string loginStatus)
        {
            // Broadcast through the default messenger to any listener registered for
            // LoginStatusMessage.
            Messenger.Default.Send<LoginStatusMessage>(new LoginStatusMessage(loginStatus));
        }

        #region Storage of Credentials
        private static async Task StoreAppCredentialsAsync(string username, string password)
        {
            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.StoreAppCredentialsAsync(username:{username}, password:[SECUREDATA])");

            // Stored under AppResourceName; RetrieveAppCredentialsAsync reads it back by the same
            // name.
            await CredentialsManager.AddCredentialAsync(new UserCredential(AppResourceName, username, password));
        }

        private static async Task StoreAzureServiceCredentialsAsync(string userId, string authenticationToken)
        {
            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.StoreAzureServiceCredentialsAsync(userId:{userId}, authenticationToken:[SECUREDATA])");

            // Stored under ServiceResourceName with the user id as UserName and the token as
            // Password.
            await CredentialsManager.AddCredentialAsync(new UserCredential(ServiceResourceName, userId, authenticationToken));
        }


        public static async Task<UserCredential> RetrieveAppCredentialsAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.RetrieveAppCredentialsAsync()");

            return await CredentialsManager.GetCredentialAsync(AppResourceName);
        }

        private static async Task<UserCredential> RetrieveAzureServiceCredentialsAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.RetrieveAzureServiceCredentialsAsync()");

            return await CredentialsManager.GetCredentialAsync(ServiceResourceName);
        }

        public static async Task RemoveAppCredentialsAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.RemoveAppCredentialsAsync()");
            await CredentialsManager.RemoveCredentialAsync(AppResourceName);
        }

        public static async Task RemoveAzureServiceCredentialsAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage($"LoginManager.RemoveAzureServiceCredentialsAsync()");
            await CredentialsManager.RemoveCredentialAsync(ServiceResourceName);
        }
        #endregion

        #region Disposable Pattern
        private bool disposedValue = false;
        /// <summary>
        /// Disposes the current cancellation source only once, guarded by disposedValue.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _loginCancellationSource?.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
