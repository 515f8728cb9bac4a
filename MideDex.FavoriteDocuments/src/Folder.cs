/*
 * Named node of the favorites tree that can hold subfolders and favorites.
 */
using System.Collections.Generic;

namespace MideDex.FavoriteDocuments
{
    public class Folder
    {
        public string name;

        public List<Folder> folders;

        public List<Favorite> favorites;

        /// <summary>
        /// Leaves the name and both lists null; only the named constructor creates empty lists.
        /// </summary>
        public Folder()
        {
        }

        public Folder(string name_)
        {
            name = name_;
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

        /// <summary>
        /// Counts recursively through all subfolders: a folder with 2 favorites and one subfolder
        /// holding 3 returns 5.
        /// </summary>
        public int ChildrenFavoritesCount()
        {
            int count = 0;
            foreach(Folder f in GetFolders())
            {
                count += f.ChildrenFavoritesCount();
            }
            count += GetFavorites().Count;
            return count;
        }
    }
}
