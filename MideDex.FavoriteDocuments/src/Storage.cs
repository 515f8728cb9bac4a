using System;
using System.IO;
using System.Xml.Serialization;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// Reads and writes favorites and settings as XML through their public fields. The global
    /// favorites and the settings are kept per user; solution-specific favorites beside the
    /// solution. A file that can't be read or written throws ApplicationException with a message
    /// for the user.
    /// </summary>
    internal static class Storage
    {
        /// <summary>
        /// A missing file holds no favorites yet.
        /// </summary>
        public static Favorites Load(string file)
        {
            if (!File.Exists(file))
            {
                return new Favorites();
            }
            return Read<Favorites>(file);
        }

        public static void SaveGlobal(Favorites favorites)
        {
            Write(GetGlobalStorageFile(), favorites);
        }

        public static void SaveSolutionSpecific(string file, Favorites favorites)
        {
            Write(file, favorites);
        }

        public static string GetGlobalStorageFile()
        {
            return Path.Combine(GetUserDirectory(), "FavoriteDocuments.xml");
        }

        /// <summary>
        /// "C:\sln\A.sln" gives "C:\sln\A.sln.favorites".
        /// </summary>
        public static string GetSolutionSpecificStorageFile(string solutionFile)
        {
            return solutionFile + ".favorites";
        }

        /// <summary>
        /// The name used before: "C:\sln\A.sln" gives "C:\sln\A.favorites".
        /// </summary>
        public static string GetOldSolutionSpecificStorageFile(string solutionFile)
        {
            return Path.ChangeExtension(solutionFile, ".favorites");
        }

        /// <summary>
        /// Null when no settings were saved yet.
        /// </summary>
        public static Settings LoadSettings()
        {
            string file = GetSettingsFile();
            if (!File.Exists(file))
            {
                return null;
            }
            return Read<Settings>(file);
        }

        public static void SaveSettings(Settings settings)
        {
            Write(GetSettingsFile(), settings);
        }

        private static string GetUserDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FavoriteDocuments");
        }

        private static string GetSettingsFile()
        {
            return Path.Combine(GetUserDirectory(), "Settings.xml");
        }

        private static T Read<T>(string file)
        {
            try
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Can't read " + file + ": " + e.Message);
            }
        }

        private static void Write<T>(string file, T value)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (FileStream stream = File.Create(file))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, value);
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Can't write " + file + ": " + e.Message);
            }
        }
    }
}
