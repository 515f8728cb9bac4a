/*
 * Models one node of the organizing tree for data binding: the view reads Name, Image and
 * Children, and setting Name raises PropertyChanged so an edit shows at once. The node's kind
 * follows from which of folder and favorite is set, and parent links each node to the one above
 * it, up to a root whose parent is null.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// A node of the Organize Favorites tree: a root ("Global" or "Solution-specific"), a folder
    /// or a favorite. The name is edited on the node and written back by ApplyName on save, so
    /// Cancel leaves the favorites as they were.
    /// </summary>
    public class TreeNode : INotifyPropertyChanged
    {
        /// <summary>
        /// Null for a root; TreeDragManager reassigns it when a node moves and walks it upwards to
        /// measure depth and to keep a folder out of itself.
        /// </summary>
        public TreeNode parent;
        public Folder folder;
        public Favorite favorite;
        private string name;
        private ImageSource image;
        private ObservableCollection<TreeNode> children;

        public event PropertyChangedEventHandler PropertyChanged;

        public TreeNode(string rootName, ImageSource image_)
        {
            name = rootName;
            image = image_;
            children = new ObservableCollection<TreeNode>();
        }

        public TreeNode(Favorite favorite_, TreeNode parent_, ImageSource image_) : this(favorite_.name, image_)
        {
            favorite = favorite_;
            parent = parent_;
        }

        public TreeNode(Folder folder_, TreeNode parent_, ImageSource image_) : this(folder_.name, image_)
        {
            folder = folder_;
            parent = parent_;
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
            }
        }

        public ImageSource Image
        {
            get { return image; }
        }

        public ObservableCollection<TreeNode> Children
        {
            get { return children; }
        }

        public void ApplyName()
        {
            if (folder != null)
            {
                folder.name = name;
            }
            if (favorite != null)
            {
                favorite.name = name;
            }
        }

        public bool IsRoot()
        {
            // The root constructor leaves both null, so having neither is what marks a root.
            return folder == null && favorite == null;
        }

        public bool IsFolder()
        {
            return folder != null;
        }

        public bool IsFavorite()
        {
            return favorite != null;
        }
    }
}
