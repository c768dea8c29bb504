/*
 * Six results numbered 0 to 5. Success aliases Successful, and Unknown is the default.
 */
namespace RalraRio.Enums
{
    public enum WebApiResultEnum
    {
        Unknown,
        Successful,
        Error,
        Exception,
        SuccessfulWithWarning,
        FailWithoutException,
        Success = Successful
    }
}
