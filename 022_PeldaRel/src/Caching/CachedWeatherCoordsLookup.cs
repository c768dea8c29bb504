/*
 * Caches current weather conditions fetched for a latitude and longitude. Equality requires both
 * coordinates to match exactly. CacheKey, fixed in the constructor, is the XOR of the two
 * coordinate hash codes, the same value GetHashCode returns.
 */
using System;
using WeatherLookupApi.Model;
using WU = WeatherLookupApi;
namespace PeldaRel.Caching {
    internal class CachedWeatherCoordsLookup {
        public readonly double Latitude;
        public readonly double Longitude;
        public readonly CurrentCondition Result;

        public CachedWeatherCoordsLookup(CurrentCondition result, double lat, double lon) {
            Result = result;
            Latitude = lat;
            Longitude = lon;
            // Set after the coordinates, which it reads.
            CacheKey = CreateCacheKey();
        }

        public override bool Equals(object obj) {
            if (obj == null)
            {
                return false;
            }

            var ac = obj as CachedWeatherCoordsLookup;
            if (ac == null)
            {
                return false;
            }

            // Exact double comparison, so 40.0 and 40.0000001 are different entries.
            if (Latitude == ac.Latitude
            && Longitude == ac.Longitude) {
                return true;
            }

            return false;
        }

        public bool Equals(CachedWeatherCoordsLookup c) {
            if (c == null)
            {
                return false;
            }

            if (Latitude == c.Latitude
            && Longitude == c.Longitude) {
                return true;
            }

            return false;
        }

        public override int GetHashCode() {
            // XOR of the coordinate hashes, so swapping them gives the same value: (10, 20) and
            // (20, 10) hash alike even though they are not equal.
            return Latitude.GetHashCode()
            ^ Longitude.GetHashCode();
        }
        public static bool operator ==(CachedWeatherCoordsLookup c1, CachedWeatherCoordsLookup c2) {
            // Null equals only null; otherwise the typed Equals decides.
            if (ReferenceEquals(c1, null)) {
                return ReferenceEquals(c2, null);
            }
            return c1.Equals(c2);
        }

        public static bool operator !=(CachedWeatherCoordsLookup c1, CachedWeatherCoordsLookup c2) {
            // Each null pairing is resolved first so the result is the inverse of ==.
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
        public int CacheKey { get; }

        public int CreateCacheKey() {
            return GenerateCacheKeyFromInputs(Latitude, Longitude);
        }

        /// <summary>
        /// Builds the same key as CreateCacheKey from raw coordinates, without needing an entry.
        /// </summary>
        public static int GenerateCacheKeyFromInputs(double lat, double lon) {
            return CacheUtils.GenerateFromDoubles(lat, lon);
        }
    }
}
