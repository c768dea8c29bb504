namespace ZennoLia
{
	/// <summary>
	/// Holds the shared unknown county that a state without registered counties lists.
	/// </summary>
	public static class CountryClass
	{
		public static County_AdminDivision2 UnknownCounty = new County_AdminDivision2(County_AdminDivision2.UnknownCountyString, County_AdminDivision2.UnknownAbbreviation);
	}
}
