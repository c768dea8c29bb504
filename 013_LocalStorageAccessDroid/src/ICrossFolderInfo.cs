using System.Collections.Generic;
using System.Threading.Tasks;

namespace LocalStorageAccess
{
    /// <summary>
    /// A folder in the app's storage.
    /// </summary>
    public interface ICrossFolderInfo
    {
        string Name { get; }

        string Path { get; }

        Task<ICrossFileInfo> CreateFileAsync(string name);

        Task<ICrossFolderInfo> CreateFolderAsync(string name);

        Task<ICrossFileInfo> CreateTextFileAsync(string name, string text);

        Task DeleteAsync();

        Task<ICrossFileInfo> GetFileAsync(string name);

        Task<List<ICrossFileInfo>> GetFilesAsync();

        Task<ICrossFolderInfo> GetFolderAsync(string name);

        Task<List<ICrossFolderInfo>> GetFoldersAsync();
    }
}
