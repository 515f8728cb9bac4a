/*
 * Checks two parts of the favorite model: the recursive favorite count of a folder, and the five
 * kind predicates of Favorite.
 */
using MideDex.FavoriteDocuments;
using Xunit;

namespace FavoriteDocuments.Tests
{
    public class FavoriteTests
    {
        [Fact]
        public void ChildrenFavoritesCountGoesThroughSubfolders()
        {
            Folder folder = new Folder("A");
            folder.GetFavorites().Add(Favorite.CreateExternalDocumentFavorite("a", "a.txt"));
            Folder sub = new Folder("B");
            sub.GetFavorites().Add(Favorite.CreateExternalDocumentFavorite("b", "b.txt"));
            sub.GetFavorites().Add(Favorite.CreateExternalDocumentFavorite("c", "c.txt"));
            folder.GetFolders().Add(sub);
            folder.GetFolders().Add(new Folder("Empty"));

            // Traced: one favorite in A, two in B and none in Empty give 3; folders themselves are
            // not counted.
            Assert.Equal(3, folder.ChildrenFavoritesCount());
        }

        [Fact]
        public void EachKindIsRecognizedAndAnyOtherViewKindIsADocument()
        {
            // The last favorite is built directly with null for its two final arguments, and it is
            // expected to answer true only to IsDocumentLink.
            Favorite[] favorites =
            {
                Favorite.CreateSolutionFavorite("a.sln", "C:\\a.sln"),
                Favorite.CreateSolutionExplorerFavorite("Item", "Project\\Item"),
                Favorite.CreateSourceControlExplorerFavorite("Src.sce", "$/P/Src"),
                Favorite.CreateExternalDocumentFavorite("cmd", "cmd.exe"),
                new Favorite("a.cs", "a.cs", "C:\\a.cs", null, null),
            };
            // Row i holds the expected answers of the five predicates, in the order asserted
            // below, for favorites[i]. Each row has exactly one true, so the kinds are expected to
            // exclude one another.
            bool[][] kinds =
            {
                new[] { true, false, false, false, false },
                new[] { false, true, false, false, false },
                new[] { false, false, true, false, false },
                new[] { false, false, false, true, false },
                new[] { false, false, false, false, true },
            };
            for (int i = 0; i < favorites.Length; i++)
            {
                Favorite f = favorites[i];
                Assert.Equal(kinds[i], new[] { f.IsSolutionLink(), f.IsSolutionExplorerLink(), f.IsSourceControlExplorerLink(), f.IsExternalDocumentLink(), f.IsDocumentLink() });
            }
        }
    }
}
