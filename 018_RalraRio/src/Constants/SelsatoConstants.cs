using System.Collections.Generic;

namespace RalraRio.Constants
{
    /// <summary>
    /// The test type ids are kept as strings, so they match only the exact text, such as "15" and
    /// not "015".
    /// </summary>
    public static class SelsatoConstants
    {
        /// <summary>
        /// We only allow static pressure readings on ATTMA tests that *do not* have a flow measurement input file
        /// </summary>
        public static readonly List<string> ATTMABlowerDoorTestTypes = new List<string>() { "15", "16" };

        /// <summary>
        /// Tests that require the static pressure reading
        /// </summary>
        public static readonly List<string> ISO9971BlowerDoorTestTypes = new List<string>() { "20", "21", "22", "23" };

        /// <summary>
        /// This test requires a static pressure reading 
        /// </summary>
        public static readonly List<string> GenericBlowerDoorTestTypes = new List<string>() { "17", "18", "19" };

        /// <summary>
        /// This test requires a static pressure reading
        /// </summary>
        public static readonly List<string> RESNET380BlowerDoorTests = new List<string>() { "25", "26" };

        /// <summary>
        /// This test is available in the PC software but does not have a client app option.  We have it runnable on an iPad with blowerDoor available.
        /// This requires a staticPressureReading
        /// </summary>
        public static readonly List<string> RESNET380_2019BlowerDoorTests = new List<string>() { "28", "29" };

    }
}
