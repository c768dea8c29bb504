/*
 * Stores one address search result, a list of found locations, together with the inputs that
 * produced it, as a cache entry. Equals, ==, != and GetHashCode look only at the inputs (minimum
 * confidence, five address parts and the address-only flag) and never at Result, so two entries
 * for the same search compare equal whatever they hold. CacheKey is a separate MD5-based key built
 * once in the constructor from the same inputs through CacheUtils.
 */
using System;
using System.Collections.Generic;
using BingMapsVerification;
namespace PeldaRel.Caching {

    internal class CachedAddressSearch {
        public readonly BingMapsResponseConfidence MinimumConfidence;
        public readonly string Address;
        public readonly string City;
        public readonly string State;
        public readonly string Zipcode;
        public readonly string Country;
        public readonly List<FoundLocation> Result;
        public readonly bool MustBeAddress;

        public CachedAddressSearch(List<FoundLocation> result, BingMapsResponseConfidence minimumConfidence, string address, string city, string state, string zipcode, string country, bool mustBeAddress) {
            Result = result;
            MinimumConfidence = minimumConfidence;
            Address = address;
            City = city;
            State = state;
            Zipcode = zipcode;
            Country = country;
            MustBeAddress = mustBeAddress;
            // This must stay last because CreateCacheKey reads the fields set above. All of them
            // are readonly, so the key never drifts from them.
            CacheKey = CreateCacheKey();
        }

        public override bool Equals(object obj) {
            if (obj == null)
            {
                return false;
            }

            var ac = obj as CachedAddressSearch;
            if (ac == null)
            {
                return false;
            }

            // Strings compare by value with ==, and two null parts count as equal.
            if (MinimumConfidence == ac.MinimumConfidence
            && Address == ac.Address
            && City == ac.City
            && State == ac.State
            && Zipcode == ac.Zipcode
            && Country == ac.Country
            && MustBeAddress == ac.MustBeAddress) {
                return true;
            }

            return false;
        }

        public bool Equals(CachedAddressSearch c) {
            if (c == null)
            {
                return false;
            }

            if (MinimumConfidence == c.MinimumConfidence
            && Address == c.Address
            && City == c.City
            && State == c.State
            && Zipcode == c.Zipcode
            && Country == c.Country
            && MustBeAddress == c.MustBeAddress) {
                return true;
            }

            return false;
        }

        public override int GetHashCode() {
            // Null parts add 0. Because XOR cancels, equal text in two fields (say City and State
            // both "York") drops out of the hash.
            return MinimumConfidence.GetHashCode()
            ^ (Address?.GetHashCode() ?? 0)
            ^ (City?.GetHashCode() ?? 0)
            ^ (State?.GetHashCode() ?? 0)
            ^ (Zipcode?.GetHashCode() ?? 0)
            ^ (Country?.GetHashCode() ?? 0)
            ^ MustBeAddress.GetHashCode();
        }

        public static bool operator ==(CachedAddressSearch c1, CachedAddressSearch c2) {
            // A null left side equals only null. Otherwise the typed Equals runs and returns false
            // for a null right side.
            if (ReferenceEquals(c1, null)) {
                return ReferenceEquals(c2, null);
            }
            return c1.Equals(c2);
        }

        public static bool operator !=(CachedAddressSearch c1, CachedAddressSearch c2) {
            // Spells out each null pairing so the result is always the negation of ==.
            if (ReferenceEquals(c2, null) && !ReferenceEquals(c1, null))
            {
                return true;
            }
            else if (ReferenceEquals(c1, null) && !ReferenceEquals(c2, null))
            {
                return true;
            }
            else if (ReferenceEquals(c1, null) && ReferenceEquals(c2, null))
            {
                return false;
            }

            return !c1.Equals(c2);
        }
        public int CacheKey {get;}

        public int CreateCacheKey() {
            return GenerateCacheKeyFromInputs(MinimumConfidence, Address, City, State, Zipcode, Country, MustBeAddress);
        }

        /// <summary>
        /// Lets a key be computed from raw inputs without building an entry. It passes the inputs
        /// in the same order as CreateCacheKey, so both agree for equal inputs.
        /// </summary>
        public static int GenerateCacheKeyFromInputs(BingMapsResponseConfidence minimumConfidence, string address, string city, string state, string zipcode,
            string country, bool mustBeAddress) {
            return CacheUtils.GenerateKeyFromAddressSearch(minimumConfidence, address, city, state, zipcode, country, mustBeAddress);
        }
    }
}
