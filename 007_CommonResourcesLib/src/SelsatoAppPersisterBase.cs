using System;
using System.IO;

namespace CommonResourcesLib
{
    public static class SelsatoAppPersisterBase
    {
        /// <summary>
        /// Creates applicationDataPath\Selsato if it does not exist and caches it in
        /// LibraryFolderPath for later readers.
        /// </summary>
        public static String SetAndReturnLibaryFolderPath(string applicationDataPath)
        {
            string retroDir = Path.Combine(applicationDataPath, "Selsato");
            if (!Directory.Exists(retroDir))
                Directory.CreateDirectory(retroDir);

            LibraryFolderPath = retroDir;
            return LibraryFolderPath;
        }

        /// <summary>
        /// Path to the folder containing default libraries
        /// </summary>
        public static string LibraryFolderPath { get; private set; }

        public static System.Object AppDataFolderLock = new System.Object();
    }
}
