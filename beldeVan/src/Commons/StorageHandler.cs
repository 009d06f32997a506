using System;
using System.IO;

namespace beldeVan.Commons
{
    /// <summary>
    /// Static initializers run in text order, so K_PATH_STORAGE must stay above
    /// K_PATH_TEMP_STORAGE. Both folders exist as soon as the class is first used.
    /// </summary>
    internal static class StorageHandler
    {
        /// <summary>
        /// Folder of the saved surface files.
        /// </summary>
        public static readonly string K_PATH_STORAGE = _CreateDirectory(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "beldeVan"));

        /// <summary>
        /// Folder of the temporary files of unsaved worksheets.
        /// </summary>
        public static readonly string K_PATH_TEMP_STORAGE = _CreateDirectory(Path.Combine(K_PATH_STORAGE, "Temp"));

        private static string _CreateDirectory(string path)
        {
            // Does nothing if the folder already exists, so repeated startups are harmless.
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
