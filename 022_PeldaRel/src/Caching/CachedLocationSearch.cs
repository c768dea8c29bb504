/*
 * Caches the locations found by a search on an address and/or a coordinate pair, under a given
 * minimum confidence and address-only flag. Address, latitude and longitude are optional and
 * default to null. Equality and GetHashCode compare the inputs but not Result. CacheKey, set once
 * in the constructor, comes from CacheUtils as an MD5 key of confidence name, address and flag,
 * XORed with the coordinate hashes.
 */
using System;
using System.Collections.Generic;
using BingMapsVerification;
namespace PeldaRel.Caching {

    internal class CachedLocationSearch {
        public readonly string Address;
        public readonly double? Latitude;
        public readonly double? Longitude;
        public readonly BingMapsResponseConfidence MinimumConfidence;
        public readonly List<FoundLocation> Result;
        public readonly bool MustBeAddress;

        public CachedLocationSearch(List<FoundLocation> result, BingMapsResponseConfidence minimumConfidence, bool mustBeAddress, string address = null, double? lat = null, double? lon = null) {
            Result = result;
            MinimumConfidence = minimumConfidence;
            MustBeAddress = mustBeAddress;
            Address = address;
            Latitude = lat;
            Longitude = lon;
            // Must follow the assignments above, because the key reads all the inputs.
            CacheKey = CreateCacheKey();
        }

        public override bool Equals(object obj) {
            if (obj == null)
            {
                return false;
            }

            var ac = obj as CachedLocationSearch;
            if (ac == null)
            {
                return false;
            }

            // Nullable coordinates compare lifted: two nulls match, and a null never matches a
            // value.
            if (MinimumConfidence == ac.MinimumConfidence
            && Address == ac.Address
            && Latitude == ac.Latitude
            && Longitude == ac.Longitude
            && MustBeAddress == ac.MustBeAddress) {
                return true;
            }

            return false;
        }

        public bool Equals(CachedLocationSearch c) {
            if (c == null)
            {
                return false;
            }

            if (MinimumConfidence == c.MinimumConfidence
            && Address == c.Address
            && Latitude == c.Latitude
            && Longitude == c.Longitude
            && MustBeAddress == c.MustBeAddress) {
                return true;
            }

            return false;
        }

        public override int GetHashCode() {
            // A missing coordinate hashes to 0 here but counts as 1 in CacheKey. Either way, equal
            // entries get equal results.
            return MinimumConfidence.GetHashCode()
            ^ (Address?.GetHashCode() ?? 0)
            ^ Latitude.GetHashCode()
            ^ Longitude.GetHashCode()
            ^ MustBeAddress.GetHashCode();
        }

        public static bool operator ==(CachedLocationSearch c1, CachedLocationSearch c2) {
            // Null on the left equals only null. Otherwise the typed Equals runs and returns false
            // for a null right side.
            if (ReferenceEquals(c1, null)) {
                return ReferenceEquals(c2, null);
            }
            return c1.Equals(c2);
        }

        public static bool operator !=(CachedLocationSearch c1, CachedLocationSearch c2) {
            // Handles the three null pairings first so the result always inverts ==.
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
            return GenerateCacheKeyFromInputs(MinimumConfidence, MustBeAddress, Address, Latitude, Longitude);
        }

        /// <summary>
        /// Optional parameters mirror the constructor, and the same inputs yield the same key as
        /// CreateCacheKey. For example, with no coordinates the string key comes back unchanged,
        /// because 1 ^ 1 = 0.
        /// </summary>
        public static int GenerateCacheKeyFromInputs(BingMapsResponseConfidence minimumConfidence, bool mustBeAddress, string address = null, double? lat = null, double? lon = null) {
            return CacheUtils.GenerateKeyFromLocationSearch(minimumConfidence, mustBeAddress, address, lat, lon);
        }
    }
}
