/*
 * Describes a fan by its device index in the DM32X, DM32 and DM2 tables, and returns a range's
 * flow-calculation parameters by range index.
 */
using CommonCalcApp;

namespace MelveNix
{
    public interface IFanDescriptor
    {
        int         DeviceIndexInDM32X { get; }
        int         DeviceIndexInDM32 { get; }
        int         DeviceIndexInDM2 { get; }

        IFlowCalculatable ReturnRangeInfoForID(int rangeIndex);
    }   // end of IFanDescriptor interface
}
