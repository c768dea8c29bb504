/*
 * Locations numbered 0 to 5. FanInDoorway equals FrontDoor, and Unspecified is the default.
 */
namespace RalraRio.Enums
{
    public enum EnumTestFanLocation
    {
        Unspecified,
        FrontDoor,
        BackDoor,
        GarageDoor,
        Window,
        Other,
        FanInDoorway = FrontDoor
    }
}
