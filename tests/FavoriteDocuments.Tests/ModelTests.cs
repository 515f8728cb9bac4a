/*
 * Tests how Model files favorites into folder paths, matches a favorite already present, picks the
 * global or the solution set, validates folder names and paths, and lists combined folder names.
 * Each test builds a fresh Model and adds document favorites through AddFavorite, whose last
 * argument selects the solution-specific set.
 */
using MideDex.FavoriteDocuments;
using Xunit;

namespace FavoriteDocuments.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Builds a document favorite whose relative path is src\name and whose absolute path sits
        /// under C:\sln\src, at the given line.
        /// </summary>
        private static Favorite Document(string name, uint line)
        {
            Position position = new Position();
            position.line = line;
            return new Favorite(name, "src\\" + name, "C:\\sln\\src\\" + name, "7651a701-06e5-11d1-8ebd-00a0c90f26ea", position);
        }

        [Fact]
        public void AddingCreatesTheFolderPathAndReusesFoldersOfExactlyTheSameName()
        {
            Model model = new Model();
            // A\B creates A, with B under it, on the first call and reuses both on the second. "a"
            // differs from "A" in case, so it gets a folder of its own. An empty path puts e.cs at
            // the top level.
            model.AddFavorite(Document("a.cs", 1), "A\\B", false);
            model.AddFavorite(Document("b.cs", 1), "A\\B", false);
            model.AddFavorite(Document("c.cs", 1), "A", false);
            model.AddFavorite(Document("d.cs", 1), "a", false);
            model.AddFavorite(Document("e.cs", 1), "", false);

            Favorites global = model.GetAllFavorites().GetGlobalFavorites();
            Assert.Equal(new[] { "A", "a" }, global.GetFolders().ConvertAll(f => f.name));
            Folder a = global.GetFolders()[0];
            Assert.Equal("c.cs", Assert.Single(a.GetFavorites()).name);
            Folder b = Assert.Single(a.GetFolders());
            Assert.Equal(new[] { "a.cs", "b.cs" }, b.GetFavorites().ConvertAll(f => f.name));
            Assert.Equal("e.cs", Assert.Single(global.GetFavorites()).name);
        }

        [Fact]
        public void AFavoriteAlreadyThereKeepsItsPlaceAndTakesTheNewPosition()
        {
            Model model = new Model();
            Favorite first = Document("a.cs", 1);
            model.AddFavorite(first, "A", false);
            model.AddFavorite(Document("b.cs", 1), "A", false);
            Favorite again = Document("a.cs", 42);
            // Only the paths are upper-cased and the name stays a.cs, so the model is expected to
            // match this favorite to the first one whatever the case of its paths.
            again.path = again.path.ToUpper();
            again.absolutePath = again.absolutePath.ToUpper();
            model.AddFavorite(again, "A", false);
            // Another name is another favorite, even for the same file.
            Favorite renamed = Document("a.cs", 7);
            renamed.name = "A.cs";
            model.AddFavorite(renamed, "A", false);

            Folder a = model.GetAllFavorites().GetGlobalFavorites().GetFolders()[0];
            // The match keeps the first object in its first slot and copies the new line, 42, into
            // it. A.cs is appended as a third favorite.
            Assert.Equal(new[] { "a.cs", "b.cs", "A.cs" }, a.GetFavorites().ConvertAll(f => f.name));
            Assert.Same(first, a.GetFavorites()[0]);
            Assert.Equal(42u, first.position.line);
        }

        [Fact]
        public void SolutionSpecificFavoritesGoToTheSolutionSet()
        {
            Model model = new Model();
            // A solution set is supplied here. The plain Model in the tests above only receives
            // AddFavorite calls with false.
            model.SetAllFavorites(new AllFavorites(new Favorites(), new Favorites()));
            model.AddFavorite(Document("a.cs", 1), "", true);
            model.AddFavorite(Document("b.cs", 1), "", false);

            Assert.Equal("a.cs", Assert.Single(model.GetAllFavorites().GetSolutionSpecificFavorites().GetFavorites()).name);
            Assert.Equal("b.cs", Assert.Single(model.GetAllFavorites().GetGlobalFavorites().GetFavorites()).name);
        }

        [Fact]
        public void FolderNamesAndPathsAreValidated()
        {
            Assert.True(Model.IsValidFolderName("A"));
            Assert.False(Model.IsValidFolderName(""));
            Assert.False(Model.IsValidFolderName("A\\B"));

            // A path may be empty or have two levels, and leading, trailing and doubled separators
            // are accepted, but three levels are refused.
            Assert.True(Model.IsValidFolderPath(""));
            Assert.True(Model.IsValidFolderPath("A\\B"));
            Assert.True(Model.IsValidFolderPath("\\A\\\\B\\"));
            Assert.False(Model.IsValidFolderPath("A\\B\\C"));
        }

        [Fact]
        public void CombinedFolderNamesAreDepthFirstWithSharedFoldersOnce()
        {
            Model model = new Model();
            // Before any favorites are set, the list is empty, not null.
            Assert.Empty(model.GetCombinedFolderNames());
            model.SetAllFavorites(new AllFavorites(new Favorites(), new Favorites()));
            model.AddFavorite(Document("a.cs", 1), "A\\B", false);
            model.AddFavorite(Document("c.cs", 1), "C", false);
            model.AddFavorite(Document("a2.cs", 1), "A\\D", true);
            model.AddFavorite(Document("e.cs", 1), "E", true);

            // A comes from both sets yet is listed once. Its subfolders follow it, B from the
            // global set and D from the solution set, and then come C and E.
            Assert.Equal(new[] { "A", "A\\B", "A\\D", "C", "E" }, model.GetCombinedFolderNames());
        }
    }
}
