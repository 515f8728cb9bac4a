/*
 * Lets the user rearrange favorites in a tree and returns the result as a new AllFavorites. The
 * constructor copies the favorites into TreeNode objects under a Global root and, when enabled, a
 * Solution-specific root. TreeDragManager moves nodes by drag and drop and inserts new folders.
 * Save walks the tree back into Favorites objects; without a save, GetAllOrganizedFavorites
 * returns null. Button availability follows the selected node and is refreshed on every selection
 * change.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MideDex.FavoriteDocuments {
    public partial class OrganizeFavoritesDialog : Window {
        /// <summary>
        /// When false, the Solution-specific root is neither shown nor saved.
        /// </summary>
        private bool solutionSpecificEnabled;
        private AllFavorites allOrganizedFavorites;
        private TreeDragManager dragManager;
        private ObservableCollection<TreeNode> tree;

        public OrganizeFavoritesDialog(AllFavorites allFavorites, bool solutionSpecificEnabled_) {
            solutionSpecificEnabled = solutionSpecificEnabled_;
            // The tree is built before InitializeComponent, so Tree is already filled when the
            // window's components are created.
            CreateTree(allFavorites);
            InitializeComponent();
            dragManager = new TreeDragManager(TheTreeView);
            TheTreeView.MouseMove += new MouseEventHandler(dragManager.OnMouseMove);
            TheTreeView.PreviewMouseDown += new MouseButtonEventHandler(dragManager.OnMouseDown);
            TheTreeView.DragEnter += new DragEventHandler(dragManager.OnCheckDropTarget);
            TheTreeView.DragLeave += new DragEventHandler(dragManager.OnCheckDropTarget);
            TheTreeView.DragOver += new DragEventHandler(dragManager.OnCheckDropTarget);
            TheTreeView.Drop += new DragEventHandler(dragManager.OnDrop);
            TheTreeView.SelectedItemChanged += (o, e) => RefreshButtonsStatus();
            RefreshButtonsStatus();
        }

        public AllFavorites GetAllOrganizedFavorites() {
            return allOrganizedFavorites;
        }

        public ObservableCollection<TreeNode> Tree {
            get {
                return tree;
            }
        }

        private void CreateTree(AllFavorites allFavorites) {
            tree = new ObservableCollection<TreeNode>();
            TreeNode root = new TreeNode("Global", TreeNodeHelper.ResourceImage("computer.png"));
            TreeNode rootLocal = new TreeNode("Solution-specific", ShellIcon.FileIcon("sln"));
            tree.Add(root);
            if (solutionSpecificEnabled) {
                tree.Add(rootLocal);
            }
            // With no favorites, the dialog still shows the empty roots.
            if (allFavorites == null) {
                return;
            }
            CreateTreeNodes(allFavorites.GetGlobalFavorites(), root);
            if (solutionSpecificEnabled) {
                CreateTreeNodes(allFavorites.GetSolutionSpecificFavorites(), rootLocal);
            }
        }

        /// <summary>
        /// Under each node, folders are listed before favorites.
        /// </summary>
        private void CreateTreeNodes(Favorites favorites, TreeNode root) {
            foreach (Folder f in favorites.GetFolders()) {
                root.Children.Add(CreateFolderNode(f, root));
            }
            foreach (Favorite f in favorites.GetFavorites()) {
                root.Children.Add(new TreeNode(f, root, TreeNodeHelper.FavoriteIcon(f)));
            }
        }

        private TreeNode CreateFolderNode(Folder folder, TreeNode parent) {
            TreeNode node = new TreeNode(folder, parent, ShellIcon.DirectoryIcon());
            foreach (Folder f in folder.GetFolders()) {
                node.Children.Add(CreateFolderNode(f, node));
            }
            foreach (Favorite f in folder.GetFavorites()) {
                node.Children.Add(new TreeNode(f, node, TreeNodeHelper.FavoriteIcon(f)));
            }
            return node;
        }

        private void saveButton_Click(object sender, RoutedEventArgs args) {
            try {
                // tree[0] is always the Global root, and tree[1] exists only when
                // solution-specific favorites are enabled; otherwise null is passed for the local
                // set.
                Favorites globalFavorites = SaveNodes(tree[0]);
                Favorites localFavorites = solutionSpecificEnabled ? SaveNodes(tree[1]) : null;
                allOrganizedFavorites = new AllFavorites(globalFavorites, localFavorites);
                DialogResult = true;
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private Favorites SaveNodes(TreeNode root) {
            Favorites f = new Favorites();
            foreach (TreeNode child in root.Children) {
                child.ApplyName();
                if (child.IsFolder()) {
                    f.GetFolders().Add(SaveFolderNode(child));
                }
                if (child.IsFavorite()) {
                    f.GetFavorites().Add(child.favorite);
                }
            }
            return f;
        }

        private Folder SaveFolderNode(TreeNode folderNode) {
            // The node's own Folder object is reused and emptied before refilling, so the Folder
            // objects taken from the constructor's AllFavorites are modified during saving rather
            // than copied.
            Folder folder = folderNode.folder;
            folder.GetFolders().Clear();
            folder.GetFavorites().Clear();
            foreach (TreeNode child in folderNode.Children) {
                child.ApplyName();
                if (child.IsFolder()) {
                    folder.GetFolders().Add(SaveFolderNode(child));
                }
                if (child.IsFavorite()) {
                    folder.GetFavorites().Add(child.favorite);
                }
            }
            return folder;
        }

        /// <summary>
        /// The button is enabled only when a non-root node is selected, so both the node and its
        /// parent are expected to exist; any exception goes to ExceptionHandler.
        /// </summary>
        private void deleteButton_Click(object sender, RoutedEventArgs args) {
            try {
                TreeNode node = SelectedItem();
                node.parent.Children.Remove(node);
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        /// <summary>
        /// Rename and Delete need a selected non-root node. New folder is allowed on a root or on a
        /// folder, except a folder whose parent is a folder directly under a root. Selecting Global
        /// &gt; A &gt; B therefore disables it, so folders nest at most two levels under a root,
        /// the depth that IsValidFolderPath accepts. Favorite nodes never allow it.
        /// </summary>
        private void RefreshButtonsStatus() {
            try {
                TreeNode node = SelectedItem();
                renameButton.IsEnabled = (node != null && !node.IsRoot());
                deleteButton.IsEnabled = (node != null && !node.IsRoot());
                bool newFolderEnabled = false;
                if (node != null) {
                    if (node.IsRoot()) {
                        newFolderEnabled = true;
                    }
                    if (node.IsFolder()) {
                        if (node.parent.IsFolder() && node.parent.parent.IsRoot()) {
                            newFolderEnabled = false;
                        } else {
                            newFolderEnabled = true;
                        }
                    }
                }
                newFolderButton.IsEnabled = newFolderEnabled;
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void renameButton_Click(object sender, RoutedEventArgs args) {
            try {
                TreeNode node = SelectedItem();
                // Folders are checked against the folder-name rule in the dialog, while other
                // nodes only need non-empty text.
                RenameDialog dialog = new RenameDialog(node.Name, node.IsFolder());
                dialog.Owner = this;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (dialog.ShowDialog().GetValueOrDefault()) {
                    node.Name = dialog.GetNewName();
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void newFolderButton_Click(object sender, RoutedEventArgs args) {
            try {
                NewFolderDialog dialog = new NewFolderDialog();
                dialog.Owner = this;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (dialog.ShowDialog().GetValueOrDefault()) {
                    TreeNode parent = SelectedItem();
                    // The new node goes under the selected node, which RefreshButtonsStatus limits
                    // to a root or a folder; TreeDragManager.AddFolder inserts it.
                    TreeNode node = new TreeNode(new Folder(dialog.GetNewFolder()), parent, ShellIcon.DirectoryIcon());
                    dragManager.AddFolder(node, parent);
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        /// <summary>
        /// Returns null when nothing is selected; the click handlers rely on their buttons being
        /// disabled in that case.
        /// </summary>
        private TreeNode SelectedItem() {
            if (TheTreeView.SelectedItem == null) {
                return null;
            }
            return (TreeNode)TheTreeView.SelectedItem;
        }
    }
}
