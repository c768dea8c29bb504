/*
 * Maps a string to a Guid by taking its MD5 digest, whose 16 bytes exactly fill a Guid, so equal
 * strings give equal Guids.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SolnoVik
{
    public static class EncryptionHelpers
    {
        #region saltGeneration

        public static Guid StringToGuid(string value)
        {
            byte[] data = Encoding.UTF8.GetBytes(value);

            Guid guid;
            using (MD5 md5 = MD5.Create())
            {
                // Bytes come from Encoding.Default, so non-ASCII input can map differently across
                // platforms.
                byte[] converted = Encoding.Default.GetBytes(value);
                byte[] hash = md5.ComputeHash(converted);
                guid = new Guid(hash);
            }
            return guid;
        }

        #endregion
    }
}
