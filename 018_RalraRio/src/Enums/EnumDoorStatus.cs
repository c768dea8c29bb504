/*
 * Four states numbered 0 to 3. The longer names alias the first three, and NA has no alias.
 */
namespace RalraRio.Enums
{
    public enum EnumDoorStatus
    {
        Unspecified,
        Open,
        Closed,
        NA,
        DoorStatusUnspecified = Unspecified,
        DoorStatusOpen = Open,
        DoorStatusClosed = Closed
    }
}
