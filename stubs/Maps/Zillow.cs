// Stands in for ZillowLookupApi.Zillow (property facts for an address). No network: a house with a
// number and a postal code gets facts computed from the address; anything else gets none (no ZipID).
namespace ZillowLookupApi
{
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using BingMapsVerification;

    public class ZillowDetails
    {
        public string ZipID { get; set; }
        public int SquareFootage { get; set; }
        public int YearBuilt { get; set; }
    }

    public static class Zillow
    {
        public static Task<ZillowDetails> GetZillowDetails(string addressLine, string postalCode)
        {
            var details = new ZillowDetails();
            if (Regex.IsMatch(addressLine ?? "", @"^\d+\s+\S") && !string.IsNullOrWhiteSpace(postalCode))
            {
                uint hash = BingMapsAddressVerification.Hash(addressLine + "|" + postalCode);
                details.ZipID = (hash % 100000000).ToString();
                details.SquareFootage = 800 + (int)(hash % 3200);
                details.YearBuilt = 1900 + (int)(hash / 3200 % 121);
            }
            return Task.FromResult(details);
        }
    }
}
