/*
 * Pairs a code with a native language name; both are set only by the constructor and are read-only
 * afterwards.
 */
namespace rCloud.StringClasses
{
    public class DisplayLanguage
    {
        public string CountryCode { get; private set; }
        public string NativeName { get; private set; }

        public DisplayLanguage(string code, string name)
        {
            CountryCode = code;
            NativeName = name;
        }
    }
}
