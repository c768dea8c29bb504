/*
 * Caches current weather conditions fetched for a zip code. The zip code alone decides equality
 * and both hashes. GetHashCode uses the string's own hash, while CacheKey, fixed in the
 * constructor, is the MD5-based key of the zip text.
 */
using System;
using WeatherLookupApi.Model;
using WU = WeatherLookupApi;
namespace PeldaRel.Caching {
    internal class CachedWeatherZipLookup {
        public readonly string Zipcode;
        public readonly CurrentCondition Result;

        public CachedWeatherZipLookup(CurrentCondition result, string zipcode) {
            Result = result;
            Zipcode = zipcode;
            // Assigned after Zipcode because the key is derived from it.
            CacheKey = CreateCacheKey();
        }

        public override bool Equals(object obj) {
            if (obj == null)
            {
                return false;
            }

            var ac = obj as CachedWeatherZipLookup;
            if (ac == null)
            {
                return false;
            }

            // Compares by string value, and a null zip matches only another null.
            if (Zipcode == ac.Zipcode) {
                return true;
            }

            return false;
        }

        public bool Equals(CachedWeatherZipLookup c) {
            if (c == null)
            {
                return false;
            }

            if (Zipcode == c.Zipcode) {
                return true;
            }

            return false;
        }

        public override int GetHashCode() {
            // Zipcode must be non-null here, because it is dereferenced directly and a null would
            // raise NullReferenceException.
            return Zipcode.GetHashCode();
        }

        public static bool operator ==(CachedWeatherZipLookup c1, CachedWeatherZipLookup c2) {
            // Null equals only null; otherwise the typed Equals decides.
            if (ReferenceEquals(c1, null)) {
                return ReferenceEquals(c2, null);
            }
            return c1.Equals(c2);
        }

        public static bool operator !=(CachedWeatherZipLookup c1, CachedWeatherZipLookup c2) {
            // The null pairings are settled first so the result always inverts ==.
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
            return GenerateCacheKeyFromInputs(Zipcode);
        }

        public static int GenerateCacheKeyFromInputs(string zipcode) {
            // Concat treats null as empty, so a null zip and an empty one share a key.
            return CacheUtils.GenerateKeyFromStrings(zipcode);
        }
    }
}
