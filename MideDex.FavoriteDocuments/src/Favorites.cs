/*
 * Root container for stored favorites: a list of folders plus top-level favorites, both created
 * empty by the constructor.
 */
using System.Collections.Generic;

namespace MideDex.FavoriteDocuments
{
    public class Favorites
    {
        public List<Folder> folders;

        public List<Favorite> favorites;

        public Favorites()
        {
            folders = new List<Folder>();
            favorites = new List<Favorite>();
        }

        public List<Folder> GetFolders()
        {
            return folders;
        }

        public List<Favorite> GetFavorites()
        {
            return favorites;
        }
    }
}
