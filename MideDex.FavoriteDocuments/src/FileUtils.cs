using System;
using System.IO;
using System.Text;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// File system utilities.
    /// </summary>
    internal class FileUtils
    {
        /// <summary>
        /// Paths longer than this are rejected before calling PathRelativePathTo, whose output
        /// buffer holds only this many characters.
        /// </summary>
        private const int MAX_PATH = 260;

        /// <summary>
        /// Returns relative path between base directory and absolute file path.
        /// </summary>
        /// <param name="baseDirectory">Absolute path of the base directory.</param>
        /// <param name="absolutePath">Absolute file path.</param>
        /// <returns>Relative path between base directory and absolute file path or null if absolutePath is not within the baseDirectory.</returns>
        public static string GetLocalPath(string baseDirectory, string absolutePath)
        {
            if (baseDirectory.Length > MAX_PATH || absolutePath.Length > MAX_PATH)
            {
                return null;
            }
            StringBuilder relativePath = new StringBuilder(MAX_PATH);
            if (!NativeMethods.PathRelativePathTo(relativePath, baseDirectory, FileAttributes.Directory, absolutePath, FileAttributes.Normal))
            {
                return null;
            }
            string s = relativePath.ToString();
            // A result that climbs out with ".." means the file lies outside the base directory,
            // so null is returned.
            if (s.StartsWith(".."))
            {
                return null;
            }
            // Strips the leading ".\\", e.g. ".\\src\\a.cs" becomes "src\\a.cs".
            if (s.StartsWith(".\\"))
            {
                s = s.Substring(2);
            }
            return s;
        }
    }
}
