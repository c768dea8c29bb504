/*
 * Saves a test as an encrypted .bak backup in its own subfolder of a TestBackups encrypted folder,
 * with copies of the test's photos, and reads, checks and deletes those backups. A single static
 * instance, built by the static constructor, does the file work through its base class, while all
 * entry points are static. The backup and its subfolder are both named after the test's offline
 * id, which GetFileName also writes back into the test so DeleteTestBackupAsync can find the
 * backup later.
 */
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using LocalStorageAccess;
using Newtonsoft.Json;
using rCloud.Common;
using rCloudMobile.Droid;
using rCloudServiceClient.DataModel;

namespace rCloud.DataManagement
{
    class TestBackupFileManager : EncryptedFileManager<Test>
    {
        static readonly TestBackupFileManager instance;

        const string CLASSNAME = "TestBackupFileManager";

        static TestBackupFileManager()
        {
            instance = new TestBackupFileManager("TestBackups");
        }

        TestBackupFileManager(string folderName) : base(folderName, "bak")
        {
        }

        public static TestBackupFileManager Instance
        {
            get { return instance; }
        }

        static string GetFileName(Test test)
        {
            string fileName = test.GetOfflineId();
            test.OfflineId = fileName;
            return fileName;
        }

        internal static async Task<Test> TryGetTestBackupAsync(string fileName)
        {
            // Passes the offline id for both arguments; saving uses it for the subfolder as well
            // as for the file.
            var data = await Instance.GetDecryptedObjectAsync(fileName, fileName);
            return data.Object;
        }

        internal static async Task<bool> SavedTestBackupExistsAsync(Test test)
        {
            var fileName = GetFileName(test);
            var fileNameWithExtension = $"{fileName}.{EXTENSION}";
            return await Instance.CheckFileExistsAsync(fileNameWithExtension, fileName);
        }

        /// <summary>
        /// Returns true only when the backup was written, decrypts back as valid, and every photo
        /// was copied. With no technician logged in nothing is saved and false comes back. The test
        /// passed in is changed: its date becomes UTC and its OfflineId is set.
        /// </summary>
        internal static async Task<bool> TrySaveTestBackupAsync(Test test)
        {
            // No users are logged in at this time, forget about saving backup
            if (UserDataManager.Instance.CurrentUserTechnician == null)
            {
                return false;
            }

            bool imagesSaved = false;
            bool fileValid = false;

            // Ensure local copy of test date is stored as UTC prior to saving, to maintain consistency with serverside representation.
            test.TestDate = test.TestDate.ToUniversalTime();
            var fileName = GetFileName(test);

            bool savedBackup = false;
            ICrossFolderInfo testFolder = null;

            var folder = await Instance.GetEncryptedFileFolderAsync();
            if (folder != null)
            {
                // Each test gets its own subfolder named after its id, holding the .bak file and
                // the photo copies.
                testFolder = await folder.CreateFolderAsync(fileName);
                if (testFolder != null)
                {
                    savedBackup = await Instance.SaveToEncryptedFileAsync(test, fileName, testFolder);
                }
            }

            if (savedBackup)
            {
                var fileNameWithExtension = $"{fileName}.{EXTENSION}";
                // Reading the file back catches a write that cannot be decrypted before any photos
                // are copied.
                fileValid = await Instance.CheckFileValidAsync(fileNameWithExtension, fileName);
                if (fileValid)
                {
                    if (test.HasPictures && test.ImagePaths != null && test.ImagePaths.Count > 0)
                    {
                        imagesSaved = await SaveTestBackupPhotosAsync(test, testFolder);
                    }
                    else
                    {
                        // No photos to copy counts as success.
                        imagesSaved = true;
                    }
                }
                else
                {
                    // An unreadable backup is logged with the test as JSON and removed, and the
                    // method returns false.
                    var testJson = JsonConvert.SerializeObject(test);
                    App.LogAppExceptionWithData($"{CLASSNAME}.TrySaveTestBackupAsync - File cannot be decrypted. Deleting file.", testJson, false, "");
                    await DeleteTestBackupAsync(test);
                }
            }

            return (imagesSaved && savedBackup && fileValid);
        }

        /// <summary>
        /// Copies every image path into the test folder, then judges success only by counting the
        /// files there. A failed copy is logged and skipped, so it shows up only as a count
        /// mismatch: with three image paths the folder must hold four files.
        /// </summary>
        static async Task<bool> SaveTestBackupPhotosAsync(Test test, ICrossFolderInfo testFolder)
        {
            if((test == null) || (testFolder == null))
            {
                return false;
            }

            bool backupPhotosCorrect = false;
            foreach (var filepath in test.ImagePaths)
            {
                var file = await FileHelpers.TryGetFileFromPathAsync(filepath);
                if (file != null)
                {
                    try
                    {
                        ICrossFileInfo savedFile = await file.CopyAsync(testFolder);
                    }
                    catch (System.Exception ex)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.SaveTestBackupPhotosAsync - Exception: {ex.Message}");
                    }
                }
            }

            if (!string.IsNullOrEmpty(test.Picture))
            {
                // The picture is one of the test's photos, found by its file name.
                var savedTestPicturePath = test.ImagePaths.FirstOrDefault(p => Path.GetFileName(p) == test.Picture);
                // File.Exists is false for a null path, so a Picture that matches no image path is
                // skipped.
                ICrossFileInfo testPicture = File.Exists(savedTestPicturePath) ? await FileHelpers.TryGetFileFromPathAsync(savedTestPicturePath) : null;
                if (testPicture != null)
                {
                    try
                    {
                        await testPicture.CopyAsync(testFolder);
                    }
                    catch (System.Exception ex)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.SaveTestBackupPhotosAsync - Exception: {ex.Message}");
                    }
                }
            }

            // The folder also holds the .bak file, so the count must equal the number of image
            // paths plus one.
            if ((await testFolder.TryGetFilesAsync()).Count == test.ImagePaths.Count + 1)
            {
                backupPhotosCorrect = true;
            }
            else
            {
                backupPhotosCorrect = false;
            }

            return backupPhotosCorrect;
        }

        internal static async Task DeleteTestBackupAsync(Test test)
        {
            // Relies on OfflineId having been set earlier by GetFileName; it does not compute the
            // id itself.
            string fileName = test.OfflineId;
            await Instance.DeleteFileAsync(fileName);
        }
    }
}
