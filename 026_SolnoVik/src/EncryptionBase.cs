/*
 * Encrypts and decrypts byte arrays with AES, taking both the 256-bit key and the IV from a
 * password and salt via PBKDF2 with 1024 iterations. Both methods derive that material the same
 * way and in the same order, so data encrypted by EncryptAes comes back from DecryptAes only when
 * the same password and salt are given. Derived classes share the static password and salt base
 * strings.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SolnoVik
{
    public class EncryptionBase
    {
        protected static string _password = "PASSWORD_PLACEHOLDER";
        protected static string _saltBase = "SALT_PLACEHOLDER";

        #region fileEncrypt

        protected static byte[] EncryptAes(byte[] data, string password, byte[] salt)
        {
            byte[] encryptedData;
            using (Aes encryptor = Aes.Create())
            {
                using (Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(password, salt, 1024))
                {
                    // Key and IV come from one continuous derivation stream: the first 32 bytes
                    // become the key and the next 16 become the IV. Swapping these two calls
                    // changes both values and breaks decryption of existing data.
                    encryptor.Key = pdb.GetBytes(32);
                    encryptor.IV = pdb.GetBytes(16);
                }
                using (ICryptoTransform transform = encryptor.CreateEncryptor(encryptor.Key, encryptor.IV))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                        {
                            cs.Write(data, 0, data.Length);
                            // Writes the final padded block; without this call the output lacks
                            // its last block. ToArray must run after it.
                            cs.FlushFinalBlock();
                            encryptedData = ms.ToArray();
                        }
                    }
                }
            }
            return encryptedData;
        }



        protected static byte[] DecryptAes(byte[] data, string password, byte[] salt)
        {
            byte[] decryptedData;
            using (Aes encryptor = Aes.Create())
            {
                using (Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(password, salt, 1024))
                {
                    encryptor.Key = pdb.GetBytes(32);
                    encryptor.IV = pdb.GetBytes(16);
                }
                // Must mirror EncryptAes's derivation exactly, or the key and IV differ.
                using (ICryptoTransform transform = encryptor.CreateDecryptor(encryptor.Key, encryptor.IV))
                {
                    using (MemoryStream ms = new MemoryStream(data))
                    {
                        using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Read))
                        {
                            using (MemoryStream msOut = new MemoryStream())
                            {
                                // Reading to the end removes the padding; a wrong password or salt
                                // usually fails here with a CryptographicException.
                                cs.CopyTo(msOut);
                                decryptedData = msOut.ToArray();
                            }
                        }
                    }
                }
            }
            return decryptedData;
        }

        #endregion
    }
}
