/*
 * Saves, loads, checks and deletes one encrypted app-state snapshot for the signed-in user. The
 * snapshot is stored as "appstate" with the extension "dat" in a "SavedState" folder under that
 * user's folder. Every static method goes through the single Instance, and its static constructor
 * runs before any of them, so the base class has set the shared extension before it is used. Reads
 * and writes take the base class's per-file lock, and a read with no user, folder or file yields
 * null.
 */
using System.Threading.Tasks;
using rCloud.Common;
using rCloud.Model;
using rCloudMobile.Droid;

namespace rCloud.DataManagement
{
    public class AppStateFileManager : EncryptedFileManager<SerializedAppState>
    {
        #region PRIVATE MEMBERS
        /// <summary>
        /// Created once by the static constructor, and every static helper below routes through it.
        /// </summary>
        private static readonly AppStateFileManager instance = null;
        private const string CLASSNAME = "AppStateFileManager";
        private const string FILENAME = "appstate";
        #endregion

        #region CONSTRUCTORS
        static AppStateFileManager()
        {
            instance = new AppStateFileManager("SavedState");
        }

        private AppStateFileManager(string folderName) : base(folderName, "dat")
        { }
        #endregion

        #region PUBLIC PROPERTIES
        public static AppStateFileManager Instance
        {
            get { return instance; }
        }
        #endregion

        #region INTERNAL METHODS
        internal static async Task<SerializedAppState> TryGetAppStateAsync()
        {
            App.LogDebugMessage($"AppStateFileManager.TryGetAppStateAsync - Started.");

            // Null comes back when no technician is signed in, the folder or file is missing, or
            // decryption or JSON parsing fails. The base adds ".dat" to the bare name, so this
            // reads appstate.dat.
            SerializedAppState currentState = (await Instance.GetDecryptedObjectAsync(FILENAME)).Object;

            if (currentState == null)
            {
                App.LogDebugMessage($"AppStateFileManager.TryGetAppStateAsync - GetDecryptedObjectAsync returned null. Returning null.");
            }
            else
            {
                App.LogDebugMessage($"AppStateFileManager.TryGetAppStateAsync - GetDecryptedObjectAsync returned valid SerializedAppState.");
            }
            return currentState;
        }

        internal static async Task<bool> SavedAppStateExistsAsync()
        {
            App.LogDebugMessage($"AppStateFileManager.SavedAppStateExistsAsync()");
            // The extension is added here because CheckFileExistsAsync uses the name exactly as
            // given, unlike the read, save and delete helpers of the base.
            return await Instance.CheckFileExistsAsync($"{FILENAME}.{EXTENSION}");
        }

        internal static async Task TrySaveStateAsync(SerializedAppState serializedAppState)
        {
            App.LogDebugMessage($"AppStateFileManager.TrySaveStateAsync() - Starting");
            App.LogDebugMessage($"{CLASSNAME}.TrySaveStateAsync() serializedVMState: {serializedAppState.SerializedVMState}");
            App.LogDebugMessage($"{CLASSNAME}.TrySaveStateAsync() serializedAutoTestState: {serializedAppState.SerializedAutoTestState}");
            App.LogDebugMessage($"{CLASSNAME}.TrySaveStateAsync() serializedPassiveTestState: {serializedAppState.SerializedPassiveTestState}");
            // This overwrites appstate.dat. If the folder cannot be found, the base returns false
            // without throwing, so this method still completes normally.
            await Instance.SaveToEncryptedFileAsync(serializedAppState, FILENAME);
            App.LogDebugMessage($"AppStateFileManager.TrySaveStateAsync - Finished");
            return;
        }

        internal static async Task DeleteAppStateAsync()
        {
            App.LogDebugMessage($"AppStateFileManager.DeleteAppStateAsync()");
            // The base counts a missing file as deleted and logs failures instead of raising them,
            // so this call does not throw for them.
            await Instance.DeleteFileAsync(FILENAME);
            return;
        }
        #endregion

    }
}
