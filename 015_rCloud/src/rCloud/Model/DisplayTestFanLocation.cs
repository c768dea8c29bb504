/*
 * Pairs a test fan location enum value with its display text; the constructor sets both, and both
 * stay writable afterwards.
 */
using RalraRio.Enums;
using rCloud.TestClasses;

namespace rCloud.Model
{
	public class DisplayTestFanLocation
	{
        public EnumTestFanLocation EnumTestFanLocation { get; set; }
        public string DisplayString { get; set; }

        public DisplayTestFanLocation(EnumTestFanLocation enumTestFanLocation, string displayString)
        {
            EnumTestFanLocation = enumTestFanLocation;
            DisplayString = displayString;
        }
	}
}
