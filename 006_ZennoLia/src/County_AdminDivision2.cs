/*
 * Holds a county's name and abbreviation; the constructor overwrites the unknown defaults, so
 * those static strings only matter to callers. ToString gives the display form, e.g. name "Lake"
 * and abbreviation "LK" give "Lake [LK]".
 */
namespace ZennoLia
{
	public class County_AdminDivision2
	{
		//static fields
		public static string UnknownAbbreviation = "?C";
		public static string UnknownCountyString = "Unknown County";

		//properties
		public string Name { get; set; } = UnknownCountyString;
		public string Abbreviation { get; set; } = UnknownAbbreviation;

		//display string
		public string NameAndAbbrevDisplayString { get { return this.Name + " [" + this.Abbreviation + "]";} }

		public County_AdminDivision2 (string name, string abbreviation)
		{
			this.Name = name;
			this.Abbreviation = abbreviation;
		}

		//override ToString()
		public override string ToString(){
			return NameAndAbbrevDisplayString;
		}
	}
}
