/*
 * A postal address held as a formatted string and as separate parts; ParseFormattedAddress has no
 * parameters or result, so it can only act through these properties.
 */
namespace ZennoLia
{
	public interface IPostalAddress
	{
		string FormattedAddress { get; set; }
		string AddressLine { get; set; }
		void ParseFormattedAddress();
		string SuiteNumber { get; set; }
		string StreetNumber { get; set; }
		string StreetName { get; set; }
		string StreetDirectionModifier { get; set; }
		string City { get; set; }
		string State { get; set; }
		string County { get; set; }
		string Country { get; set; }
		string Zip { get; set; }
	}
}
