/*
 * Holds the global and solution-specific favorites and adds a new favorite under a
 * backslash-separated folder path, creating any missing folders on the way. Adding a favorite that
 * is already present only updates its position. Static helpers validate folder names and paths,
 * and GetCombinedFolderNames lists every folder path in the same backslash form.
 */
using System;
using System.Collections.Generic;

namespace MideDex.FavoriteDocuments {

    class Model {
        private AllFavorites allFavorites;

        /// <summary>
        /// A name must be non-empty and contain no backslash, because the backslash separates path
        /// levels; a null name throws.
        /// </summary>
        public static bool IsValidFolderName(string folder) {
            return (folder.Length > 0) && (folder.IndexOf("\\") == -1);
        }

        /// <summary>
        /// Empty segments are dropped, so a path like A\\B\ counts as two levels and the empty
        /// string counts as zero, meaning the root.
        /// </summary>
        public static bool IsValidFolderPath(string folder) {
            return SplitFolderPath(folder).Length <= 2;
        }

        /// <summary>
        /// The favorites container is created on first use; this method does not check the path
        /// depth itself.
        /// </summary>
        public void AddFavorite(Favorite newFavorite, string folder, bool solutionSpecific) {
            if (allFavorites == null) {
                allFavorites = new AllFavorites();
            }
            Favorites favorites = solutionSpecific ? allFavorites.GetSolutionSpecificFavorites() : allFavorites.GetGlobalFavorites();
            string[] path = SplitFolderPath(folder);
            if (path.Length == 0) {
                Add(favorites.GetFavorites(), newFavorite);
                return;
            }
            List<Folder> folders = favorites.GetFolders();
            Folder f = null;
            // Folder names are matched case-sensitively. For example, the path Docs\Api reuses or
            // creates Docs, then reuses or creates Api inside it, and the favorite is added to
            // Api.
            foreach (string name in path) {
                Folder sameName = FindFolder(name, folders);
                if (sameName != null) {
                    f = sameName;
                } else {
                    f = new Folder(name);
                    folders.Add(f);
                }
                folders = f.GetFolders();
            }
            Add(f.GetFavorites(), newFavorite);
        }

        /// <summary>
        /// Walks depth-first with each parent before its children, so folder A with child B yields
        /// A and then A\B.
        /// </summary>
        public List<string> GetCombinedFolderNames() {
            List<string> result = new List<string>();
            if (allFavorites != null) {
                foreach (Folder f in allFavorites.GetCombinedFavorites().GetFolders()) {
                    string name = f.name;
                    result.Add(name);
                    AddSubFolderPaths(result, f, name);
                }
            }
            return result;
        }

        public void SetAllFavorites(AllFavorites allFavorites_) {
            allFavorites = allFavorites_;
        }

        public AllFavorites GetAllFavorites() {
            return allFavorites;
        }

        private static string[] SplitFolderPath(string folder) {
            return folder.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A match keeps the stored favorite and copies only the new position, so adding the same
        /// favorite twice moves it instead of duplicating it.
        /// </summary>
        private void Add(List<Favorite> favorites, Favorite newFavorite) {
            Favorite favorite = Find(favorites, newFavorite);
            if (favorite != null) {
                favorite.position = newFavorite.position;
            } else {
                favorites.Add(newFavorite);
            }
        }

        /// <summary>
        /// The name and viewKind fields must match exactly, while path and absolutePath are
        /// compared ignoring case.
        /// </summary>
        private Favorite Find(List<Favorite> favorites, Favorite newFavorite) {
            foreach (Favorite f in favorites) {
                if (f.name == newFavorite.name &&
                    string.Compare(f.path, newFavorite.path, true) == 0 &&
                    string.Compare(f.absolutePath, newFavorite.absolutePath, true) == 0 &&
                    f.viewKind == newFavorite.viewKind) {
                    return f;
                }
            }
            return null;
        }

        private void AddSubFolderPaths(List<string> result, Folder parent, string path) {
            foreach (Folder child in parent.GetFolders()) {
                string childPath = path + "\\" + child.name;
                result.Add(childPath);
                AddSubFolderPaths(result, child, childPath);
            }
        }

        private Folder FindFolder(string name, List<Folder> folders) {
            foreach (Folder f in folders) {
                if (f.name == name) {
                    return f;
                }
            }
            return null;
        }
    }
}
