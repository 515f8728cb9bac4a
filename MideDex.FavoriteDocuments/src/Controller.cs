/*
 * Wires the favorites feature together. It listens to menu commands, tool-window clicks and
 * solution open/close events, shows the add or organize dialogs, updates the in-memory model,
 * pushes the combined favorites to both the menu and the tool window, and writes them to storage.
 * Favorites come in two sets, global and solution-specific, and both are reloaded from storage
 * whenever a solution opens or closes. Each confirmed add follows the same order: add to the
 * model, refresh the views from the model's combined favorites, save, then remember the chosen
 * folder. Settings are loaded once during construction and saved whenever SetSettings replaces
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace MideDex.FavoriteDocuments
{
    internal class Controller
    {
        /// <summary>
        /// Compared with the object kind of the active window when that window has no document
        /// path, to send Add to Favorites to the folder selected in Source Control Explorer instead
        /// of rejecting the window.
        /// </summary>
        private const string SourceControlExplorerKind = "{99B8FA2F-AB90-4F57-9C32-949F146F1914}";

        private VSServices vs;
        private MenuManager menuManager;
        private Model model;
        private ToolControl toolControl;
        /// <summary>
        /// Folder chosen in the most recent confirmed add dialog, passed to the next add dialog; it
        /// starts as an empty string.
        /// </summary>
        private string lastSelectedFolder;
        /// <summary>
        /// Starts as a default Settings instance, replaced by LoadSettings only when storage
        /// returns non-null, and handed to both views on every refresh.
        /// </summary>
        private Settings settings;
        private SolutionEventsSink solutionEventsSink;
        private IVsSolution vsSolution;
        /// <summary>
        /// Filled by AdviseSolutionEvents in the constructor; Close needs the same cookie to
        /// unadvise the sink.
        /// </summary>
        private uint sinkCookie;

        /// <summary>
        /// Order matters here: settings are loaded before any view refresh reads them, handlers are
        /// attached to the menu and the tool window before Load pushes favorites to them, and the
        /// solution sink is advised before the first Load so that a solution opened later triggers
        /// a reload.
        /// </summary>
        public Controller(Package package)
        {
            vs = new VSServices(package);
            lastSelectedFolder = "";
            settings = new Settings();
            LoadSettings();
            menuManager = new MenuManager(vs);
            menuManager.AddToFavorites += OnAddToFavorites;
            menuManager.AddAllToFavorites += OnAddAllToFavorites;
            menuManager.AddExternalDocument += OnAddExternalDocument;
            menuManager.OrganizeFavorites += OnOrganizeFavorites;
            menuManager.SolutionExplorerAddToFavorites += OnSolutionExplorerAddToFavorites;
            menuManager.SolutionExplorerMultipleAddToFavorites += OnSolutionExplorerMultipleAddToFavorites;
            menuManager.FavoriteDocumentsTool += OnFavoriteDocumentsTool;
            menuManager.OpenFavorite += OnFavorite;
            menuManager.OpenAll += OnOpenAll;
            model = new Model();
            toolControl = new ToolControl();
            // The tool window raises the same open events as the menu, so both share OnFavorite
            // and OnOpenAll.
            toolControl.OpenFavorite += OnFavorite;
            toolControl.OpenAll += OnOpenAll;
            solutionEventsSink = new SolutionEventsSink();
            vsSolution = ((IServiceProvider)package).GetService(typeof(SVsSolution)) as IVsSolution;
            vsSolution.AdviseSolutionEvents(solutionEventsSink, out sinkCookie);
            solutionEventsSink.AfterCloseSolution += OnAfterCloseSolution;
            solutionEventsSink.AfterOpenSolution += OnAfterOpenSolution;
            Load();
        }

        /// <summary>
        /// Views are redrawn with the new settings before they are persisted, so a failed save
        /// still leaves them applied for the session. After a failed load the model holds no
        /// favorites, and the views stay empty.
        /// </summary>
        public void SetSettings(Settings newSettings)
        {
            settings = newSettings;
            UpdateFavorites(model.GetAllFavorites());
            SaveSettings();
        }

        public Settings GetSettings()
        {
            return settings;
        }

        /// <summary>
        /// Unadvises with the cookie from the constructor, then hands a null set through
        /// UpdateFavorites, which clears the model and both views before the services are closed.
        /// </summary>
        public void Close()
        {
            vsSolution.UnadviseSolutionEvents(sinkCookie);
            UpdateFavorites(null);
            vs.Close();
        }

        /// <summary>
        /// Restyles the same tool control on every call unless the DTE reports a version string of
        /// exactly "10.0".
        /// </summary>
        public ToolControl GetToolControl()
        {
            if (!vs.GetDTE().Version.Equals("10.0"))
            {
                Styler.ApplyVS12Style(toolControl);
            }
            return toolControl;
        }

        /// <summary>
        /// Both solution events call the full Load, so the solution-specific set always follows
        /// whichever solution is ready, and only the global file is read when none is.
        /// </summary>
        private void OnAfterCloseSolution()
        {
            Load();
        }

        private void OnAfterOpenSolution()
        {
            Load();
        }

        /// <summary>
        /// Handles three cases for the active window. With no window, a hint is shown. A window
        /// without a document path goes to the Source Control Explorer flow if its kind matches,
        /// and is otherwise rejected by title. A document goes through the common add dialog with
        /// its view kind and position.
        /// </summary>
        private void OnAddToFavorites()
        {
            WindowInfo windowInfo = vs.GetActiveWindow();
            if (windowInfo == null)
            {
                MessageBox.Show("Please open a document first.", "Add to Favorites", MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            else if (windowInfo.documentPath == null)
            {
                if (windowInfo.objectKind == SourceControlExplorerKind)
                {
                    OnSourceControlExplorerAddToFavorites();
                }
                else
                {
                    MessageBox.Show(windowInfo.title + " is not a document and can't be added to favorites.",
                        "Add to Favorites", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else
            {
                AddDocumentToFavorites(windowInfo.title, windowInfo.documentPath, windowInfo.viewKind, windowInfo.position);
            }
        }

        /// <summary>
        /// Builds one favorite per open document, keeping each window's view kind and position, and
        /// passes the list to the shared bulk-add dialog; a null or empty window list only shows a
        /// hint.
        /// </summary>
        private void OnAddAllToFavorites()
        {
            List<WindowInfo> windows = vs.GetOpenDocuments();
            if (windows == null || windows.Count < 1)
            {
                MessageBox.Show("Please open a document first.", "Add All to Favorites", MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            else
            {
                List<Favorite> favorites = new List<Favorite>();
                foreach (WindowInfo window in windows)
                {
                    favorites.Add(vs.CreateFavoriteWithLocalPath(window.title, window.documentPath, window.viewKind, window.position));
                }
                MultipleAddToFavorites(favorites);
            }
        }

        private void OnSolutionExplorerMultipleAddToFavorites(List<Favorite> favorites)
        {
            MultipleAddToFavorites(favorites);
        }

        /// <summary>
        /// One dialog picks the folder and the solution-specific choice for the whole batch, so
        /// every favorite lands in the same place. For example, three open documents with folder
        /// "Work" chosen become three entries under "Work". Cancelling adds nothing, and the global
        /// file is rewritten only when the batch is not solution-specific.
        /// </summary>
        private void MultipleAddToFavorites(List<Favorite> favorites)
        {
            AddAllToFavoritesDialog dialog = new AddAllToFavoritesDialog((uint)favorites.Count, model.GetCombinedFolderNames(), lastSelectedFolder, vs.IsSolutionReady(), vs.IsSolutionReady());
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                foreach (Favorite favorite in favorites)
                {
                    model.AddFavorite(favorite, dialog.GetSelectedFolder(), dialog.GetSolutionSpecific());
                }
                UpdateCombinedFavorites(model.GetAllFavorites().GetCombinedFavorites());
                Save(model.GetAllFavorites(), !dialog.GetSolutionSpecific());
                lastSelectedFolder = dialog.GetSelectedFolder();
            }
        }

        /// <summary>
        /// The dialog gets the solution directory only when a solution is ready, otherwise null.
        /// The selected document string becomes the favorite's absolute path, which OpenFavorite
        /// later runs as a command.
        /// </summary>
        private void OnAddExternalDocument()
        {
            AddExternalDocumentDialog dialog = new AddExternalDocumentDialog(model.GetCombinedFolderNames(), lastSelectedFolder, vs.IsSolutionReady() ? vs.GetSolutionDirectory() : null);
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                model.AddFavorite(Favorite.CreateExternalDocumentFavorite(dialog.GetSelectedName(), dialog.GetSelectedDocument()), dialog.GetSelectedFolder(), dialog.GetSolutionSpecific());
                UpdateCombinedFavorites(model.GetAllFavorites().GetCombinedFavorites());
                Save(model.GetAllFavorites(), !dialog.GetSolutionSpecific());
                lastSelectedFolder = dialog.GetSelectedFolder();
            }
        }

        /// <summary>
        /// The dialog returns a whole new set that replaces the model. Passing true rewrites the
        /// global file every time, and the solution-specific file as well when a solution is ready.
        /// </summary>
        private void OnOrganizeFavorites()
        {
            OrganizeFavoritesDialog dialog = new OrganizeFavoritesDialog(model.GetAllFavorites(), vs.IsSolutionReady());
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                UpdateFavorites(dialog.GetAllOrganizedFavorites());
                Save(model.GetAllFavorites(), true);
            }
        }

        /// <summary>
        /// Document links go straight to the common document dialog. Other items get a suggested
        /// name with ".se" appended for Solution Explorer links (e.g. "Utils" becomes "Utils.se"),
        /// and the name chosen in the dialog overwrites the incoming favorite before it is stored.
        /// </summary>
        private void OnSolutionExplorerAddToFavorites(Favorite f)
        {
            if (f.IsDocumentLink())
            {
                AddDocumentToFavorites(f.name, f.absolutePath, f.viewKind, f.position);
            }
            else
            {
                AddToFavoritesDialog dialog = new AddToFavoritesDialog((f.name) + (f.IsSolutionExplorerLink() ? ".se" : ""), model.GetCombinedFolderNames(), lastSelectedFolder, false, f.IsSolutionExplorerLink());
                dialog.Owner = Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    f.name = dialog.GetSelectedName();
                    model.AddFavorite(f, dialog.GetSelectedFolder(), dialog.GetSolutionSpecific());
                    UpdateCombinedFavorites(model.GetAllFavorites().GetCombinedFavorites());
                    Save(model.GetAllFavorites(), !dialog.GetSolutionSpecific());
                    lastSelectedFolder = dialog.GetSelectedFolder();
                }
            }
        }

        private void OnSourceControlExplorerAddToFavorites()
        {
            string folderPath = vs.GetSourceControlExplorerSelectedFolderPath();
            if (folderPath == null || folderPath.Length == 0)
            {
                MessageBox.Show("Please select a folder first.", "Add Source Control Explorer Folder to Favorites", MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            else
            {
                // The suggested name is the last segment after '/', plus ".sce": "$/Proj/Src"
                // gives "Src.sce". A path with no '/', or one ending in '/' such as "$/Proj/"
                // (where the index equals Length-1), keeps the whole path as its name.
                int index = folderPath.LastIndexOf('/');
                string folderName = (index >= 0 && index < folderPath.Length - 1 ? folderPath.Substring(index + 1) : folderPath);
                Favorite favorite = Favorite.CreateSourceControlExplorerFavorite(folderName + ".sce", folderPath);
                AddToFavoritesDialog dialog = new AddToFavoritesDialog(favorite.name, model.GetCombinedFolderNames(),
                    lastSelectedFolder,
                    vs.IsSolutionReady(), vs.IsSolutionReady());
                dialog.Owner = Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    favorite.name = dialog.GetSelectedName();
                    model.AddFavorite(favorite, dialog.GetSelectedFolder(), dialog.GetSolutionSpecific());
                    UpdateCombinedFavorites(model.GetAllFavorites().GetCombinedFavorites());
                    Save(model.GetAllFavorites(), !dialog.GetSolutionSpecific());
                    lastSelectedFolder = dialog.GetSelectedFolder();
                }
            }
        }

        private void OnFavoriteDocumentsTool()
        {
            vs.ShowToolWindow();
        }

        /// <summary>
        /// Holding Ctrl at the moment of the click asks for a new window; only the solution branch
        /// of OpenFavorite uses that flag.
        /// </summary>
        private void OnFavorite(Favorite f)
        {
            OpenFavorite(f, Utils.IsCtrlDown());
        }

        /// <summary>
        /// Dispatches on the favorite's kind in a fixed order. Any view kind other than the four
        /// special kinds falls through to the document branch. An ApplicationException from opening
        /// a solution, selecting a Solution Explorer item or opening a file is shown in a message
        /// box; the source control branch has no handler here.
        /// </summary>
        private void OpenFavorite(Favorite f, bool openInNewWindow)
        {
            if (f.IsSolutionLink())
            {
                try
                {
                    vs.OpenSolution(f.absolutePath, openInNewWindow);
                }
                catch (ApplicationException e)
                {
                    MessageBox.Show(e.Message, "Open the Favorite Solution", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
            else if (f.IsSolutionExplorerLink())
            {
                try
                {
                    vs.SelectSolutionExplorerItem(f.path);
                }
                catch (ApplicationException e)
                {
                    MessageBox.Show(e.Message, "Select the Favorite Solution Explorer Item", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
            else if (f.IsSourceControlExplorerLink())
            {
                vs.SelectSourceControlExplorerFolder(f.absolutePath);
            }
            else if (f.IsExternalDocumentLink())
            {
                // The stored absolute path is the command to run. The working directory is the
                // solution directory when a solution is ready, otherwise null. This branch catches
                // every exception type, not only ApplicationException, and shows the path together
                // with the error.
                try
                {
                    String command = f.absolutePath;
                    String solutionDirectory = null;
                    if (vs.IsSolutionReady())
                    {
                        solutionDirectory = vs.GetSolutionDirectory();
                    }
                    // Strings that contain a quote go to WindowsShell.Execute; plain strings are
                    // passed whole to ProcessStartInfo as the file name.
                    if (command.Contains("\""))
                    {
                        WindowsShell.Execute(command, solutionDirectory);
                    }
                    else
                    {
                        System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(command);
                        startInfo.WorkingDirectory = solutionDirectory;
                        System.Diagnostics.Process.Start(startInfo);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("Can't start " + f.absolutePath+Environment.NewLine + e.Message, "External Document", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                // Resolution order is the solution-relative file if it exists, then the absolute
                // path, then the raw stored path.
                string file = FindSolutionRelativeFile(f);
                if (file == null)
                {
                    file = ((f.absolutePath != null) ? f.absolutePath : f.path);
                }
                try
                {
                    vs.OpenFile(file, f.viewKind, f.position);
                }
                catch (ApplicationException e)
                {
                    MessageBox.Show(e.Message, "Open the Favorite Document", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Only relative paths are tried, and only while a solution is ready. For example, path
        /// "src\a.cs" under solution directory "C:\w" gives "C:\w\src\a.cs" if that file exists;
        /// otherwise the method returns null and the caller falls back.
        /// </summary>
        private string FindSolutionRelativeFile(Favorite f)
        {
            if (vs.IsSolutionReady() && f.path != null && !Path.IsPathRooted(f.path))
            {
                string localFile = Path.Combine(vs.GetSolutionDirectory(), f.path);
                if (File.Exists(localFile))
                {
                    return localFile;
                }
            }
            return null;
        }

        /// <summary>
        /// Ctrl is read once, so every item gets the same choice. Only the folder's own favorites
        /// open, not those in its subfolders.
        /// </summary>
        private void OnOpenAll(Folder folder)
        {
            bool openInNewWindow = Utils.IsCtrlDown();
            foreach (Favorite f in folder.favorites)
            {
                OpenFavorite(f, openInNewWindow);
            }
        }

        /// <summary>
        /// The global set is written only when asked, but the solution-specific set is written
        /// whenever a solution is ready, so even a global add rewrites that file. A storage
        /// ApplicationException is shown and otherwise ignored, and the model keeps the change.
        /// </summary>
        private void Save(AllFavorites favorites, bool saveGlobal)
        {
            try
            {
                if (saveGlobal)
                {
                    Storage.SaveGlobal(favorites.GetGlobalFavorites());
                }
                if (vs.IsSolutionReady())
                {
                    Storage.SaveSolutionSpecific(Storage.GetSolutionSpecificStorageFile(vs.GetSolutionFile()), favorites.GetSolutionSpecificFavorites());
                }
            }
            catch (ApplicationException e)
            {
                MessageBox.Show(e.Message, "Save Favorite Documents", MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Reads the global file, and the solution-specific file when a solution is ready, then
        /// replaces the model and both views. If loading throws ApplicationException, allFavorites
        /// stays null and the views are cleared rather than left showing old data.
        /// </summary>
        private void Load()
        {
            AllFavorites allFavorites = null;
            try
            {
                Favorites favorites = Storage.Load(Storage.GetGlobalStorageFile());
                Favorites solutionSpecificFavorites = null;
                if (vs.IsSolutionReady())
                {
                    string solutionSpecificStorageFile = Storage.GetSolutionSpecificStorageFile(vs.GetSolutionFile());
                    // If solution specific storage file does not exist then check for the old-style file and move it if any.
                    if (!File.Exists(solutionSpecificStorageFile))
                    {
                        string oldSolutionSpecificStorageFile = Storage.GetOldSolutionSpecificStorageFile(vs.GetSolutionFile());
                        if (File.Exists(oldSolutionSpecificStorageFile))
                        {
                            // After a successful move the old file no longer exists, so later
                            // loads skip this branch.
                            File.Move(oldSolutionSpecificStorageFile, solutionSpecificStorageFile);
                        }
                    }
                    solutionSpecificFavorites = Storage.Load(solutionSpecificStorageFile);
                }
                allFavorites = new AllFavorites(favorites, solutionSpecificFavorites);
            }
            catch (ApplicationException e)
            {
                MessageBox.Show(e.Message, "Load Favorite Documents", MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
            UpdateFavorites(allFavorites);
        }

        /// <summary>
        /// Null is accepted and clears both views; otherwise the views receive the set combined
        /// from the global and solution-specific favorites.
        /// </summary>
        private void UpdateFavorites(AllFavorites allFavorites)
        {
            model.SetAllFavorites(allFavorites);
            UpdateCombinedFavorites(allFavorites == null ? null : allFavorites.GetCombinedFavorites());
        }

        /// <summary>
        /// Both views always get the same set together with the current settings.
        /// </summary>
        private void UpdateCombinedFavorites(Favorites combinedFavorites)
        {
            menuManager.UpdateFavorites(combinedFavorites, settings);
            toolControl.UpdateFavorites(combinedFavorites, settings);
        }

        /// <summary>
        /// The dialog may rename the document; the stored favorite is built from the chosen name
        /// plus the original absolute path, view kind and position.
        /// </summary>
        private void AddDocumentToFavorites(string name, string absolutePath, string viewKind, Position position)
        {
            AddToFavoritesDialog dialog = new AddToFavoritesDialog(name, model.GetCombinedFolderNames(), lastSelectedFolder, vs.IsSolutionReady(), vs.IsSolutionReady());
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                model.AddFavorite(vs.CreateFavoriteWithLocalPath(dialog.GetSelectedName(), absolutePath, viewKind, position), dialog.GetSelectedFolder(), dialog.GetSolutionSpecific());
                UpdateCombinedFavorites(model.GetAllFavorites().GetCombinedFavorites());
                Save(model.GetAllFavorites(), !dialog.GetSolutionSpecific());
                lastSelectedFolder = dialog.GetSelectedFolder();
            }
        }
        /// <summary>
        /// A null result or a reported failure both leave the default Settings created in the
        /// constructor in place.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                Settings loadedSettings = Storage.LoadSettings();
                if (loadedSettings != null)
                {
                    settings = loadedSettings;
                }
            }
            catch (ApplicationException e)
            {
                MessageBox.Show(e.Message, "[Favorite Documents] Load settings", MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private void SaveSettings()
        {
            try
            {
                Storage.SaveSettings(settings);
            }
            catch (ApplicationException e)
            {
                MessageBox.Show(e.Message, "[Favorite Documents] Save settings", MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
    }
}
