/*
 * Maps gauge model names to GaugeModelEnum and supplies the default model and firmware strings
 * used when default gauge descriptions are built.
 */
using System;

namespace MelveNix
{
    public static class GaugeConstants
    {

        public static GaugeModelEnum GetGaugeModelFromString(string gaugeModelString)
        {
            // The match is exact and case-sensitive. "dm32", null, or the default model string
            // "DM32-10A" all give Unknown, since only the three literal names are recognised.
            switch (gaugeModelString)
            {
                case "DM-2":
                    return GaugeModelEnum.DM2;
                case "DM32":
                    return GaugeModelEnum.DM32;
                case "DM32X":
                    return GaugeModelEnum.DM32X;
                default:
                    return  GaugeModelEnum.Unknown;
            }//switch
        }   // end of GetGaugeModelFromString

        public static string DefaultDM32GaugeModelString
        {
            get
            {
                return "DM32-10A";
            }
        }   // end of DefaultDM32GaugeModelString

        public static string DefaultDM32GaugeFirmwareString
        {
            get
            {
                return "Version 2.5 Build 35B1";
            }
        }   // end of DefaultDM32GaugeFirmwareString

        public static string DefaultDM2FirmwareString
        {
            get
            {
                return "Build 2.2";
            }
        }   // end of DefaultDM2FirmwareString

        public static string DefaultDM32XGaugeFirmwareString
        {
            get
            {
                return "1.0.0";
            }
        }   // end of DefaultDM32XGaugeFirmwareString

    }   // end of GaugeConstants class
}
