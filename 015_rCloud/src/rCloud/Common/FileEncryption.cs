/*
 * Encrypts or decrypts a file in place. Each method reads the whole file into memory, runs
 * EncryptAes or DecryptAes with the inherited _password and the UTF-8 bytes of _saltBase, and
 * writes the result back to the same path. Both return false for a missing file or a caught
 * exception and true otherwise, even for an empty file or an empty cipher result, which leave the
 * file untouched. A failed encryption leaves or restores the plaintext, while a failed decryption
 * deletes the file.
 */
using SolnoVik;
using System;
using System.IO;
using System.Threading.Tasks;

namespace rCloud.Common
{
    /// <summary>
    /// Both methods pass the same _password and salt bytes, so DecryptFileAsync reads a file back
    /// with the same key material used to encrypt it.
    /// </summary>
    public class FileEncryption : EncryptionBase
    {
        private const string CLASSNAME = nameof(FileEncryption);

        public static async Task<bool> EncryptFileAsync(string filePath)
        {
            rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(EncryptFileAsync)}({filePath}) started");
            // A missing file returns false before the finishing log line is written.
            if (!File.Exists(filePath))
            {
                return false;
            }
            var result = true;
            byte[] fileStreamBytes = null;
            var writeStarted = false;
            try
            {
                using (var readStream = File.OpenRead(filePath))
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(EncryptFileAsync)} - readStream created");
                    using (var streamReader = new StreamReader(readStream))
                    {
                        rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(EncryptFileAsync)} - streamReader created");
                        using (var memStream = new MemoryStream())
                        {
                            rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(EncryptFileAsync)} - memStream created");
                            // Copying the StreamReader's BaseStream moves the raw bytes without
                            // any text decoding, so binary content is kept intact.
                            streamReader.BaseStream.CopyTo(memStream);
                            fileStreamBytes = memStream.ToArray();
                        }
                    }
                }
            } catch (Exception ex)
            {
                // A read failure is logged. The bytes stay null, nothing is written, and the
                // method returns false.
                rCloudMobile.Droid.App.LogAppException(ex, false);
                result = false;
            }

            try
            {
                // A zero-byte file skips encryption and writing, so the method returns true and
                // the file is unchanged.
                if ((fileStreamBytes != null) && (fileStreamBytes.Length > 0))
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.{nameof(EncryptFileAsync)} - {nameof(fileStreamBytes)}.Length = {fileStreamBytes.Length}");

                    var encryptedBytes = EncryptAes(fileStreamBytes, _password, System.Text.Encoding.UTF8.GetBytes(_saltBase));


                    // A null or empty cipher result also writes nothing and leaves the result
                    // true.
                    if ((encryptedBytes != null) && (encryptedBytes.Length > 0))
                    {
                        rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.{nameof(EncryptFileAsync)} - {nameof(encryptedBytes)}.Length = {encryptedBytes.Length}");

                        // File.OpenWrite does not truncate: the new bytes overwrite from position
                        // 0, and any longer old content stays past them, unlike File.Create in
                        // DecryptFileAsync.
                        using (var writeStream = File.OpenWrite(filePath))
                        {
                            rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(EncryptFileAsync)} - writeStream created");

                            // This flag is set before the first write, so the catch block knows
                            // the file may already be partly overwritten.
                            writeStarted = true;
                            await writeStream.WriteAsync(encryptedBytes, 0, encryptedBytes.Length);
                            await writeStream.FlushAsync();

                            rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(EncryptFileAsync)} - wrote bytes to " + filePath);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(EncryptFileAsync)} - Exception: " + ex.Message);
                // An encryption or write failure keeps the original: a file the write had begun to
                // overwrite gets its plaintext bytes back, so the caller still has its data.
                if (writeStarted)
                {
                    File.WriteAllBytes(filePath, fileStreamBytes);
                }
                result = false;
            }

            rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.{nameof(EncryptFileAsync)} - finished. Result: {result}");

            return result;
        }

        /// <summary>
        /// Unlike EncryptFileAsync, a single try block covers the read, the decryption and the
        /// write, so an exception in any of these steps deletes the file and returns false.
        /// </summary>
        public static async Task<bool> DecryptFileAsync(string filePath)
        {
            rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(DecryptFileAsync)}({filePath}) started");
            if (!File.Exists(filePath))
            {
                return false;
            }
            var result = true;
            byte[] fileStreamBytes = null;
            try
            {
                using (var readStream = File.OpenRead(filePath))
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(DecryptFileAsync)} - readStream created");
                    using (var streamReader = new StreamReader(readStream))
                    {
                        rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(DecryptFileAsync)} - streamReader created");
                        using (var memStream = new MemoryStream())
                        {
                            rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(DecryptFileAsync)} - memStream created");
                            streamReader.BaseStream.CopyTo(memStream);
                            fileStreamBytes = memStream.ToArray();
                        }
                    }
                }

                // An empty file is left as it is and counts as success.
                if ((fileStreamBytes != null) && (fileStreamBytes.Length > 0))
                {
                    rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.{nameof(DecryptFileAsync)} - {nameof(fileStreamBytes)} length = " + fileStreamBytes.Length);

                    var decryptedBytes = DecryptAes(fileStreamBytes, _password, System.Text.Encoding.UTF8.GetBytes(_saltBase));

                    // A null or empty plaintext writes nothing and keeps the encrypted file.
                    if ((decryptedBytes != null) && (decryptedBytes.Length > 0))
                    {
                        rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.{nameof(DecryptFileAsync)} - {nameof(decryptedBytes)} length = " + decryptedBytes.Length);

                        // File.Create truncates the file, so a shorter plaintext leaves none of
                        // the ciphertext behind.
                        using (var writeStream = File.Create(filePath))
                        {
                            rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(DecryptFileAsync)} - writeStream created");

                            await writeStream.WriteAsync(decryptedBytes, 0, decryptedBytes.Length);
                            await writeStream.FlushAsync();

                            rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(DecryptFileAsync)} - wrote bytes to " + filePath);
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                rCloudMobile.Droid.App.LogDebugMessage($"{nameof(FileEncryption)}.{nameof(DecryptFileAsync)} - Exception: " + ex.Message);
                // The file is deleted whichever step failed, so a caller that gets false from this
                // branch must expect filePath to be gone.
                File.Delete(filePath);
                result = false;
            }

            rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.{nameof(DecryptFileAsync)} - finished. Result: {result}");

            return result;
        }
    }
}
