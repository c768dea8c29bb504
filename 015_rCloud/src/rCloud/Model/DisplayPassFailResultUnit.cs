/*
 * Pairs a PassFailResultUnit with display text; the parameterless constructor leaves both at their
 * defaults until they are assigned.
 */
namespace rCloud.Model
{
	using rCloud.TestClasses;

	public class DisplayPassFailResultUnit
	{
		public PassFailResultUnit PassFailResultUnit { get; set; }
		public string DisplayString { get; set; }

		public DisplayPassFailResultUnit()
		{

		}

		public DisplayPassFailResultUnit(PassFailResultUnit passFailResultUnit, string displayString)
		{
			PassFailResultUnit = passFailResultUnit;
			DisplayString = displayString;
		}
	}
}
