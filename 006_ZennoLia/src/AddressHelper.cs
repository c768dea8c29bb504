/*
 * Builds one-line or multi-line display text for an address from its separate parts.
 * DisplayFullAddress starts from the output of DisplayAddressLines, then appends city, state,
 * postal code and country, each only when present.
 */
using System;

namespace ZennoLia
{
    public static class AddressHelper
    {
        public static string DisplayFullAddress(
            string suiteNumber,
            string address1, string address2,
            string city, string state, string postalCode,
            string country = "", bool useLineBreak = false)
        {
            // The street part comes first; for example, suite "Apt 2" with address1 "1 Main St"
            // gives "1 Main St Apt 2".
            var fullAddress = DisplayAddressLines(suiteNumber, address1, address2);

            if (!string.IsNullOrEmpty(city))
            {
                // With useLineBreak, city and country go on their own lines. Otherwise city
                // follows ", " and country follows a space, e.g. "1 Main St, Springfield, IL 62701
                // US".
                if (useLineBreak)
                {
                    fullAddress += System.Environment.NewLine + city;
                }
                else
                {
                    fullAddress += ", " + city;
                }
            }

            // This check also skips whitespace-only values, unlike the city and postal code
            // checks. An empty city still leaves the ", " in front of the state.
            if (!String.IsNullOrWhiteSpace(state))
            {
                fullAddress += ", " + state;
            }

            if (!string.IsNullOrEmpty(postalCode))
            {
                fullAddress += " " + postalCode;
            }

            if (!string.IsNullOrEmpty(country))
            {
                if (useLineBreak)
                {
                    fullAddress += System.Environment.NewLine + country;
                }
                else
                {
                    fullAddress += " " + country;
                }
            }

            return fullAddress;
        }

        public static string DisplayAddressLines(string suiteNumber, string address1, string address2)
        {
            // If address1 is null and the other two are blank, the method returns null.
            var displayAddress = address1;

            if (!string.IsNullOrWhiteSpace(suiteNumber))
            {
                displayAddress += " " +suiteNumber;
            }

            if (!string.IsNullOrWhiteSpace(address2))
            {
                displayAddress += ", " + address2;
            }

            return displayAddress;

        }
    }
}
