/*
 * Six levels in declared order, numbered 0 to 5. Anonymous is the default.
 */
namespace PelneVia.Enums
{
    public enum AuthorizationLevel
    {
        Anonymous,
        Application,
        User,
        Admin,
        ThirdParty,
        SelsatoInternal
    }
}
