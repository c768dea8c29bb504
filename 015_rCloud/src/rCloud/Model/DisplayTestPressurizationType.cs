/*
 * Pairs a test pressurization type enum value with the text shown for it; the constructor sets
 * both together, and both stay writable afterwards.
 */
using RalraRio.Enums;
using rCloud.TestClasses;
using rCloudMobile.Droid;

namespace rCloud.Model
{
	public class DisplayTestPressurizationType
    {
        public EnumTestPressurizationType EnumTestPressurizationType { get; set; }
        public string DisplayString { get; set; }

        public DisplayTestPressurizationType(EnumTestPressurizationType enumTestPressurizationType, string displayString)
        {
            EnumTestPressurizationType = enumTestPressurizationType;
            DisplayString = displayString;
        }
    }
}
