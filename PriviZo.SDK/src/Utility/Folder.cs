using System;
using System.IO;

namespace PriviZo.SDK.Utility
{
    /// <summary>
    /// The suite's folders. Each path ends with a separator, so callers append file names.
    /// </summary>
    public static class Folder
    {
        /// <summary>The folder of the running program.</summary>
        public static string AppFolder
        {
            get { return WithSeparator(AppDomain.CurrentDomain.BaseDirectory); }
        }

        public static string TempFolder
        {
            get { return WithSeparator(Path.Combine(Path.GetTempPath(), "PriviZo")); }
        }

        public static string BackupFolder
        {
            get { return WithSeparator(Path.Combine(AppFolder, "Backup")); }
        }

        public static string DllsFolder
        {
            get { return WithSeparator(Path.Combine(AppFolder, "Dlls")); }
        }

        /// <summary>The page shown when the site cannot be reached.</summary>
        public static string NetworkErrorHtml
        {
            get { return AppFolder + "NetworkError.html"; }
        }

        /// <summary>Creates the suite's folders that do not exist yet.</summary>
        public static void CheckFolder()
        {
            CheckFolder(TempFolder);
            CheckFolder(BackupFolder);
        }

        public static void CheckFolder(string folder)
        {
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        private static string WithSeparator(string path)
        {
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
