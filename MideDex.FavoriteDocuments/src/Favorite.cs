using System.Xml.Serialization;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// Serialized as XML through its public fields, so renaming a field breaks reading saved files.
    /// </summary>
    public class Favorite
    {
        // display name
        public string name;

        // "Solution Explorer" : path of the virtual solution item
        // documents           : file path, relative to the solution directory where possible
        // otherwise           : null
        public string path;

        // "Source Control Explorer" : path of the folder in the source control system
        // otherwise                 : absolute file path
        public string absolutePath;

        // "Solution", "Solution Explorer", "Source Control Explorer", "External Document"
        // or the view kind of the document
        public string viewKind;

        // caret and scroll position for document views
        public Position position;

        public static Favorite CreateSolutionFavorite(string name, string absolutePath)
        {
            return new Favorite(name, null, absolutePath, "Solution");
        }

        public static Favorite CreateSolutionExplorerFavorite(string name, string path)
        {
            return new Favorite(name, path, null, "Solution Explorer");
        }

        public static Favorite CreateSourceControlExplorerFavorite(string name, string absolutePath)
        {
            return new Favorite(name, null, absolutePath, "Source Control Explorer");
        }

        public static Favorite CreateExternalDocumentFavorite(string name, string absolutePath)
        {
            return new Favorite(name, null, absolutePath, "External Document");
        }

        /// <summary>
        /// Parameterless constructor needed by XmlSerializer.
        /// </summary>
        public Favorite()
        {
        }

        public Favorite(string name_, string path_, string absolutePath_, string viewKind_, Position position_)
        {
            name = name_;
            path = path_;
            absolutePath = absolutePath_;
            viewKind = viewKind_;
            position = position_;
        }

        public bool IsSolutionLink()
        {
            return viewKind == "Solution";
        }

        public bool IsSolutionExplorerLink()
        {
            return viewKind == "Solution Explorer";
        }

        public bool IsSourceControlExplorerLink()
        {
            return viewKind == "Source Control Explorer";
        }

        public bool IsExternalDocumentLink()
        {
            return viewKind == "External Document";
        }

        /// <summary>
        /// Anything not of the four special kinds is a document, and its viewKind is an editor view
        /// kind.
        /// </summary>
        public bool IsDocumentLink()
        {
            return !IsSolutionLink() && !IsSolutionExplorerLink() && !IsSourceControlExplorerLink() && !IsExternalDocumentLink();
        }

        /// <summary>
        /// Special links carry no position, so it stays null.
        /// </summary>
        private Favorite(string name_, string path_, string absolutePath_, string viewKind_)
        {
            name = name_;
            path = path_;
            absolutePath = absolutePath_;
            viewKind = viewKind_;
        }
    }
}
