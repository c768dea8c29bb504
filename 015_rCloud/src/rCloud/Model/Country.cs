/*
 * Holds a country's name and abbreviation as plain settable strings with no validation.
 */
namespace rCloud.Model
{
    public class Country
    {
        public string Name
        {
            get;
            set;
        }
        public string Abbreviation
        {
            get;
            set;
        }
    }
}
