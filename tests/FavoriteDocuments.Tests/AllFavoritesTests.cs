/*
 * Tests how AllFavorites joins a global and a solution-specific favorites set into one combined
 * set, and what happens when there is no solution set. The combining test builds two trees that
 * share folder names, then checks the merged result and that the stored trees stay unchanged.
 */
using MideDex.FavoriteDocuments;
using Xunit;

namespace FavoriteDocuments.Tests
{
    public class AllFavoritesTests
    {
        private static Favorite External(string name)
        {
            return Favorite.CreateExternalDocumentFavorite(name, name + ".txt");
        }

        [Fact]
        public void CombinedHoldsBothSetsWithFoldersOfTheSameNameOnce()
        {
            // Both sets hold a folder A with a subfolder Sub. The global one also has g1 and g2;
            // the solution one has s1, s2 inside Sub, a folder B and s3.
            Favorites global = new Favorites();
            Folder globalA = new Folder("A");
            globalA.GetFavorites().Add(External("g1"));
            globalA.GetFolders().Add(new Folder("Sub"));
            global.GetFolders().Add(globalA);
            global.GetFavorites().Add(External("g2"));
            Favorites solution = new Favorites();
            Folder solutionA = new Folder("A");
            solutionA.GetFavorites().Add(External("s1"));
            Folder solutionSub = new Folder("Sub");
            solutionSub.GetFavorites().Add(External("s2"));
            solutionA.GetFolders().Add(solutionSub);
            solution.GetFolders().Add(solutionA);
            solution.GetFolders().Add(new Folder("B"));
            solution.GetFavorites().Add(External("s3"));

            Favorites combined = new AllFavorites(global, solution).GetCombinedFavorites();

            // Traced: A appears once and B follows it. A's favorites come global first, then
            // solution (g1, s1). The single Sub holds only s2. Top-level favorites run g2, then
            // s3.
            Assert.Equal(new[] { "A", "B" }, combined.GetFolders().ConvertAll(f => f.name));
            Folder a = combined.GetFolders()[0];
            Assert.Equal(new[] { "g1", "s1" }, a.GetFavorites().ConvertAll(f => f.name));
            Assert.Equal("s2", Assert.Single(Assert.Single(a.GetFolders()).GetFavorites()).name);
            Assert.Equal(new[] { "g2", "s3" }, combined.GetFavorites().ConvertAll(f => f.name));
            // The stored sets are left as they were.
            Assert.Single(globalA.GetFavorites());
            // The global Sub still has no favorites, so s2 was not added into that object.
            Assert.Empty(globalA.GetFolders()[0].GetFavorites());
        }

        [Fact]
        public void WithoutASolutionOnlyTheGlobalSetIsCombined()
        {
            Favorites global = new Favorites();
            global.GetFavorites().Add(External("g"));
            // A null solution set stays null rather than being replaced by an empty one.
            AllFavorites all = new AllFavorites(global, null);

            Assert.Null(all.GetSolutionSpecificFavorites());
            Assert.Equal("g", Assert.Single(all.GetCombinedFavorites().GetFavorites()).name);
        }
    }
}
