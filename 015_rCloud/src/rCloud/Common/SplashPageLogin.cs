/*
 * Three splash-page login modes: none, no auto-login, or forced auto-login.
 */
namespace rCloud.Common
{
    public enum SplashPageLogin
    {
        None,
        NoAutoLogin,
        ForceAutoLogin
    }
}
