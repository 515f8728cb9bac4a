/*
 * Tests Storage against real files in a fresh temporary folder for each test. It covers saving and
 * loading a favorites tree, saving and loading settings, the handling of missing and malformed
 * files, and where solution-specific files lie. The constructor creates the folder and Dispose
 * deletes it with all its contents, so no test sees another's files.
 */
using System;
using System.IO;
using MideDex.FavoriteDocuments;
using Xunit;

namespace FavoriteDocuments.Tests
{
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// A GUID name keeps the folder apart from other runs and from tests running at the same
        /// time.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public StorageTests()
        {
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        [Fact]
        public void FavoritesAreReadBackAsWritten()
        {
            Favorites favorites = new Favorites();
            Folder folder = new Folder("A");
            Folder sub = new Folder("B");
            Position position = new Position();
            position.line = 12;
            position.column = 4;
            position.lineHash = StringHash.Hash("    int x;");
            sub.GetFavorites().Add(new Favorite("a.cs", "src\\a.cs", "C:\\sln\\src\\a.cs", "7651a701-06e5-11d1-8ebd-00a0c90f26ea", position));
            folder.GetFolders().Add(sub);
            favorites.GetFolders().Add(folder);
            favorites.GetFavorites().Add(Favorite.CreateSourceControlExplorerFavorite("Src.sce", "$/P/Src"));
            string file = Path.Combine(directory, "A.sln.favorites");

            // The tree is written and read back through the public methods. It holds a document
            // favorite two folders deep, with line, column and hash, and a Source Control Explorer
            // favorite with no position.
            Storage.SaveSolutionSpecific(file, favorites);
            Favorites read = Storage.Load(file);

            Folder readSub = read.GetFolders()[0].GetFolders()[0];
            Assert.Equal("B", readSub.name);
            Favorite document = readSub.GetFavorites()[0];
            Assert.Equal(new[] { "a.cs", "src\\a.cs", "C:\\sln\\src\\a.cs" }, new[] { document.name, document.path, document.absolutePath });
            Assert.True(document.IsDocumentLink());
            Assert.Equal(new[] { 12u, 4u }, new[] { document.position.line, document.position.column });
            Assert.Equal(position.lineHash, document.position.lineHash);
            Favorite sce = read.GetFavorites()[0];
            Assert.True(sce.IsSourceControlExplorerLink());
            // The position is still null after the round trip, rather than coming back as an empty
            // Position.
            Assert.Null(sce.position);
        }

        [Fact]
        public void SettingsAreReadBackAsWritten()
        {
            string home = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // Pointing XDG_CONFIG_HOME at the temporary folder puts the global storage file there,
            // as the next assertion checks, so settings are written only inside that folder. The
            // old value is put back in the finally block.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", directory);
            try
            {
                Assert.StartsWith(directory, Storage.GetGlobalStorageFile());
                Assert.Null(Storage.LoadSettings());
                Settings settings = new Settings();
                // The flag is flipped so that the value read back differs from a default Settings,
                // and a save that wrote nothing would fail the check.
                settings.showOpenAll = !settings.showOpenAll;
                Storage.SaveSettings(settings);
                Assert.Equal(settings.showOpenAll, Storage.LoadSettings().showOpenAll);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            }
        }

        [Fact]
        public void AMissingFileIsEmptyAndABadOneThrowsApplicationException()
        {
            // A file that does not exist loads as an empty tree instead of throwing.
            Favorites missing = Storage.Load(Path.Combine(directory, "missing.favorites"));
            Assert.Empty(missing.GetFolders());
            Assert.Empty(missing.GetFavorites());

            string bad = Path.Combine(directory, "bad.favorites");
            // An unclosed XML fragment: loading it must throw an ApplicationException whose
            // message names the file.
            File.WriteAllText(bad, "<Favorites><folders>");
            Assert.Contains(bad, Assert.Throws<ApplicationException>(() => Storage.Load(bad)).Message);

            // A folder stands where the file would be written.
            Assert.Throws<ApplicationException>(() => Storage.SaveSolutionSpecific(directory, new Favorites()));
        }

        [Fact]
        public void OldAndNewSolutionFilesAreDifferentFilesBesideTheSolution()
        {
            string solution = Path.Combine(directory, "A.sln");
            string file = Storage.GetSolutionSpecificStorageFile(solution);
            string old = Storage.GetOldSolutionSpecificStorageFile(solution);

            // Both names are derived from the solution path. They must differ, yet both lie in the
            // solution's own folder.
            Assert.NotEqual(file, old);
            Assert.Equal(directory, Path.GetDirectoryName(file));
            Assert.Equal(directory, Path.GetDirectoryName(old));
        }
    }
}
