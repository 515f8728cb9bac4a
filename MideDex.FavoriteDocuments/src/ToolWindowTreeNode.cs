/*
 * Provides tree-view nodes for the tool window and helpers that pick their icons and descriptions.
 * Each node is one of three kinds, set by its constructor: a plain folder, a favorite, or an "Open
 * all" entry that carries its folder. IsFavorite and IsOpenAll tell these apart, and a plain
 * folder node returns false for both. Every node starts with an empty children collection, which
 * the caller fills.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using FavoriteDocumentsSCE;
using Microsoft.VisualStudio.Shell;

namespace MideDex.FavoriteDocuments
{
    public class ToolWindowTreeNode
    {
        private string name;
        private string description;
        private ObservableCollection<ToolWindowTreeNode> children;
        private Favorite favorite;
        private Folder folder;
        private ImageSource image;

        public ToolWindowTreeNode(string folderName, ImageSource image_)
        {
            name = folderName;
            image = image_;
            children = new ObservableCollection<ToolWindowTreeNode>();
        }

        /// <summary>
        /// Name and description are copied at construction, so later changes to the favorite's
        /// fields do not show in this node.
        /// </summary>
        public ToolWindowTreeNode(Favorite favorite_, ImageSource image_)
        {
            favorite = favorite_;
            name = favorite.name;
            description = TreeNodeHelper.FavoriteDescription(favorite);
            image = image_;
            children = new ObservableCollection<ToolWindowTreeNode>();
        }

        /// <summary>
        /// The display text is fixed to "Open all"; the folder is kept for GetFolder.
        /// </summary>
        public ToolWindowTreeNode(Folder folder_, ImageSource image_)
        {
            folder = folder_;
            name = "Open all";
            image = image_;
            children = new ObservableCollection<ToolWindowTreeNode>();
        }

        public bool IsFavorite()
        {
            return favorite != null;
        }

        public bool IsOpenAll()
        {
            return folder != null;
        }

        public string Name
        {
            get { return name; }
        }

        public string Description
        {
            get { return description; }
        }

        public bool IsExpanded { get; set; }

        public ImageSource Image
        {
            get { return image; }
        }

        public ObservableCollection<ToolWindowTreeNode> Children
        {
            get { return children; }
        }

        public Favorite GetFavorite()
        {
            return favorite;
        }

        public Folder GetFolder()
        {
            return folder;
        }
    }

    internal class TreeNodeHelper
    {
        /// <summary>
        /// Solution Explorer and Source Control Explorer links use packaged images. Everything else
        /// gets the shell icon for the extension of the absolute path, or of the path when the
        /// absolute path is null. An exception from GetExtension is swallowed, which leaves an
        /// empty extension.
        /// </summary>
        public static ImageSource FavoriteIcon(Favorite f)
        {
            if (f.IsSolutionExplorerLink())
            {
                return ResourceImage("se_link.png");
            }
            if (f.IsSourceControlExplorerLink())
            {
                return ResourceImage("sce_link.png");
            }
            string extension = "";
            try
            {
                extension = System.IO.Path.GetExtension((f.absolutePath != null) ? f.absolutePath : f.path);
            }
            catch (Exception)
            {
            }
            return ShellIcon.FileIcon(extension);
        }

        public static BitmapImage ResourceImage(String resource)
        {
            // Builds a pack URI into the Resources folder of the FavoriteDocuments assembly, so
            // "se_link.png" resolves to .../Resources/se_link.png.
            return new BitmapImage(new Uri("pack://application:,,,/FavoriteDocuments;component/Resources/"+resource));
        }
        /// <summary>
        /// Returns the relative or virtual path when one is set, otherwise the absolute path.
        /// </summary>
        public static string FavoriteDescription(Favorite f)
        {
            if (f.path == null)
            {
                return f.absolutePath;
            }
            return f.path;
        }
    }
}
