/*
 * Provides a base for storing objects of one type T as files in a per-user folder. Each file holds
 * the object serialized to JSON with Newtonsoft.Json and then encrypted with StringEncryption, and
 * reading reverses those steps. GetEncryptedFileFolderAsync finds the user's folder, then finds or
 * creates the subclass's named subfolder inside it, and each file operation starts from that
 * folder. Each read, write and delete of a file is wrapped in WaitAsync/Release on a semaphore
 * factory keyed by file name, and single-file operations add the extension to bare names. Failures
 * are logged and turned into default values, false or empty lists instead of being thrown.
 */
using LocalStorageAccess;
using Newtonsoft.Json;
using rCloud.Common;
using rCloud.Model;
using rCloudMobile.Droid;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace rCloud.DataManagement
{
    /// <summary>
    /// Pairs a decrypted object with its file name, and Object is default(T) when the file was
    /// missing or unreadable. From GetDecryptedObjectAsync the name is the one passed in, which may
    /// lack the extension. From GetAllDecryptedObjectsAsync it is the name on disk.
    /// </summary>
    public class DecryptedFileObject<T>
    {
        public T Object { get; set; }
        public string FileName { get; set; }

        public DecryptedFileObject(T obj, string fileName)
        {
            Object = obj;
            FileName = fileName;
        }
    }

    public abstract class EncryptedFileManager<T> : IDisposable
    {
        #region PROTECTED STATIC PROPERTIES
        /// <summary>
        /// Being static in a generic class, one value is shared by every manager with the same T,
        /// and each constructor overwrites it with its own extension.
        /// </summary>
        protected static string EXTENSION { get; set; }
        #endregion

        #region PRIVATE MEMBERS
        private const string CLASSNAME = "EncryptedFileManager";
        /// <summary>
        /// Created with one slot. In this class every WaitAsync is matched by a Release with the
        /// same file name in a finally block.
        /// </summary>
        private readonly ConcurrentSemaphoreFactory _encryptedFileSemaphoreFactory = new ConcurrentSemaphoreFactory(1, 1);
        private readonly string _folderName;
        private bool disposedValue;
        #endregion

        #region CONSTRUCTORS
        public EncryptedFileManager(string folderName, string extension)
        {
            _folderName = folderName;
            EXTENSION = extension;
        }
        #endregion

        #region PROTECTED METHODS
        /// <summary>
        /// Returns null when no user folder path is known or that folder cannot be opened.
        /// Otherwise it returns the subclass's subfolder and creates it if absent, so even
        /// read-only callers can create an empty folder. For example, user path P and folder name
        /// SavedState give P/SavedState.
        /// </summary>
        protected async Task<ICrossFolderInfo> GetEncryptedFileFolderAsync()
        {
            App.LogDebugMessage($"EncryptedFileManager.GetEncryptedFileFolderAsync()");
            ICrossFolderInfo encryptedFolder = null;
            string userFolderPath = UserDataManager.TryGetUserFolderPath();

            if (!string.IsNullOrEmpty(userFolderPath))
            {
                ICrossFolderInfo userFolder = await FileHelpers.TryGetFolderFromPathAsync(userFolderPath);
                if (userFolder != null)
                {
                    App.LogDebugMessage($"EncryptedFileManager.GetEncryptedFileFolderAsync - userFolder found");
                    string encryptedFolderPath = Path.Combine(userFolderPath, _folderName);
                    App.LogDebugMessage($"EncryptedFileManager.GetEncryptedFileFolderAsync - encryptedFolderPath path: '{encryptedFolderPath}'");
                    encryptedFolder = await FileHelpers.TryGetFolderFromPathAsync(encryptedFolderPath);
                    if (encryptedFolder == null)
                    {
                        App.LogDebugMessage($"EncryptedFileManager.GetEncryptedFileFolderAsync - encryptedFolder not found, attempting to create folder: '{encryptedFolderPath}'");
                        encryptedFolder = await userFolder.TryCreateFolderAsync(_folderName);
                    }
                }
                App.LogDebugMessage($"EncryptedFileManager.GetEncryptedFileFolderAsync - Finished: encryptedFolder ('{encryptedFolder?.Path}') found");
                return encryptedFolder;
            }
            App.LogDebugMessage($"EncryptedFileManager.GetEncryptedFileFolderAsync - Finished: encryptedFolder not found");
            return null;
        }
        /// <summary>
        /// Checks the same path synchronously but never creates the folder, unlike
        /// GetEncryptedFileFolderAsync.
        /// </summary>
        protected bool EncryptedFileFolderExists()
        {
            App.LogDebugMessage($"EncryptedFileManager.EncryptedFileFolderExistsAsync()");

            string userFolderPath = UserDataManager.TryGetUserFolderPath();

            return (!string.IsNullOrEmpty(userFolderPath) && Directory.Exists(Path.Combine(userFolderPath, _folderName)));
        }

        /// <summary>
        /// False when no technician is signed in or the folder cannot be obtained. Otherwise true
        /// if TryGetFilesAsync lists anything in it.
        /// </summary>
        protected async Task<bool> HasFilesAsync()
        {
            App.LogDebugMessage($"EncryptedFileManager.HasFilesAsync()");
            if (UserDataManager.Instance.CurrentUserTechnician != null)
            {
                ICrossFolderInfo encryptedFolder = await GetEncryptedFileFolderAsync();
                if (encryptedFolder != null)
                {
                    var fileList = await encryptedFolder.TryGetFilesAsync();
                    return (fileList.Count > 0);
                }
            }
            return false;
        }

        /// <summary>
        /// Object is default(T) unless a technician is signed in, the folder and file exist, and
        /// decryption and deserialization succeed.
        /// </summary>
        protected async Task<DecryptedFileObject<T>> GetDecryptedObjectAsync(string fileName, string subFolderName = "")
        {
            App.LogDebugMessage($"EncryptedFileManager.GetDecryptedObjectAsync(fileName: {fileName})");
            T result = default(T);

            if (UserDataManager.Instance.CurrentUserTechnician != null)
            {
                ICrossFolderInfo folder = await GetEncryptedFileFolderAsync();
                if (folder == null)
                {
                    App.LogDebugMessage($"EncryptedFileManager.GetDecryptedObjectAsync - Couldn't get encrypted files folder.");
                    return new DecryptedFileObject<T>(result, fileName);
                }

                await _encryptedFileSemaphoreFactory.WaitAsync(fileName);
                try
                {
                    string fullFileName = string.Empty;
                    // With EXTENSION "dat", "appstate" becomes "appstate.dat" while "appstate.dat"
                    // stays as it is. The test is a substring match anywhere in the name, not a
                    // suffix check.
                    if (!fileName.Contains("." + EXTENSION))
                    {
                        fullFileName = fileName + "." + EXTENSION;
                    }
                    else
                    {
                        fullFileName = fileName;
                    }
                    string filePath = string.Empty;
                    if (!string.IsNullOrEmpty(subFolderName))
                        filePath = Path.Combine(folder.Path, subFolderName, fullFileName);
                    else
                        filePath = Path.Combine(folder.Path, fullFileName);

                    if (!File.Exists(filePath))
                    {
                        App.LogDebugMessage($"EncryptedFileManager.GetDecryptedObjectAsync - Couldn't find encrypted file.");
                        // Returning from inside the try still runs the finally, so the per-file
                        // semaphore is released.
                        return new DecryptedFileObject<T>(result, fileName);
                    }

                    var encryptedJson = File.ReadAllText(filePath);
                    // Decrypting comes first and JSON parsing second, the reverse of the order
                    // SaveToEncryptedFileAsync uses.
                    result = JsonConvert.DeserializeObject<T>(StringEncryption.DecryptString(encryptedJson));
                }
                catch (Exception ex)
                {
                    App.LogDebugMessage($"EncryptedFileManager.GetDecryptedObjectAsync - Exception reading file: {ex.Message} - Returning default.");
                    result = default(T);
                }
                finally
                {
                    _encryptedFileSemaphoreFactory.Release(fileName);
                }
            }
            return new DecryptedFileObject<T>(result, fileName);
        }

        /// <summary>
        /// Reads every listed file, holding each file's lock in turn. One entry is added per file
        /// even when it could not be read, so an entry with a default Object marks a bad file.
        /// </summary>
        protected async Task<List<DecryptedFileObject<T>>> GetAllDecryptedObjectsAsync()
        {
            App.LogDebugMessage($"EncryptedFileManager.GetAllDecryptedObjectsAsync()");
            List<DecryptedFileObject<T>> results = new List<DecryptedFileObject<T>>();

            if (UserDataManager.Instance.CurrentUserTechnician != null)
            {
                ICrossFolderInfo encryptedFolder = await GetEncryptedFileFolderAsync();
                if (encryptedFolder == null)
                {
                    App.LogDebugMessage($"EncryptedFileManager.GetAllDecryptedObjectsAsync - Couldn't get encrypted folder.");
                    return results;
                }

                try
                {
                    var fileList = await encryptedFolder.TryGetFilesAsync();

                    foreach (ICrossFileInfo file in fileList)
                    {
                        string json = "";
                        string serializedTest = "";
                        string fileName = file.Name;
                        T item = default(T);
                        await _encryptedFileSemaphoreFactory.WaitAsync(fileName);

                        try
                        {
                            json = File.ReadAllText(Path.Combine(encryptedFolder.Path, fileName));

                            // Empty file text skips decryption, and empty decrypted text skips
                            // parsing, so both cases leave item as default(T).
                            if (!string.IsNullOrEmpty(json))
                                serializedTest = StringEncryption.DecryptString(json);
                            if (!string.IsNullOrEmpty(serializedTest))
                                item = JsonConvert.DeserializeObject<T>(serializedTest);
                        }
                        catch (Exception ex)
                        {
                            App.LogDebugMessage($"EncryptedFileManager.GetAllDecryptedObjectsAsync - EXCEPTION reading file: {ex.Message}.");
                        }
                        finally
                        {
                            _encryptedFileSemaphoreFactory.Release(fileName);
                        }
                        // This runs after the finally, so a failed read still produces an entry
                        // under the on-disk name.
                        results.Add(new DecryptedFileObject<T>(item, fileName));
                        item = default(T);
                    }
                }
                catch (Exception ex)
                {
                    App.LogDebugMessage($"EncryptedFileManager.GetAllDecryptedObjectsAsync Exception caught: {ex.Message} - Returning empty list.");
                    // A failure outside a single file's read, such as listing the folder, throws
                    // away any entries already gathered.
                    results = new List<DecryptedFileObject<T>>();
                }
            }
            return results;
        }

        /// <summary>
        /// Uses fullFileName exactly as given, adding no extension, and skips the technician check
        /// that the read methods make. The folder lookup can still create the encrypted folder.
        /// </summary>
        protected async Task<bool> CheckFileExistsAsync(string fullFileName, string subFolderName = "")
        {
            App.LogDebugMessage($"EncryptedFileManager.CheckFileExistsAsync(fileName:{fullFileName}) - Started.");

            ICrossFolderInfo folder;
            if (!string.IsNullOrEmpty(subFolderName))
            {
                ICrossFolderInfo encryptedFolder = await GetEncryptedFileFolderAsync();
                // With a subfolder, a missing encrypted folder and a missing subfolder both lead
                // to false.
                folder = encryptedFolder == null ? null : await encryptedFolder.TryGetFolderAsync(subFolderName);
            }
            else
                folder = await GetEncryptedFileFolderAsync();
            if (folder == null)
            {
                App.LogDebugMessage($"EncryptedFileManager.CheckFileExistsAsync - Couldn't get encrypted file folder. Returning false.");
                return false;
            }

            bool result = folder.FileExists(fullFileName);
            App.LogDebugMessage($"{CLASSNAME}.CheckFileExistsAsync(fileName:{fullFileName}) - Returning {result}.");
            return result;
        }

        /// <summary>
        /// True only when the file decrypts to something other than default(T), which means
        /// non-null for reference types. A missing, unreadable or undecryptable file gives false.
        /// </summary>
        protected async Task<bool> CheckFileValidAsync(string fullFileName, string subFolderName = "")
        {
            App.LogDebugMessage($"EncryptedFileManager.CheckFileValidAsync(fileName:{fullFileName}) - Started.");

            DecryptedFileObject<T> decryptedObj = await GetDecryptedObjectAsync(fullFileName, subFolderName);

            bool result = !EqualityComparer<T>.Default.Equals(decryptedObj.Object, default(T));
            App.LogDebugMessage($"{CLASSNAME}.CheckFileValidAsync(fileName:{fullFileName}) - Returning {result}.");
            return result;
        }

        /// <summary>
        /// Writes to targetFolder when one is given and to the user's encrypted folder otherwise,
        /// overwriting any existing file, with no technician check. Returns false when the folder
        /// is null or not on disk, or when serialization, encryption or the write throws.
        /// </summary>
        protected async Task<bool> SaveToEncryptedFileAsync(T item, string fileName, ICrossFolderInfo targetFolder = null)
        {
            bool saveSuccessful = false;
            ICrossFolderInfo destinationFolder;

            if (targetFolder != null)
            {
                destinationFolder = targetFolder;
            }
            else
            {
                destinationFolder = await GetEncryptedFileFolderAsync();
            }

            if (destinationFolder == null || !Directory.Exists(destinationFolder.Path))
            {
                App.LogDebugMessage($"EncryptedFileManager.SaveToEncryptedFileAsync - Couldn't get folder.");
                return false;
            }

            await _encryptedFileSemaphoreFactory.WaitAsync(fileName);
            try
            {
                // Serialization and encryption run inside the file lock, and the finally still
                // releases the lock if either of them throws.
                string encryptedString = StringEncryption.EncryptString(JsonConvert.SerializeObject(item));

                string fullFileName = string.Empty;
                if (!fileName.Contains("." + EXTENSION))
                {
                    fullFileName = fileName + "." + EXTENSION;
                }
                else
                {
                    fullFileName = fileName;
                }

                File.WriteAllText(Path.Combine(destinationFolder.Path, fullFileName), encryptedString);
                saveSuccessful = true;
            }
            catch (Exception ex)
            {
                App.LogAppException(ex, false);
                saveSuccessful = false;
            }
            finally
            {
                _encryptedFileSemaphoreFactory.Release(fileName);
            }
            return saveSuccessful;
        }

        /// <summary>
        /// True when the file is gone afterwards, including when it never existed. False when the
        /// folder cannot be obtained, the file still resolves after deletion, or an exception is
        /// thrown.
        /// </summary>
        protected async Task<bool> DeleteFileAsync(string fileName)
        {
            App.LogDebugMessage($"EncryptedFileManager.DeleteFileAsync(fileName:{fileName})");
            bool wasSuccessful = false;

            ICrossFolderInfo folder = await GetEncryptedFileFolderAsync();
            if (folder == null)
            {
                App.LogDebugMessage($"EncryptedFileManager.DeleteFileAsync - Couldn't get folder.");
                return false;
            }

            await _encryptedFileSemaphoreFactory.WaitAsync(fileName);
            try
            {
                string fullFileName = string.Empty;
                if (!fileName.Contains("." + EXTENSION))
                {
                    fullFileName = fileName + "." + EXTENSION;
                }
                else
                {
                    fullFileName = fileName;
                }

                string filePath = Path.Combine(folder.Path, fullFileName);
                ICrossFileInfo file = await FileHelpers.TryGetFileFromPathAsync(filePath);

                if (file != null)
                {
                    await file.DeleteAsync();
                    // The path is looked up again so that success means the file is really absent,
                    // not just that DeleteAsync returned.
                    var postDeleteCheck = await FileHelpers.TryGetFileFromPathAsync(filePath);
                    wasSuccessful = (postDeleteCheck == null);
                }
                else
                {
                    wasSuccessful = true;
                }
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"EncryptedFileManager.DeleteFileAsync - Exception: {ex.Message}");
                wasSuccessful = false;
            }
            finally
            {
                _encryptedFileSemaphoreFactory.Release(fileName);
            }
            return wasSuccessful;
        }

        /// <summary>
        /// Deletes each listed file under its own lock. A failure is logged and the loop moves on,
        /// and nothing reports which files remain.
        /// </summary>
        protected async Task DeleteAllFilesAsync()
        {
            App.LogDebugMessage($"EncryptedFileManager.DeleteAllFilesAsync()");

            ICrossFolderInfo folder = await GetEncryptedFileFolderAsync();
            if (folder == null)
            {
                App.LogDebugMessage($"EncryptedFileManager.DeleteAllFilesAsync - Couldn't get folder.");
                return;
            }
            var fileList = await folder.TryGetFilesAsync();

            foreach (ICrossFileInfo file in fileList)
            {
                var fileName = file.Name;
                await _encryptedFileSemaphoreFactory.WaitAsync(fileName);
                try
                {
                    await file.DeleteAsync();
                }
                catch (Exception ex)
                {
                    App.LogDebugMessage($"EncryptedFileManager.DeleteAllFilesAsync - EXCEPTION deleting file: {ex.Message}");
                }
                finally
                {
                    _encryptedFileSemaphoreFactory.Release(fileName);
                }
            }
            return;
        }
        #endregion

        #region IDISPOSABLE IMPLEMENTATION
        /// <summary>
        /// Disposes the semaphore factory at most once, and later calls do nothing. When disposing
        /// is false, only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _encryptedFileSemaphoreFactory.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
