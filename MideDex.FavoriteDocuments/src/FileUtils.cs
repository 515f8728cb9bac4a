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
        /// <param name="absoluePath">Absolute file path.</param>
        /// <returns>Relative path between base directory and absolute file path or null if absoluePath is not within the baseDirectory.</returns>
        public static string GetLocalPath(string baseDirectory, string absoluePath)
        {
            if (baseDirectory.Length > MAX_PATH || absoluePath.Length > MAX_PATH)
            {
                return null;
            }
            StringBuilder relativePath = new StringBuilder(MAX_PATH);
            if (!NativeMethods.PathRelativePathTo(relativePath, baseDirectory, FileAttributes.Directory, absoluePath, FileAttributes.Normal))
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
