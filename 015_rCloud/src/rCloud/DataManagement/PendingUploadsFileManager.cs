/*
 * Stores tests waiting for upload as encrypted files, using the EncryptedFileManager<Test> base
 * with the folder name "PendingData". PendingUploadTest pairs a Test with its file name and can be
 * built from a raw test, a decrypted file object or a LocalFanTest. SavePendingTest needs a
 * current technician. It converts the test date to UTC, stores the test under its offline id, then
 * reads the file back through the base validity check. Only after that check does it copy the
 * test's images into a per-test folder under the user's photo uploads folder. The static members
 * log and then call the single instance built in the static constructor.
 */
using rCloud.Model;
using rCloudMobile.Droid;
using rCloudServiceClient.DataModel;
using LocalStorageAccess;
using rCloud.Common;
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace rCloud.DataManagement
{
    /// <summary>
    /// Pairs a test with the file name it is stored under, so later loads and deletes can find the
    /// file.
    /// </summary>
    public class PendingUploadTest
    {
        public Test Test { get; set; }

        public string FileName { get; set; }

        public PendingUploadTest(Test test, string fileName)
        {
            Test = test;
            FileName = fileName;
        }

        public PendingUploadTest(DecryptedFileObject<Test> decryptedTestObject)
        {
            Test = decryptedTestObject.Object;
            FileName = decryptedTestObject.FileName;
        }

        public PendingUploadTest(LocalFanTest localFanTest)
        {
            Test = localFanTest.Test;
            FileName = localFanTest.FileName;
        }
    }

    public class PendingUploadsFileManager : EncryptedFileManager<Test>
    {
        /// <summary>
        /// The readonly field is assigned once, in the static constructor below.
        /// </summary>
        static readonly PendingUploadsFileManager instance = null;

        const string CLASSNAME = "PendingUploadsFileManager";

        // Explicit static constructor to tell C# compiler
        // not to mark type as beforefieldinit
        static PendingUploadsFileManager()
        {
            instance = new PendingUploadsFileManager("PendingData");
        }

        PendingUploadsFileManager(string folderName) : base(folderName, "bak") { }

        public static PendingUploadsFileManager Instance => instance;

        #region Static Test File Management Functions

        internal static bool PendingUploadFileFolderExists()
        {
            App.LogDebugMessage($"{CLASSNAME}.CheckPendingUploadFileFolderExistsAsync()");

            return Instance.EncryptedFileFolderExists();
        }

        internal static Task<bool> HasPendingTestUploadsAsync()
        {
            App.LogDebugMessage($"{CLASSNAME}.HasPendingTestUploadsAsync()");

            return Instance.HasFilesAsync();
        }

        internal static async Task<PendingUploadTest> GetPendingTestAsync(PendingUploadTest pendingUploadTest)
        {
            App.LogDebugMessage($"{CLASSNAME}.GetPendingTestAsync(FileName: {pendingUploadTest.FileName})");
            var decryptedTestObject = await Instance.GetDecryptedObjectAsync(pendingUploadTest.FileName, "");

            return new PendingUploadTest(decryptedTestObject);
        }

        internal static async Task<List<PendingUploadTest>> GetTestsPendingInsert()
        {
            App.LogDebugMessage($"{CLASSNAME}.GetTestsPendingInsert()");

            // Builds one wrapper per decrypted object, in the order the base returns them.
            List<PendingUploadTest> results = new List<PendingUploadTest>();
            var decryptedTests = await Instance.GetAllDecryptedObjectsAsync();
            for (int i = 0; i < decryptedTests.Count; i++)
            {
                results.Add(new PendingUploadTest(decryptedTests[i]));
            }
            return results;
        }

        internal static async Task<bool> CheckPendingTestExistsAsync(string offlineId)
        {
            App.LogDebugMessage($"{CLASSNAME}.CheckPendingTestExists(offlineId:{offlineId})");
            // The name is the offline id plus a dot and the base class's EXTENSION constant.
            return await Instance.CheckFileExistsAsync($"{offlineId}.{EXTENSION}");
        }

        async Task<bool> CheckPendingTestFileIsValid(string fileName)
        {
            App.LogDebugMessage($"{CLASSNAME}.CheckPendingTestIsValid(fileName:{fileName})");
            return await CheckFileValidAsync(fileName);
        }
        

        /// <summary>
        /// Returns true only when the file was saved, read back as valid and the images were saved;
        /// with no current technician nothing is written and the result is false.
        /// </summary>
        internal static async Task<bool> SavePendingTest(Test test)
        {
            App.LogDebugMessage($"{CLASSNAME}.SavePendingTest()");
            bool imagesSaved = false;
            bool savedToFile = false;
            bool fileValid = false;

            if (UserDataManager.Instance.CurrentUserTechnician != null)
            {
                // The date is converted before GetOfflineId runs, so the id is computed from the
                // UTC value.
                test.TestDate = test.TestDate.ToUniversalTime();
                string offlineId = test.GetOfflineId();
                test.OfflineId = offlineId;
                PendingUploadTest pendingUploadTest = new PendingUploadTest(test, offlineId);
                savedToFile = await SavePendingTestFileAsync(pendingUploadTest);
                if (savedToFile == true)
                {
                    // Reads the new file back through the base class to confirm it can be
                    // decrypted.
                    fileValid = await Instance.CheckPendingTestFileIsValid(pendingUploadTest.FileName);
                    if (fileValid == true)
                    {
                        if (test.HasPictures == true && test.ImagePaths != null && test.ImagePaths.Count > 0)
                        {
                            imagesSaved = await SavePendingTestPhotosAsync(test);
                        }
                        else
                        {
                            // A test without pictures counts as having its images saved.
                            imagesSaved = true;
                        }
                    }
                    else
                    {
                        // An unreadable file is logged with the test as JSON and deleted, and the
                        // method throws IOException rather than returning false.
                        string testJson = JsonConvert.SerializeObject(test);
                        App.LogAppExceptionWithData($"{CLASSNAME}.SavePendingTest - File cannot be decrypted. Deleting file.", testJson);
                        await DeletePendingTest(pendingUploadTest);
                        throw new IOException("Test data could not be written to the file.");
                    }
                }
            }

            return imagesSaved && savedToFile && fileValid;
        }

        private static async Task<bool> SavePendingTestPhotosAsync(Test test)
        {
            App.LogDebugMessage($"{CLASSNAME}.SavePendingTestPhotos()");
            // Images are filed under the offline id, so without one nothing is copied and the
            // result is false.
            if (string.IsNullOrEmpty(test.OfflineId))
            {
                return false;
            }
            bool imagesSaved = false;
            string uploadsFolderPath = UserDataManager.TryGetUserPhotoUploadsFolderPath();
            var uploadsFolder = await FileHelpers.TryGetFolderFromPathAsync(uploadsFolderPath);
            // If the user's uploads folder cannot be found, no copy is attempted and the result is
            // false.
            if (uploadsFolder != null)
            {
                // Each test gets a subfolder named by its offline id, created when it is missing.
                var testImagesFolder = await FileHelpers.TryGetFolderFromPathAsync(Path.Combine(uploadsFolderPath, test.OfflineId));
                if (testImagesFolder == null)
                {
                    testImagesFolder = await uploadsFolder.TryCreateFolderAsync(test.OfflineId);
                }
                // Source files that cannot be found are skipped, and copy exceptions are only
                // logged; both cases show up in the count check below.
                foreach (string sourceImagePath in test.ImagePaths)
                {
                    var sourceImageFile = await FileHelpers.TryGetFileFromPathAsync(sourceImagePath);
                    if (sourceImageFile != null)
                    {
                        try
                        {
                            await sourceImageFile.CopyAsync(testImagesFolder);
                        }
                        catch (Exception e)
                        {
                            App.LogDebugMessage($"PendingUploadsFileManager.SavePendingTestPhotos - Exception: {e.Message}");
                        }
                    }
                }

                // The summary picture is looked for inside the test's image folder and copied into
                // the uploads folder itself, so it does not change the count below.
                if (!string.IsNullOrEmpty(test.Picture))
                {
                    var summaryPicturePath = Path.Combine(testImagesFolder.Path, test.Picture);
                    ICrossFileInfo summaryPictureFile;
                    if (File.Exists(summaryPicturePath))
                    {
                        summaryPictureFile = await FileHelpers.TryGetFileFromPathAsync(summaryPicturePath);
                    }
                    else
                    {
                        summaryPictureFile = null;
                    }
                    if (summaryPictureFile != null)
                    {
                        try
                        {
                            summaryPictureFile.CopyAsync(uploadsFolder);
                        }
                        catch (Exception e)
                        {
                            App.LogDebugMessage($"PendingUploadsFileManager.SavePendingTestPhotos - Exception: {e.Message}");
                        }
                    }
                }

                var fileCount = (await testImagesFolder.TryGetFilesAsync()).Count;
                // Example: with 3 image paths and one source file missing, the folder holds 2
                // files and the result is false.
                if (fileCount == test.ImagePaths.Count)
                {
                    imagesSaved = true;
                }
                else
                {
                    imagesSaved = false;
                }
            }
            return imagesSaved;
        }

        static async Task<bool> SavePendingTestFileAsync(PendingUploadTest pendingUploadTest)
        {
            if (pendingUploadTest?.Test == null)
            {
                // Thrown both for a null wrapper and for a wrapper whose Test is null.
                throw new ArgumentNullException("pendingUploadTest.Test");
            }
            return await Instance.SaveToEncryptedFileAsync(pendingUploadTest.Test, pendingUploadTest.FileName);
        }

        internal static async Task<bool> DeletePendingTest(PendingUploadTest test)
        {
            App.LogDebugMessage($"{CLASSNAME}.DeletePendingTest(test.FileName:{test.FileName})");
            // Returns the base class's result for deleting the file stored under the wrapper's
            // file name.
            return await Instance.DeleteFileAsync(test.FileName);
        }

        internal static async Task DeleteAllPendingTestsAsync()
        {
            App.LogDebugMessage($"{CLASSNAME}.DeleteAllPendingTestsAsync()");

            await Instance.DeleteAllFilesAsync();
        }
        #endregion
    }
}
