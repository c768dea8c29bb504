/*
 * Wraps one System.IO.FileInfo behind ICrossFileInfo, capturing its name, full path and extension
 * when constructed. Each blocking file operation (copy, delete, text write) runs inside Task.Run
 * so callers can await it. CopyAsync and GetFileFromPathAsync hand back new wrappers, and
 * GetFileFromPathAsync returns null when the path does not exist.
 */
using System;
using System.Threading.Tasks;
using System.IO;

namespace LocalStorageAccess.Droid
{
    public class CrossFileInfo : ICrossFileInfo
    {
        private readonly string _name;

        private FileInfo FileInfo { get; }

        public CrossFileInfo(FileInfo fileInfo)
        {
            FileInfo = fileInfo;

            Name = fileInfo.Name;
            Path = fileInfo.FullName;
            // Splits at the first dot, so "report.tar.gz" gives "report" here, while FileType,
            // taken from FileInfo.Extension, is ".gz". A name with no dot is kept whole.
            var extensionIndex = Name.IndexOf('.');
            _name = extensionIndex >= 0 ? Name.Substring(0, extensionIndex) : Name;
            FileType = fileInfo.Extension;
        }

        public string Name { get; }

        public string Path { get; }

        public string FileType { get; }

        public async Task<ICrossFileInfo> CopyAsync(ICrossFolderInfo destinationFolder, string newFileName = null)
        {
            // Get new file path
            var folderPath = destinationFolder.Path;
            var copyFilePath = "";

            // Check for rename of file copy
            if (newFileName != null)
            {
                // When a new name is given, the copy lands in the destination folder under that name.
                copyFilePath = System.IO.Path.Combine(folderPath, newFileName);
            }
            else
            {
                // Without a new name the copy keeps this file's name. CopyTo is called with
                // overwrite set to true, so an existing file at the target path is replaced.
                copyFilePath = System.IO.Path.Combine(folderPath, Name);
            }

            CrossFileInfo copyFileInfo = null;

            // Copy file
            await Task.Run(() =>
            {
                var newFileInfo = FileInfo.CopyTo(copyFilePath, true);
                // The wrapper describes the new copy, not this file, so the caller gets a handle
                // on the destination path.
                copyFileInfo = new CrossFileInfo(newFileInfo);
                return;
            });

            return copyFileInfo;
        }

        public async Task DeleteAsync()
        {
            await Task.Run(() => FileInfo.Delete());
        }

        public static async Task<ICrossFileInfo> GetFileFromPathAsync(string path)
        {
            CrossFileInfo fileInfo = null;

            await Task.Run(() =>
            {
                // A missing file yields null rather than an exception.
                if (File.Exists(path))
                {
                    var newFileInfo = new FileInfo(path);
                    fileInfo = new CrossFileInfo(newFileInfo);
                }
                return;
            });

            return fileInfo;
        }

        public async Task WriteAllTextAsync(string contents)
        {
            await Task.Run(() =>
            {
                // CreateText creates the file or overwrites an existing one, and disposing the
                // writer flushes the contents to disk.
                using (StreamWriter streamWriter = FileInfo.CreateText())
                {
                    streamWriter.Write(contents);
                }
                return;
            });
        }
    }
}
