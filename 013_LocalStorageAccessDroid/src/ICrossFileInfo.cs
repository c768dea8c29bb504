using System.Threading.Tasks;

namespace LocalStorageAccess
{
    /// <summary>
    /// A file in the app's storage.
    /// </summary>
    public interface ICrossFileInfo
    {
        string Name { get; }

        string Path { get; }

        string FileType { get; }

        Task<ICrossFileInfo> CopyAsync(ICrossFolderInfo destinationFolder, string newFileName = null);

        Task DeleteAsync();

        Task WriteAllTextAsync(string contents);
    }
}
