/*
 * Holds one postal address as plain string properties, and offers helpers that split a street line
 * into word tokens and number tokens. The eight fields from FormattedAddress to PostalCode start
 * as empty strings. City, State, County, Country and Zip read and write those same fields under
 * other names, so the two sets share storage. StreetNumber, StreetName and StreetDirectionModifier
 * are stored separately and start null. The two token helpers ignore the stored fields: each takes
 * a line, splits it on spaces and sorts the tokens by whether their first character is a digit.
 */
using System.Collections.Generic;

namespace ZennoLia
{
    /// <summary>
    /// Minimal address base implementation
    /// </summary>
    public class AddressBase : IPostalAddress
    {
        public string FormattedAddress { get; set; } = string.Empty;
        public string AddressLine { get; set; } = string.Empty;
        public string SuiteNumber { get; set; } = string.Empty;
        public string AdminDistrict { get; set; } = string.Empty;
        public string AdminDistrict2 { get; set; } = string.Empty;
        public string Locality { get; set; } = string.Empty;
        public string CountryRegion { get; set; } = string.Empty;
        public string PostalCode { get; set; } = string.Empty;

        /// <summary>
        /// Default constructor
        /// </summary>
        public AddressBase()
        {
        }

        public void ParseFormattedAddress()
        {
        }

        #region IPostalAddress

        /// <summary>
        /// Unlike the fields above, these three have no initializer and stay null until set.
        /// </summary>
        public string StreetNumber { get; set; }
        public string StreetName { get; set; }
        public string StreetDirectionModifier { get; set; }

        /// <summary>
        /// Setting City overwrites Locality and the reverse; the same pairing holds for
        /// State/AdminDistrict, County/AdminDistrict2, Country/CountryRegion and Zip/PostalCode.
        /// </summary>
        public string City
        {
            get => Locality;
            set => Locality = value;
        }

        public string State
        {
            get => AdminDistrict;
            set => AdminDistrict = value;
        }

        public string County
        {
            get => AdminDistrict2;
            set => AdminDistrict2 = value;
        }

        public string Country
        {
            get => CountryRegion;
            set => CountryRegion = value;
        }

        public string Zip
        {
            get => PostalCode;
            set => PostalCode = value;
        }

        /// <summary>
        /// Strips out the numeric values leaving only words and  a trimmed end.
        /// </summary>
        public string StripOutDigits(string addressLine)
        {
            // Splits only on the space character, so tabs or commas stay inside a token; for
            // example, "Main,St" counts as one word.
            var del = new[] { ' ' };
            string strippedAddress = string.Empty;
            // Null, empty or all-whitespace input skips the loop and returns an empty string.
            if (!string.IsNullOrWhiteSpace(addressLine))
            {
                foreach (var element in addressLine.Split(del, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    var begin = element.Length;
                    // A token is kept whole when its first character is not a digit, so a mixed
                    // token follows its first character: "4B" is dropped and "B4" is kept.
                    // Example: "123 Main St 4B" keeps only "Main" and "St".
                    if (begin > 0 && !char.IsDigit(element[0]))
                    {
                        strippedAddress = strippedAddress + element.Substring(0, begin) + @" ";
                    }
                }
            }

            // Each kept token was appended with a trailing space, and TrimEnd removes the last
            // one, giving "Main St" in the example above.
            return strippedAddress.TrimEnd();
        }

        /// <summary>
        /// Returns a list of strings representing the values of any numeric values from the incoming street address line
        /// This method does not parse the directional values (N S E W)
        /// </summary>
        public List<string> GetAddressNumberPartsFromAddressLine(string addressLine)
        {
            var del = new char[] { ' ' };
            // The returned list is empty when the line is null or blank, or has no token that
            // starts with a digit.
            List<string> def = new List<string>();
            if (!string.IsNullOrWhiteSpace(addressLine))
            {
                var strs = addressLine.Split(del, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (var element in strs)
                {
                    if (element.Length > 0 && char.IsDigit(element[0]))
                    {
                        // Only the first hyphen splits the token, so "1-2-3" yields "1" and "2-3".
                        int begin = element.IndexOf("-", System.StringComparison.Ordinal);

                        // no - found? add just this element
                        if (begin == -1)
                        {
                            begin = element.Length;
                            // A token with no hyphen is added whole, suffix included, so "5th" is
                            // added as "5th".
                            def.Add(element.Substring(0, begin).Trim());
                        }
                        else
                        {
                            // - was found, so add two different elements
                            def.Add(element.Substring(0, begin).Trim());
                            // The left part is always added, because it starts with the token's
                            // leading digit. The right part is added only when it also starts with
                            // a digit. Example: "12-14" adds "12" and "14", while "7-A" adds just
                            // "7".
                            var next = element.Substring(begin + 1).Trim();
                            if (next.Length > 0 && char.IsDigit(next[0]))
                            {
                                def.Add(next);
                            }
                        }
                    }
                }
            }

            return def;
        }

        #endregion
    }
}
