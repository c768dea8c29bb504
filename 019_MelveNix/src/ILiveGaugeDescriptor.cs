/*
 * Lets a connected gauge be tied to a door fan and group, both defaulting to 1, and switched to a
 * range by its DM32-style index.
 */
namespace MelveNix
{
    public interface ILiveGaugeDescriptor
    {
        void SetAssociatedDoorFanGroup(string locationString, int doorFanNum = 1, int doorFanGroup = 1);
        void SetCurrentRangeFromIndex(int requestedRangeIndexDM32Style, bool setInGauge = true);

    }   // end of ILiveGaugeDescriptor  interface
}
