using System.Collections.Generic;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// The global set and the set of the open solution; the solution-specific set is null when no
    /// solution is open.
    /// </summary>
    public class AllFavorites
    {
        private Favorites global;
        private Favorites solutionSpecific;

        public AllFavorites()
        {
            global = new Favorites();
            solutionSpecific = new Favorites();
        }

        public AllFavorites(Favorites global_, Favorites solutionSpecific_)
        {
            global = global_;
            solutionSpecific = solutionSpecific_;
        }

        public Favorites GetGlobalFavorites()
        {
            return global;
        }

        public Favorites GetSolutionSpecificFavorites()
        {
            return solutionSpecific;
        }

        /// <summary>
        /// One set holding both, global first, for the menu, the tool window and the add dialogs.
        /// Folders of the same name, at any level, are shown once with the content of both; the
        /// two sets themselves are left as they are.
        /// </summary>
        public Favorites GetCombinedFavorites()
        {
            Favorites combined = new Favorites();
            Add(combined, global);
            Add(combined, solutionSpecific);
            return combined;
        }

        private static void Add(Favorites combined, Favorites favorites)
        {
            if (favorites == null)
            {
                return;
            }
            AddFolders(combined.GetFolders(), favorites.GetFolders());
            combined.GetFavorites().AddRange(favorites.GetFavorites());
        }

        private static void AddFolders(List<Folder> combined, List<Folder> folders)
        {
            foreach (Folder f in folders)
            {
                Folder sameName = combined.Find(c => c.name == f.name);
                if (sameName == null)
                {
                    sameName = new Folder(f.name);
                    combined.Add(sameName);
                }
                AddFolders(sameName.GetFolders(), f.GetFolders());
                sameName.GetFavorites().AddRange(f.GetFavorites());
            }
        }
    }
}
