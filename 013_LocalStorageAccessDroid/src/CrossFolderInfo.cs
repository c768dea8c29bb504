/*
 * Wraps a System.IO.DirectoryInfo behind ICrossFolderInfo and exposes async folder operations:
 * listing and looking up child files and folders, creating files, text files and subfolders, and
 * recursive deletion. Each method runs the blocking directory call inside Task.Run, fills a local
 * variable from the lambda, and returns it after the await, wrapping results as CrossFileInfo or
 * CrossFolderInfo. Lookups by name or by path return null instead of throwing when nothing
 * matches, and listings return an empty list for an empty folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

namespace LocalStorageAccess.Droid
{
    public class CrossFolderInfo : ICrossFolderInfo
    {
        private DirectoryInfo DirectoryInfo { get; }

        public CrossFolderInfo(DirectoryInfo directoryInfo)
        {
            DirectoryInfo = directoryInfo;

            Name = directoryInfo.Name;
            Path = directoryInfo.FullName;
        }

        public string Name { get; }

        public string Path { get; }

        public async Task<ICrossFileInfo> CreateFileAsync(string name)
        {
            CrossFileInfo crossFileInfo = null;

            // Only builds a FileInfo for the combined path; nothing is written to disk here. The
            // file exists only once something such as WriteAllTextAsync creates it.
            var fullPath = System.IO.Path.Combine(Path, name);

            await Task.Run(() =>
            {
                var fileInfo = new FileInfo(fullPath);
                if (fileInfo != null)
                {
                    crossFileInfo =  new CrossFileInfo(fileInfo);
                }
                return;
            });

            return crossFileInfo;
        }

        public async Task<ICrossFolderInfo> CreateFolderAsync(string name)
        {
            CrossFolderInfo crossFolderInfo = null;
            await Task.Run(() =>
            {
                // CreateSubdirectory creates the folder if needed, and returns the existing one
                // without error if it is already there.
                var newDirectoryInfo = DirectoryInfo.CreateSubdirectory(name);
                if (newDirectoryInfo != null)
                {
                    crossFolderInfo = new CrossFolderInfo(newDirectoryInfo);
                }
                return;
            });

            return crossFolderInfo;
        }

        public async Task DeleteAsync()
        {
            // Passing true deletes all files and subfolders as well.
            await Task.Run(() => DirectoryInfo.Delete(true));
        }

        public async Task<ICrossFileInfo> GetFileAsync(string name)
        {
            CrossFileInfo crossFileInfo = null;

            await Task.Run(() =>
            {
                // Searches only the direct children of this folder and matches the name exactly
                // with case-sensitive string equality, so "Notes.txt" does not match "notes.txt".
                var fileInfo = DirectoryInfo.GetFiles().FirstOrDefault(f => f.Name == name);
                if (fileInfo != null)
                {
                    crossFileInfo = new CrossFileInfo(fileInfo);
                }
                return;
            });

            return crossFileInfo;
        }

        public async Task<List<ICrossFileInfo>> GetFilesAsync()
        {
            var crossFiles = new List<ICrossFileInfo>();

            await Task.Run(() =>
            {
                // Lists top-level files only; files inside subfolders are not included.
                var directoryFileInfo = DirectoryInfo.GetFiles();
                foreach (var fileInfo in directoryFileInfo)
                {
                    var crossFileInfo = new CrossFileInfo(fileInfo);
                    crossFiles.Add(crossFileInfo);
                }
                return;
            });

            return crossFiles;
        }

        public async Task<ICrossFolderInfo> GetFolderAsync(string name)
        {
            CrossFolderInfo crossFolderInfo = null;

            await Task.Run(() =>
            {
                // Uses the same direct-child, exact-name lookup as GetFileAsync, returning null
                // when no subfolder matches.
                var directoryInfo = DirectoryInfo.GetDirectories().FirstOrDefault(d => d.Name == name);
                if (directoryInfo != null)
                {
                    crossFolderInfo = new CrossFolderInfo(directoryInfo);
                }
                return;
            });

            return crossFolderInfo;
        }

        public static async Task<ICrossFolderInfo> GetFolderFromPathAsync(string path)
        {
            CrossFolderInfo crossFolderInfo = null;
            DirectoryInfo folder = null;

            await Task.Run(() =>
            {
                // A missing directory yields null rather than an exception.
                if (Directory.Exists(path))
                {
                    folder = new DirectoryInfo(path);
                    crossFolderInfo = new CrossFolderInfo(folder);
                }
                return;
            });

            return crossFolderInfo;
        }

        public async Task<List<ICrossFolderInfo>> GetFoldersAsync()
        {
            var crossDirectories = new List<ICrossFolderInfo>();

            await Task.Run(() =>
            {
                // Lists immediate subfolders only, not nested ones.
                var directories = DirectoryInfo.GetDirectories();
                foreach (var directory in directories)
                {
                    if (directory != null)
                    {
                        var crossDirectory = new CrossFolderInfo(directory);
                        crossDirectories.Add(crossDirectory);
                    }
                }
                return;
            });

            return crossDirectories;
        }

        public async Task<ICrossFileInfo> CreateTextFileAsync(string name, string text)
        {
            CrossFileInfo crossFileInfo = null;

            var fullPath = System.IO.Path.Combine(Path, name);

            // The lambda is async, and Task.Run unwraps the inner task, so the outer await
            // completes only after WriteAllTextAsync finishes. An existing file with this name is
            // overwritten.
            await Task.Run(async () =>
            {
                var fileInfo = new FileInfo(fullPath);
                if (fileInfo != null)
                {
                    crossFileInfo = new CrossFileInfo(fileInfo);
                    await crossFileInfo.WriteAllTextAsync(text);
                }
                return;
            });

            return crossFileInfo;
        }
    }
}
