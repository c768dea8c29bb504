/*
 * Encrypts a string into Base64 AES ciphertext of its UTF-8 bytes and reverses it with the same
 * inherited password and salt. Blank or whitespace-only input returns "" in both directions, so
 * whitespace-only text does not survive a round trip.
 */
using System;
using System.Text;
using SolnoVik;

namespace rCloud.Common
{
    public class StringEncryption : EncryptionBase
    {
        internal static string EncryptString(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }
            return Convert.ToBase64String(EncryptAes(Encoding.UTF8.GetBytes(text), _password, System.Text.Encoding.UTF8.GetBytes(_saltBase)));
        }

        internal static string DecryptString(string encryptedText)
        {
            if (string.IsNullOrWhiteSpace(encryptedText))
            {
                return "";
            }
            var bytes = DecryptAes(Convert.FromBase64String(encryptedText), _password, Encoding.UTF8.GetBytes(_saltBase));
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
