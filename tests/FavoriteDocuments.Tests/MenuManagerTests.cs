/*
 * Tests the commands MenuManager registers through VSServices: the fixed ones, one for each
 * favorite and folder, the Open all entries, folder visibility, and the replacing or removing of
 * commands on update. Each test fills a Favorites tree and passes it with Settings to
 * UpdateFavorites. It then finds commands by ID in the menu command service and reads their text
 * and visibility. The IDs checked show the layout: top-level favorites start at 12000, each
 * top-level folder's favorites form a block of 100 from 12100, and folder entries, subfolder
 * entries and subfolder favorites have ranges of their own.
 */
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using MideDex.FavoriteDocuments;
using Xunit;

namespace FavoriteDocuments.Tests
{
    /// <summary>
    /// The menu as the Controller builds it: MenuManager over VSServices on a package standing
    /// where Visual Studio's would.
    /// </summary>
    public class MenuManagerTests
    {
        private class HostPackage : Package
        {
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with fresh services and
        /// a menu that holds no favorite commands.
        /// </summary>
        private readonly VSServices vs = new VSServices(new HostPackage());
        private readonly MenuManager menu;

        public MenuManagerTests()
        {
            menu = new MenuManager(vs);
        }

        private MenuCommand Command(int id)
        {
            return vs.GetMCS().FindCommand(new CommandID(GuidList.guidFavoriteDocumentsCmdSet, id));
        }

        /// <summary>
        /// Asks the command for its status, as the menu does before showing it.
        /// </summary>
        private OleMenuCommand Queried(int id)
        {
            // Reading OleStatus raises the command's BeforeQueryStatus handlers, so Text and
            // Visible, read afterwards, carry what those handlers set.
            OleMenuCommand cmd = (OleMenuCommand)Command(id);
            Assert.NotEqual(0, cmd.OleStatus);
            return cmd;
        }

        private static Folder FolderWith(string name, int favoritesCount)
        {
            // Favorites are named after the folder plus their index, such as A0, so a command's
            // text shows which folder and slot it came from.
            Folder folder = new Folder(name);
            for (int i = 0; i < favoritesCount; i++)
            {
                folder.GetFavorites().Add(Favorite.CreateExternalDocumentFavorite(name + i, name + i + ".txt"));
            }
            return folder;
        }

        [Fact]
        public void FixedCommandsAreRegistered()
        {
            // These seven IDs are expected to be present without any call to UpdateFavorites.
            foreach (int id in new[] { 8192, 8193, 8194, 8195, 8196, 8197, 8198 })
            {
                Assert.NotNull(Command(id));
            }
        }

        [Fact]
        public void FavoriteCommandRaisesOpenFavoriteWithItsFavorite()
        {
            Favorites favorites = new Favorites();
            Favorite first = Favorite.CreateExternalDocumentFavorite("a", "a.txt");
            Favorite second = Favorite.CreateSolutionFavorite("b.sln", "b.sln");
            favorites.GetFavorites().Add(first);
            favorites.GetFavorites().Add(second);
            menu.UpdateFavorites(favorites, new Settings());
            Favorite opened = null;
            menu.OpenFavorite += f => opened = f;

            // ID 12001 is the second top-level favorite. Invoking it must pass that same object to
            // OpenFavorite, and its text is the favorite's name.
            Command(12001).Invoke();

            Assert.Same(second, opened);
            Assert.Equal("b.sln", Queried(12001).Text);
        }

        [Fact]
        public void FoldersAndTheirFavoritesGetTheirIdBlocks()
        {
            Favorites favorites = new Favorites();
            favorites.GetFavorites().Add(Favorite.CreateExternalDocumentFavorite("top", "top.txt"));
            favorites.GetFolders().Add(FolderWith("A", 1));
            Folder b = FolderWith("B", 1);
            b.GetFolders().Add(FolderWith("B0", 1));
            b.GetFolders().Add(FolderWith("B1", 1));
            favorites.GetFolders().Add(b);
            menu.UpdateFavorites(favorites, new Settings());

            // Traced: top is at 12000. A's only favorite is at 12100 and B's at 12200. The folder
            // entries A and B are at 4113 and 4129. B's subfolders B0 and B1 are at 17040 and
            // 17041, and their favorites at 34000 and 34100. With one top-level favorite, 12001 is
            // not registered.
            Assert.Equal("top", Queried(12000).Text);
            Assert.Equal("A0", Queried(12100).Text);
            Assert.Equal("B0", Queried(12200).Text);
            Assert.Equal("A", Queried(4113).Text);
            Assert.Equal("B", Queried(4129).Text);
            Assert.Equal("B0", Queried(17040).Text);
            Assert.Equal("B1", Queried(17041).Text);
            Assert.Equal("B00", Queried(34000).Text);
            Assert.Equal("B10", Queried(34100).Text);
            Assert.Null(Command(12001));
        }

        [Fact]
        public void OpenAllOnlyForFoldersWithoutSubfoldersHoldingSeveralFavorites()
        {
            Favorites favorites = new Favorites();
            favorites.GetFavorites().Add(Favorite.CreateExternalDocumentFavorite("top1", "1.txt"));
            favorites.GetFavorites().Add(Favorite.CreateExternalDocumentFavorite("top2", "2.txt"));
            Folder several = FolderWith("S", 2);
            favorites.GetFolders().Add(several);
            favorites.GetFolders().Add(FolderWith("One", 1));
            Folder parent = FolderWith("P", 2);
            parent.GetFolders().Add(FolderWith("C", 1));
            favorites.GetFolders().Add(parent);
            Settings settings = new Settings();
            settings.showOpenAll = true;
            menu.UpdateFavorites(favorites, settings);
            Folder openedAll = null;
            menu.OpenAll += f => openedAll = f;

            // With showOpenAll set, only S gets Open all, because it has two favorites and no
            // subfolders. The entry sits at the head of its block and pushes S0 to 12101. One has
            // a single favorite and P has a subfolder, so neither gets the entry, and neither do
            // the two top-level favorites.
            Assert.Equal("top1", Queried(12000).Text);
            Assert.Equal("Open all", Queried(12100).Text);
            Assert.Equal("S0", Queried(12101).Text);
            Assert.Equal("One0", Queried(12200).Text);
            Assert.Equal("P0", Queried(12300).Text);
            Command(12100).Invoke();
            Assert.Same(several, openedAll);

            // Turning the setting off and updating again removes the entry, so S0 moves back to
            // 12100.
            settings.showOpenAll = false;
            menu.UpdateFavorites(favorites, settings);
            Assert.Equal("S0", Queried(12100).Text);
        }

        [Fact]
        public void FolderEntryIsHiddenWhileItHoldsNoFavorites()
        {
            Favorites favorites = new Favorites();
            favorites.GetFolders().Add(FolderWith("Empty", 0));
            Folder nested = FolderWith("Nested", 0);
            nested.GetFolders().Add(FolderWith("Child", 1));
            favorites.GetFolders().Add(nested);
            menu.UpdateFavorites(favorites, new Settings());

            // Empty has no favorites and is hidden. Nested has none of its own, but its child
            // holds one, so the count through subfolders keeps it visible.
            Assert.False(Queried(4113).Visible);
            Assert.True(Queried(4129).Visible);
        }

        [Fact]
        public void UpdateReplacesTheCommandsAndNullRemovesThem()
        {
            Favorites favorites = new Favorites();
            favorites.GetFavorites().Add(Favorite.CreateExternalDocumentFavorite("a", "a.txt"));
            favorites.GetFolders().Add(FolderWith("A", 1));
            menu.UpdateFavorites(favorites, new Settings());

            Favorites replaced = new Favorites();
            replaced.GetFavorites().Add(Favorite.CreateExternalDocumentFavorite("b", "b.txt"));
            menu.UpdateFavorites(replaced, new Settings());
            // After the second update only the new tree's commands exist, and the old folder's
            // favorite and folder entry are gone. A null tree then removes all favorite commands,
            // while the fixed ones stay.
            Assert.Equal("b", Queried(12000).Text);
            Assert.Null(Command(12100));
            Assert.Null(Command(4113));

            menu.UpdateFavorites(null, new Settings());
            Assert.Null(Command(12000));
            Assert.NotNull(Command(8192));
        }
    }
}
