/*
 * Gives the sign-in screens their text, each property looking up a fixed key through
 * LocalizationManager.Translate whenever it is read. The greetings and the membership notice embed
 * a caller-supplied value, so they are methods on the nested OneParameter object built on
 * TranslateHelper.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    public class LoginStrings
    {
        public string CancelAndExit => LocalizationManager.Translate("CancelAndExit"); 
        public string CapslockIsOn => LocalizationManager.Translate("CapslockIsOn");
        public string CheckUsernamePassword => LocalizationManager.Translate("CheckUsernamePassword");
        public string CouldntContactRcloud => LocalizationManager.Translate("CouldntContactRcloud");
        public string CreateAnAccount => LocalizationManager.Translate("CreateAnAccount");

        /// <summary>
        /// The key carries a "1" suffix ("EmailAddress1"), unlike the property name.
        /// </summary>
        public string EmailAddress => LocalizationManager.Translate("EmailAddress1");

        public string ForgotYourPasswordQ => LocalizationManager.Translate("ForgotYourPasswordQ");

        public string KeepMeSignedIn => LocalizationManager.Translate("KeepMeSignedIn");

        public string Loading => LocalizationManager.Translate("Loading");
        public string LoggingIn => LocalizationManager.Translate("LoggingIn");
        public string LoginError => LocalizationManager.Translate("LoginError");
        public string NoTechnicianRecordFound => LocalizationManager.Translate("NoTechnicianRecordFound");

        public string Password => LocalizationManager.Translate("Password");

        /// <summary>
        /// Reads "RcloudServiceNoResponse"; the property name and the key differ, so search the
        /// resources by the key.
        /// </summary>
        public string TheRcloudServiceTookTooLong => LocalizationManager.Translate("RcloudServiceNoResponse");
        public string SignIn => LocalizationManager.Translate("SignIn");
        public string SignInWithDevSelsatoAccount => LocalizationManager.Translate("SignInWithDevSelsatoAccount");
        public string SignInWithSelsatoAccount => LocalizationManager.Translate("SignInWithSelsatoAccount");

        public string TroubleSigningIn => LocalizationManager.Translate("TroubleSigningIn");

        public string UsernamePasswordCantBeBlank => LocalizationManager.Translate("UsernamePasswordCantBeBlank");

        public string YourAccountHasNotBeenActivated => LocalizationManager.Translate("YourAccountHasNotBeenActivated");

        // One parameter strings
        public OneParamStrings OneParameter = new OneParamStrings();
        public class OneParamStrings : TranslateHelper
        {
            /// <summary>
            /// Both welcome methods take the first name and differ only in key, so picking the
            /// wrong one changes the greeting around the name, not the name itself.
            /// </summary>
            public string WelcomeBackFirstNameX(string firstName) => TranslateOneParamString("WelcomeBackFirstName", firstName);
            public string WelcomeFirstNameX(string firstName) => TranslateOneParamString("WelcomeFirstName", firstName);
            /// <summary>
            /// The argument is passed with the key as given; where it appears in the shown text
            /// depends on the translated entry.
            /// </summary>
            public string YouDontHaveRcloudMembership(string registerUrl) => TranslateOneParamString("YouDontHaveRcloudMembership", registerUrl);
        }
    }
}
