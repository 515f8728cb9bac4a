using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using MideDex.FavoriteDocuments;
using Xunit;

namespace FavoriteDocuments.Tests
{
    public class MenuManagerTests
    {
        private class HostPackage : Package
        {
        }

        [Fact]
        public void FavoriteCommandRaisesOpenFavorite()
        {
            var package = new HostPackage();
            var vs = new VSServices(package);
            var menu = new MenuManager(vs);
            var favorites = new Favorites();
            var favorite = Favorite.CreateExternalDocumentFavorite("a", "a.txt");
            favorites.GetFavorites().Add(favorite);
            menu.UpdateFavorites(favorites, new Settings());
            Favorite opened = null;
            menu.OpenFavorite += f => opened = f;
            var cmd = vs.GetMCS().FindCommand(new CommandID(GuidList.guidFavoriteDocumentsCmdSet, 12000));
            cmd.Invoke();
            Assert.Same(favorite, opened);
        }
    }
}
