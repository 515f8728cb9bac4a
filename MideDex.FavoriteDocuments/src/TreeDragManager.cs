using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// Moves favorites and folders of the Organize Favorites tree by drag and drop, within a root
    /// and between the roots. A node dropped on a root or a folder goes into it; dropped on a
    /// favorite, it goes before that favorite, into its folder. Folders stay at most two levels
    /// deep, and no folder goes into itself.
    /// </summary>
    internal class TreeDragManager
    {
        private TreeView treeView;
        private Point startPoint;
        private TreeNode draggedNode;

        public TreeDragManager(TreeView treeView_)
        {
            treeView = treeView_;
        }

        public void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            startPoint = e.GetPosition(treeView);
            draggedNode = NodeAt(e.OriginalSource);
        }

        public void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || draggedNode == null || draggedNode.IsRoot())
            {
                return;
            }
            Vector moved = e.GetPosition(treeView) - startPoint;
            if (System.Math.Abs(moved.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                System.Math.Abs(moved.Y) >= SystemParameters.MinimumVerticalDragDistance)
            {
                TreeNode node = draggedNode;
                draggedNode = null;
                DragDrop.DoDragDrop(treeView, node, DragDropEffects.Move);
            }
        }

        public void OnCheckDropTarget(object sender, DragEventArgs e)
        {
            e.Effects = CanDrop(DroppedNode(e), NodeAt(e.OriginalSource)) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        public void OnDrop(object sender, DragEventArgs e)
        {
            try
            {
                TreeNode node = DroppedNode(e);
                TreeNode target = NodeAt(e.OriginalSource);
                e.Handled = true;
                if (!CanDrop(node, target))
                {
                    return;
                }
                node.parent.Children.Remove(node);
                if (node.IsFolder())
                {
                    AddFolder(node, target);
                }
                else if (target.IsFavorite())
                {
                    node.parent = target.parent;
                    target.parent.Children.Insert(target.parent.Children.IndexOf(target), node);
                }
                else
                {
                    node.parent = target;
                    target.Children.Add(node);
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        /// <summary>
        /// The folders of a node come before its favorites: the new folder goes after the last of
        /// the parent's folders.
        /// </summary>
        public void AddFolder(TreeNode node, TreeNode parent)
        {
            int index = 0;
            while (index < parent.Children.Count && parent.Children[index].IsFolder())
            {
                index++;
            }
            node.parent = parent;
            parent.Children.Insert(index, node);
        }

        /// <summary>
        /// A folder goes only into a root or a folder where it and its subfolders still fit in
        /// two levels; a folder dropped on a favorite is refused.
        /// </summary>
        private static bool CanDrop(TreeNode node, TreeNode target)
        {
            if (node == null || target == null || node.IsRoot() || target == node || target == node.parent)
            {
                return false;
            }
            for (TreeNode t = target; t != null; t = t.parent)
            {
                if (t == node)
                {
                    return false;
                }
            }
            if (!node.IsFolder())
            {
                return true;
            }
            return !target.IsFavorite() && Depth(target) + Height(node) <= 2;
        }

        /// <summary>
        /// A root is at depth 0, a top-level folder at 1.
        /// </summary>
        private static int Depth(TreeNode node)
        {
            int depth = 0;
            for (TreeNode t = node.parent; t != null; t = t.parent)
            {
                depth++;
            }
            return depth;
        }

        /// <summary>
        /// The levels of folders a folder node makes: 1, or 2 with subfolders.
        /// </summary>
        private static int Height(TreeNode folder)
        {
            int height = 0;
            foreach (TreeNode child in folder.Children)
            {
                if (child.IsFolder())
                {
                    height = System.Math.Max(height, Height(child));
                }
            }
            return height + 1;
        }

        private static TreeNode DroppedNode(DragEventArgs e)
        {
            return e.Data.GetData(typeof(TreeNode)) as TreeNode;
        }

        /// <summary>
        /// The node of the tree item under a visual element, or null.
        /// </summary>
        private static TreeNode NodeAt(object element)
        {
            DependencyObject d = element as DependencyObject;
            while (d != null && !(d is TreeViewItem))
            {
                d = (d is Visual) ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            }
            return (d as TreeViewItem)?.DataContext as TreeNode;
        }
    }
}
