/*
 * Identifies a flow range by name, ID and key. It ties the range to a device serial number, with
 * separate indexes for DM2, DM32 and DM32X resolved through Index, and exposes coefficients
 * through RangeInfo.
 */
using System;

namespace CommonCalcApp
{
    public interface IRangeDescriptor
    { 
        string Name { get; }
        int ID { get; }
        string Key { get; }
        int AssociatedDeviceIndexDM32X { get; }
        int AssociatedDeviceIndexDM32 { get; }
        int AssociatedDeviceIndexDM2 { get; }
        string AssociatedDeviceSerialNumber { get; }
        int Index(bool isDM2, bool isDM32, bool isDM32X);
        bool DirectEntry { get; }
        bool HasCustomEquationParameters { get; }
        string ParameterVersion { get; }
        bool RangeIsValidForDM2();
        bool RangeIsValidForDM32();
        IFlowCalculatable RangeInfo { get; }
    }

}
