/*
 * Resolves files and folders of the cross-platform storage API from plain file-system paths,
 * rooted at the app's personal folder. Each lookup first checks that the path exists and returns
 * null when it does not or when the lookup throws. GetFilesFromPathsAsync applies the file lookup
 * to a list of paths and keeps only those found.
 */
using LocalStorageAccess;
using LocalStorageAccess.Droid;
using rCloudMobile.Droid;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace rCloud.Common
{
    public static class FileHelpers
    {
        /// <summary>
        /// Resolved once when the class is first used; GetLocalStorageFolderAsync opens this same
        /// path each time it is called.
        /// </summary>
        public static readonly string LocalStorageFolderPath = System.Environment.
            GetFolderPath(System.Environment.SpecialFolder.Personal);

        public static async Task<ICrossFolderInfo> GetLocalStorageFolderAsync()
        {
            return await CrossFolderInfo.GetFolderFromPathAsync(LocalStorageFolderPath);
        }

        /// <summary>
        /// Returns found files in input order and skips paths that are missing or fail; an empty
        /// list gives an empty result, while a null list throws at the Count check.
        /// </summary>
        public static async Task<List<ICrossFileInfo>> GetFilesFromPathsAsync(List<string> filePaths)
        {
            List<ICrossFileInfo> files = new List<ICrossFileInfo>();

            if (filePaths.Count > 0)
            {
                foreach (var filePath in filePaths)
                {
                    ICrossFileInfo file;

                    try
                    {
                        file = await TryGetFileFromPathAsync(filePath);
                    }
                    catch (Exception ex)
                    {
                        // Logs the exception and skips the path, so one bad path does not stop the
                        // rest of the list.
                        App.LogAppException(ex, false);
                        file = null;
                    }

                    if (file != null)
                    {
                        files.Add(file);
                    }
                }
            }

            return files;
        }

        /// <summary>
        /// Returns null both when the directory does not exist and when opening it throws, so
        /// callers cannot tell the two cases apart.
        /// </summary>
        public static async Task<ICrossFolderInfo> TryGetFolderFromPathAsync(string path)
        {
            try
            {
                if (System.IO.Directory.Exists(path))
                {
                    return await CrossFolderInfo.GetFolderFromPathAsync(path);
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        public static async Task<ICrossFileInfo> TryGetFileFromPathAsync(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    return await CrossFileInfo.GetFileFromPathAsync(path);
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        public static string GetParentFolderPath(string path)
        {
            // The path must contain a platform separator: with none, LastIndexOf returns -1 and
            // Substring throws. For "/a/b/c.txt" the result is "/a/b", without the trailing
            // separator.
            int last = path.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            return path.Substring(0, last);
        }

        public static string GetFolderPathFromFIlePath(string path)
        {
            return GetParentFolderPath(path);
        }

    }
}
