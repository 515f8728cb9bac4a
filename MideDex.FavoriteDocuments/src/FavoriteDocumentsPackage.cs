using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Task = System.Threading.Tasks.Task;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// The class Visual Studio loads. It is loaded at start-up, with or without a solution, so the
    /// Favorites menu is filled before its first click, and it creates the one Controller, from
    /// which everything else hangs.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideToolWindow(typeof(FavoriteDocumentsToolWindow))]
    [ProvideOptionPage(typeof(OptionsPageGeneral), "Favorite Documents", "General", 0, 0, true)]
    [ProvideAutoLoad(VSConstants.UICONTEXT.NoSolution_string, PackageAutoLoadFlags.BackgroundLoad)]
    [ProvideAutoLoad(VSConstants.UICONTEXT.SolutionExists_string, PackageAutoLoadFlags.BackgroundLoad)]
    [Guid(GuidList.guidFavoriteDocumentsPkgString)]
    public sealed class FavoriteDocumentsPackage : AsyncPackage
    {
        private static Controller controller;

        /// <summary>
        /// Null until the package has initialized.
        /// </summary>
        internal static Controller GetController()
        {
            return controller;
        }

        public static ToolControl GetToolControl()
        {
            return controller.GetToolControl();
        }

        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
            controller = new Controller(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && controller != null)
            {
                controller.Close();
                controller = null;
            }
            base.Dispose(disposing);
        }
    }
}
