/*
 * Caches a structured-address location response, keyed by its five address parts. Equality and
 * GetHashCode compare those parts only, never Result. CacheKey is fixed in the constructor as the
 * MD5-based address key from CacheUtils, and unlike the address search entry, no confidence or
 * flag takes part.
 */
using System;
namespace PeldaRel.Caching {
    using BingMapsVerification;
    internal class CachedBingMapsStructuredAddressRequest {
        public readonly string Address;
        public readonly string City;
        public readonly string State;
        public readonly string Zipcode;
        public readonly string Country;
        public readonly BingMapsLocationResponse Result;

        public CachedBingMapsStructuredAddressRequest(BingMapsLocationResponse result, string address, string city, string state, string zipcode, string country) {
            Result = result;
            Address = address;
            City = city;
            State = state;
            Zipcode = zipcode;
            Country = country;
            // Set last, since CreateCacheKey reads the address parts assigned above.
            CacheKey = CreateCacheKey();
        }

        public override bool Equals(object obj) {
            if (obj == null)
            {
                return false;
            }

            var ac = obj as CachedBingMapsStructuredAddressRequest;
            if (ac == null)
            {
                return false;
            }

            // Each part compares by string value, and null matches only null.
            if (Address == ac.Address
            && City == ac.City
            && State == ac.State
            && Zipcode == ac.Zipcode
            && Country == ac.Country) {
                return true;
            }

            return false;
        }

        public bool Equals(CachedBingMapsStructuredAddressRequest c) {
            if (c == null)
            {
                return false;
            }

            if (Address == c.Address
            && City == c.City
            && State == c.State
            && Zipcode == c.Zipcode
            && Country == c.Country) {
                return true;
            }

            return false;
        }

        public override int GetHashCode() {
            // Null parts contribute 0 to the XOR, so an all-null request hashes to 0.
            return (Address?.GetHashCode() ?? 0)
            ^ (City?.GetHashCode() ?? 0)
            ^ (State?.GetHashCode() ?? 0)
            ^ (Zipcode?.GetHashCode() ?? 0)
            ^ (Country?.GetHashCode() ?? 0);
        }
        public static bool operator ==(CachedBingMapsStructuredAddressRequest c1, CachedBingMapsStructuredAddressRequest c2) {
            // Null on the left equals only null. Any other case goes to the typed Equals, which
            // rejects a null right side.
            if (ReferenceEquals(c1, null)) {
                return ReferenceEquals(c2, null);
            }

            return c1.Equals(c2);
        }

        public static bool operator !=(CachedBingMapsStructuredAddressRequest c1, CachedBingMapsStructuredAddressRequest c2) {
            // Covers each null pairing explicitly so the answer is always the opposite of ==.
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
        /// <summary>
        /// Computed once, and the parts are readonly, so it stays consistent with them.
        /// </summary>
        public int CacheKey { get; }

        public int CreateCacheKey() {
            return GenerateCacheKeyFromInputs(Address, City, State, Zipcode, Country);
        }

        /// <summary>
        /// Produces the same key as CreateCacheKey for equal inputs, so a key can be made before
        /// any entry exists.
        /// </summary>
        public static int GenerateCacheKeyFromInputs(string address, string city, string state, string zipcode, string country) {
            return CacheUtils.GenerateKeyFromAddress(address, city, state, zipcode, country);
        }
    }
}
