using System.Globalization;
using System.Linq;

namespace rCloudMobile.Droid
{
    public static class CountryArrays
    {
        /// <summary>
        /// The English names of the countries and regions, sorted, built from the platform's
        /// region data ("United States" among them). The country spinners index into this array,
        /// so the view model's countries list must hold the same names in the same order.
        /// </summary>
        public static readonly string[] Names = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
            .Select(c => new RegionInfo(c.Name).EnglishName)
            .Distinct()
            .OrderBy(n => n)
            .ToArray();
    }
}
