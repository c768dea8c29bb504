/*
 * Lists the modes in which the program can manage gauge readings.
 */
namespace MelveNix
{
    public enum GaugeManagementMode
    {
        BlowerDoorMode,
        Neutralization,
        RoomOnly,
        FanOnly,
        ReadGaugesOnly,
        Boost
    }   // end of GaugeManagementMode
}
