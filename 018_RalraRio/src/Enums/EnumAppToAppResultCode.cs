/*
 * Rejected shares value 1 with Failure, so the two cannot be told apart.
 */
namespace RalraRio.Enums
{
    public enum EnumAppToAppResultCode
    {
        Success = 0,
        Failure = 1,
        Rejected = Failure
    }
}
