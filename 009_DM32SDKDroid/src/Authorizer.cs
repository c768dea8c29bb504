/*
 * Checks an API key pair: the first entry is combined with a secret taken from the project
 * resources and hashed, and the result must equal the second entry exactly. CheckKey drives the
 * chain, GenerateAPIUnlockKey supplies the secret, and ComputeKeyHash hashes the UTF-8 input bytes
 * followed by the secret bytes with SHA-384 and returns the digest as Base64.
 */
using DM32SDK.Droid.Properties;
using System;
using System.Security.Cryptography;
using System.Text;

namespace DM32SDK.Droid
{
    internal static class Authorizer
    {
        public static bool CheckKey(string[] apiKey)
        {
            // An array with fewer than two entries throws IndexOutOfRangeException here instead of
            // returning false.
            string apiMake = apiKey[0];
            string unlockKey = apiKey[1];

            string apiKeyComputed = GenerateAPIUnlockKey(apiMake);

            // The comparison is ordinal and case-sensitive, so the supplied key must match the
            // Base64 text exactly.
            return unlockKey == apiKeyComputed;
        }

        private static string GenerateAPIUnlockKey(string unlockKey)
        {
            return ComputeKeyHash(unlockKey, Resources.SecretKeyHash);
        }

        private static string ComputeKeyHash(string input, string secretKey)
        {
            HashAlgorithm hashAlgorithm = new SHA384Managed();
            var inputBytes = Encoding.UTF8.GetBytes(input);
            var secretKeyBytes = new byte[inputBytes.Length + secretKey.Length];
            var saltedSecretKey = Encoding.UTF8.GetBytes(secretKey);
            for (int i = 0; i < inputBytes.Length; i++)
            {
                secretKeyBytes[i] = inputBytes[i];
            }

            for (int i = 0; i < secretKey.Length; i++)
            {
                secretKeyBytes[inputBytes.Length + i] = saltedSecretKey[i];
            }

            return Convert.ToBase64String(hashAlgorithm.ComputeHash(secretKeyBytes));
        }
    }
}
