/*
 * Collects the command strings of the gauge protocol as named fields, plus two lookup tables of
 * opcodes. Every opcode is "WF" followed by one or two characters. Several of the shorter ones are
 * prefixes of longer ones, as "WFA" is of "WFAG", so any table lookup has to compare whole
 * strings.
 */
using System.Collections.Generic;

namespace DM32SDKBase
{
    public static class DM32Opcodes
    {
        // Which opcode serves which gauge call: chosen here once, shared by DM32GaugeBase and the
        // gauge stand-in. Writes come from WriteCommands; a write and its read sit on neighbouring
        // characters where the table has them (WF0/WF1 ... WF</WF=). Calls a DM32X does not take
        // (the no-ops of DM32XGauge) use opcodes of InvalidOpcodesForDM32X; every other call uses
        // one the DM32X accepts. Replies echo the opcode, then the value. Data: invariant numbers,
        // flags "1"/"0", JogDirection as its number, dates yyyy-MM-dd, all-in-one live data as
        // "serial,chAPa,chBPa,fan%,deviceId,rangeId,flowM3H,flowCFM".
        public const string GetFirmwareVersion = "WFi";
        public const string GetSerialNumber = "WFn";
        public const string GetCalibrationDate = "WFl";
        public const string GetMfgDate = "WFm";
        /// <summary>
        /// Case matters throughout: "WFJ" reads the sensor index, while "WFj" sets the static
        /// subnet.
        /// </summary>
        public const string GetSensorIndex = "WFJ";
        public const string GetPressureA = "WFp";
        public const string GetPressureB = "WFr";
        public const string GetDisplayA = "WF@";
        public const string GetActiveVariables = "WFW";
        /// <summary>
        /// In each pair, the set opcode is listed in WriteCommands and its get partner is not.
        /// </summary>
        public const string SetDevice = "WF0", GetDevice = "WF1";
        public const string SetRange = "WF2", GetRange = "WF3";
        public const string SetTimeAveraging = "WF4", GetTimeAveraging = "WF5";
        public const string SetPressureAMode = "WF6", GetPressureAMode = "WF7";
        public const string SetModeDisplay = "WF8", GetModeDisplay = "WF9";
        public const string SetPressure = "WF:", GetTargetPressure = "WF;";
        public const string SetFanSpeed = "WF<", GetFanSpeed = "WF=";
        public const string SetBaseline = "WFE", GetBaselinePressure = "WFg";
        public const string SetAutoZero = "WFf", GetAutoZeroStatus = "WFa";
        /// <summary>
        /// The interval read uses a two-character suffix, "WFAF", unlike its one-character setter
        /// "WFq".
        /// </summary>
        public const string SetAutoZeroInterval = "WFq", GetAutoZeroInterval = "WFAF";
        /// <summary>
        /// At-pressure control is split. Disabling is "WFe" here, while enabling and toggling use
        /// "WFAG" and "WFAH" below. "WFe" and "WFAe" are distinct write opcodes.
        /// </summary>
        public const string DisableAtPressure = "WFe", GetAtPressureStatus = "WFAR";
        public const string SetDefaultAtPressure = "WFs", GetDefaultAtPressure = "WFAZ";
        public const string DoAutoZero = "WFAQ";
        public const string StopFan = "WFO";
        public const string SetPressureToZero = "WFAE";
        public const string JogSpeed = "WFh";
        // Not taken by a DM32X:
        public const string SetDisplayLock = "WF]", GetDisplayLock = "WF^";
        public const string SetEnclosureArea = "WFM", GetEnclosureArea = "WFAA";
        public const string SetEnclosureNValue = "WFN", GetEnclosureNValue = "WFAB";
        public const string SetEnclosureVolume = "WFQ", GetEnclosureVolume = "WFAC";
        public const string EnableAtPressure = "WFAG";
        public const string ToggleAtPressure = "WFAH";
        public const string JogPressure = "WFAU";
        /// <summary>
        /// "WFA" is the prefix of every four-character opcode, so a prefix test would confuse it
        /// with all of them.
        /// </summary>
        public const string SetScreen = "WFA";
        public const string SetHoleFlowArea = "WFD";
        public const string SetIPMode = "WFP";
        public const string SetLanguage = "WFY";
        public const string SetStaticGateway = "WFG";
        public const string SetStaticIP = "WFI";
        public const string SetStaticSubnet = "WFj";
        public const string ToggleSound = "WF>";
        public const string SetHold = "WF,";
        public const string ToggleHold = "WF_";
        public const string SetNetworkMode = "WF/";
        public const string SetPowerDownTime = "WF(";

        /// <summary>
        /// The third character is (char)127. Concatenating a char is not a constant expression, so
        /// this is static readonly rather than const.
        /// </summary>
        public static readonly string GetDisplayBValue = "WF" + ((char)127);

        /// <summary>
        /// Every named opcode that changes the gauge (set, toggle, jog, do, stop, enable, disable)
        /// appears here, and no get opcode does. The array also holds opcodes that have no named
        /// field, such as "WFAD", "WFAI" and "WFAK".
        /// </summary>
        public static readonly string[] WriteCommands =
        {
            "WFA",
            "WFD",
            "WFE",
            "WFM",
            "WFN",
            "WFO",
            "WFP",
            "WFQ",
            "WFY",
            "WFe",
            "WFf",
            "WFh",
            "WFj",
            "WFq",
            "WFs",
            "WFG",
            "WFI",
            "WF0",
            "WF2",
            "WF4",
            "WF6",
            "WF8",
            "WF:",
            "WF<",
            "WF>",
            "WF(",
            "WF/",
            "WF_",
            "WF,",
            "WFAG",
            "WFAH",
            "WF]",
            "WFAD",
            "WFAE",
            "WFAI",
            "WFAK",
            "WFAM",
            "WFAQ",
            "WFAS",
            "WFAU",
            "WFAV",
            "WFAW",
            "WFAX",
            "WFAe"
        };

        /// <summary>
        /// A List, so Contains makes a linear, case-sensitive comparison of whole strings. It also
        /// names many opcodes that have no field here, such as "WFB", "WF!" and "WF.".
        /// </summary>
        public static readonly List<string> InvalidOpcodesForDM32X = new List<string>
        {
            "WFA",
            "WFB",
            "WFC",
            "WFAS",
            "WFAT",
            "WFD",
            "WFP",
            "WFS",
            "WF+",
            "WFK",
            "WFG",
            "WFH",
            "WFAX",
            "WFAY",
            "WFAa",
            "WFAb",
            "WFAe",
            "WFAf",
            "WFAd",
            "WF]",
            "WFAA",
            "WFAB",
            "WFAC",
            "WFAD",
            "WFAI",
            "WFAJ",
            "WFAK",
            "WFAL",
            "WFAM",
            "WFAN",
            "WFAP",
            "WFAU",
            "WFAV",
            "WFAW",
            "WFAX",
            "WFAY",
            "WFM",
            "WFN",
            "WFQ",
            "WFY",
            "WFc",
            "WFj",
            "WFk",
            "WF>",
            "WF?",
            "WF,",
            "WF-",
            "WFAG",
            "WF|",
            "WFAH",
            "WF~",
            "WF\\",
            "WF/",
            "WF^",
            "WF_",
            "WF(",
            "WFI",
            "WFL",
            "WFZ",
            "WFb",
            "WFz",
            "WFF",
            "WFt",
            "WFu",
            "WFx",
            "WFy",
            "WFR",
            "WFT",
            "WFU",
            "WF[",
            "WFv",
            "WFw",
            "WFAO",
            "WFV",
            "WFX",
            "WFd",
            "WFo",
            "WFAc",
            "WFAh",
            "WFAj",
            "WFAk",
            "WFAl",
            "WFAm",
            "WFAn",
            "WFAp",
            "WFAq",
            "WFAs",
            "WFAt",
            "WFAu",
            "WFAv",
            "WFAw",
            "WFAx",
            "WF ",
            "WF!",
            "WF\"",
            "WF#",
            "WF$",
            "WF%",
            "WF."
        };
    }
}
