/*
 * Hosts the favorites tool control in a Visual Studio tool window pane with a fixed caption, icon
 * and toolbar.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace MideDex.FavoriteDocuments
{
    [Guid("A6EF1050-D075-4F94-9BC6-3E1D626E1F39")]
    public class FavoriteDocumentsToolWindow : ToolWindowPane
    {
        public const string windowCaption = "Favorite Documents";

        public FavoriteDocumentsToolWindow() : base(null)
        {
            Caption = windowCaption;
            // Bitmap 301 and command 4099 must match the resources and command table the package
            // uses.
            BitmapResourceID = 301;
            // Index 0 picks the first image in that bitmap strip.
            BitmapIndex = 0;
            ToolBar = new CommandID(GuidList.guidFavoriteDocumentsCmdSet, PkgCmdIDList.idToolWindowToolbar);
            // The pane shows whatever control the package returns rather than creating its own.
            Content = FavoriteDocumentsPackage.GetToolControl();
        }
    }
}
