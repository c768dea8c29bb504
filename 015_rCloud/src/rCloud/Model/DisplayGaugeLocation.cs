/*
 * Pairs a gauge location enum value with its display text; the constructor sets both, and both
 * stay writable.
 */
using RalraRio.Enums;

namespace rCloud.Model
{
	public class DisplayGaugeLocation
	{
		public EnumGaugeLocation EnumGaugeLocation { get; set; }
		public string DisplayString { get; set; }

		public DisplayGaugeLocation(EnumGaugeLocation enumGaugeLocation, string displayString)
		{
			EnumGaugeLocation = enumGaugeLocation;
			DisplayString = displayString;
		}
	}
}
