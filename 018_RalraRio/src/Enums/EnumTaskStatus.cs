/*
 * Only two values exist: Completed aliases Ok at 0, and Failed aliases Cancelled at 1.
 */
namespace RalraRio.Enums
{
    public enum EnumTaskStatus
    {
        Ok,
        Cancelled,
        Completed = Ok,
        Failed = Cancelled
    }
}
