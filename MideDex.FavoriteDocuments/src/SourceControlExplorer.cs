using System;
using System.Reflection;
using System.Runtime.InteropServices;
using EnvDTE80;

namespace FavoriteDocumentsSCE
{
    /// <summary>
    /// Source Control Explorer, reached through the DTE's version control extension. The
    /// extension is late bound, since no Team Foundation package is referenced. Where Visual
    /// Studio has no version control extension the constructor throws COMException.
    /// </summary>
    public class Explorer
    {
        private const string VersionControlExt = "Microsoft.VisualStudio.TeamFoundation.VersionControl.VersionControlExt";

        private const string NotAvailable = "Source Control Explorer is not available.";

        private object versionControlExt;

        public Explorer(DTE2 dte)
        {
            try
            {
                versionControlExt = dte.GetObject(VersionControlExt);
            }
            catch (Exception e)
            {
                throw new COMException(NotAvailable, e);
            }
            if (versionControlExt == null)
            {
                throw new COMException(NotAvailable);
            }
        }

        /// <summary>
        /// The server path of the folder shown, e.g. "$/Project/Src"; null while the explorer
        /// is not open.
        /// </summary>
        public string GetSelectedFolderPath()
        {
            object folder = Get(Get(versionControlExt, "Explorer"), "CurrentFolderItem");
            return Get(folder, "SourceServerPath") as string;
        }

        /// <summary>
        /// Shows the folder of that server path in Source Control Explorer.
        /// </summary>
        public void SelectFolder(string path)
        {
            object explorer = Get(versionControlExt, "Explorer");
            if (explorer != null)
            {
                explorer.GetType().InvokeMember("Navigate", BindingFlags.InvokeMethod, null, explorer, new object[] { path });
            }
        }

        private static object Get(object target, string property)
        {
            if (target == null)
            {
                return null;
            }
            return target.GetType().InvokeMember(property, BindingFlags.GetProperty, null, target, null);
        }
    }
}
