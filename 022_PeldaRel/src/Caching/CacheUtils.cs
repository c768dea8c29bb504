/*
 * Derives int cache keys from search inputs. String parts are joined, MD5-hashed as UTF-8, and the
 * first four digest bytes are read as an int. Doubles are combined by XOR of their hash codes, and
 * the location key mixes both methods.
 */
using System;
using System.Text;
using BingMapsVerification;
using System.Security.Cryptography;

namespace PeldaRel.Caching {
    public static class CacheUtils {
        public static int GenerateKeyFromAddress(string address, string city, string state, string zip, string country) {
            return GenerateKeyFromStrings(address, city, state, zip, country);
        }
        public static int GenerateKeyFromAddressSearch(BingMapsResponseConfidence confidence, string address, string city, string state, string zip,
            string country, bool mustBeAddress) {
            return GenerateKeyFromStrings(confidence.Name, address, city, state, zip, country, mustBeAddress.ToString());
        }

        public static int GenerateKeyFromLocationSearch(BingMapsResponseConfidence confidence, bool mustBeAddress, string address, double? lat, double? lon) {
            // mustBeAddress takes part as "True" or "False", as in the address search key.
            var int1 = GenerateKeyFromStrings(confidence.Name, address, mustBeAddress.ToString());
            // A missing coordinate contributes 1, so with both missing, 1 ^ 1 = 0 leaves the
            // string key unchanged.
            var int2 = 1;
            var int3 = 1;
            if (lat.HasValue) {
                int2 = lat.GetHashCode();
            }

            if (lon.HasValue) {
                int3 = lon.GetHashCode();
            }

            return int1 ^ int2 ^ int3;
        }

        public static int GenerateKeyFromStrings(params string[] values) {
            var num = 0;
            // Parts are joined with no separator and null parts count as empty, so ("ab", "c") and
            // ("a", "bc") give the same key.
            var str = string.Concat(values);
            using (MD5 mD5 = MD5.Create()) {
                num =  BitConverter.ToInt32(mD5.ComputeHash(Encoding.UTF8.GetBytes(str)), 0);
            }

            return num;
        }

        public static int GenerateFromDoubles(params double[] values) {
            var num = 0;
            foreach (double db in values) {
                // XOR ignores order and cancels equal values: (x, y) and (y, x) give the same key,
                // (x, x) gives 0, and no values at all give 0.
                num = num ^ db.GetHashCode();
            }

            return num;
        }
    }
}
