/*
 * Displays a favorites tree from an observable node collection bound once as the tree's source.
 * UpdateFavorites clears it and rebuilds it recursively, level by level. A double-click or Enter
 * on the selected node raises OpenFavorite or OpenAll for the subscriber to act on; folder nodes
 * raise nothing. Exceptions during opening go to ExceptionHandler instead of reaching WPF.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// The tool window's tree: folders with their subfolders and favorites, then the top-level
    /// favorites. A double-click or Enter on a favorite or an "Open all" entry opens it.
    /// </summary>
    public partial class ToolControl : UserControl
    {
        public delegate void FavoriteEventHandler(Favorite f);
        public delegate void FolderEventHandler(Folder f);

        public event FavoriteEventHandler OpenFavorite;
        public event FolderEventHandler OpenAll;

        private ObservableCollection<ToolWindowTreeNode> nodes;

        public ToolControl()
        {
            InitializeComponent();
            nodes = new ObservableCollection<ToolWindowTreeNode>();
            // The tree stays bound to this one collection, so the later Clear and Add calls update
            // it without resetting ItemsSource.
            tree.ItemsSource = nodes;
        }

        /// <summary>
        /// Rebuilds the tree; null empties it.
        /// </summary>
        public void UpdateFavorites(Favorites favorites, Settings settings)
        {
            nodes.Clear();
            if (favorites != null)
            {
                // The top level passes no folder, so it never gets an "Open all" node.
                AddNodes(nodes, null, favorites.GetFolders(), favorites.GetFavorites(), settings);
            }
        }

        /// <summary>
        /// Each level lists an "Open all" node first, when it applies, then the folders, then the
        /// favorites. For example, a folder with no subfolders and three favorites shows "Open all"
        /// followed by the three.
        /// </summary>
        private void AddNodes(Collection<ToolWindowTreeNode> children, Folder folder, List<Folder> folders, List<Favorite> favorites, Settings settings)
        {
            // The same rule as the menu's "Open all" entry in MenuManager.AddFavoriteCommands.
            if (folder != null && folders.Count == 0 && favorites.Count > 1 && settings.showOpenAll)
            {
                children.Add(new ToolWindowTreeNode(folder, null));
            }
            foreach (Folder f in folders)
            {
                ToolWindowTreeNode node = new ToolWindowTreeNode(f.name, ShellIcon.DirectoryIcon());
                // A child folder's nodes are filled before the folder node itself is added to its
                // parent.
                AddNodes(node.Children, f, f.GetFolders(), f.GetFavorites(), settings);
                children.Add(node);
            }
            foreach (Favorite f in favorites)
            {
                children.Add(new ToolWindowTreeNode(f, TreeNodeHelper.FavoriteIcon(f)));
            }
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenSelected();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                OpenSelected();
            }
        }

        private void OpenSelected()
        {
            try
            {
                ToolWindowTreeNode node = tree.SelectedItem as ToolWindowTreeNode;
                // An empty selection, or a folder node, opens nothing.
                if (node != null && node.IsFavorite())
                {
                    OpenFavorite?.Invoke(node.GetFavorite());
                }
                else if (node != null && node.IsOpenAll())
                {
                    OpenAll?.Invoke(node.GetFolder());
                }
            }
            catch (Exception ex)
            {
                // Failures while opening are reported here and do not escape the key or mouse
                // handler.
                ExceptionHandler.UnhandledException(ex);
            }
        }
    }
}
