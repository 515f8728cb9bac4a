/*
 * Builds and maintains the extension's Visual Studio menu commands and turns their clicks into the
 * events declared here. The constructor registers the fixed commands once: five plain commands and
 * two Solution Explorer commands whose visibility is decided on each status query. UpdateFavorites
 * rebuilds the dynamic part whenever the favorites change. It removes every folder and favorite
 * command it registered before and registers fresh ones, each bound through a lambda to one Folder
 * or Favorite. Command IDs are computed from the PkgCmdIDList constants, so each folder and
 * sub-folder gets its own fixed ID block, and items beyond the size limits are left out.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell;
using System.ComponentModel.Design;

namespace MideDex.FavoriteDocuments {

    /// <summary>
    /// Every handler raises its event only when a subscriber is attached, and hands any exception
    /// to ExceptionHandler.UnhandledException instead of letting it leave the handler.
    /// </summary>
    class MenuManager {
        public delegate void EventHandler();
        public delegate void SolutionExplorerAddEventHandler(Favorite f);
        public delegate void SolutionExplorerMultipleAddEventHandler(List<Favorite> favorites);
        public delegate void FavoriteEventHandler(Favorite f);
        public delegate void FolderEventHandler(Folder f);

        /// <summary>
        /// The parameterless events are raised by the fixed commands; the others carry the clicked
        /// favorite, the folder, or the Solution Explorer selection.
        /// </summary>
        public event EventHandler AddToFavorites;
        public event EventHandler AddAllToFavorites;
        public event EventHandler AddExternalDocument;
        public event EventHandler OrganizeFavorites;
        public event EventHandler FavoriteDocumentsTool;
        public event FavoriteEventHandler OpenFavorite;
        public event FolderEventHandler OpenAll;
        public event SolutionExplorerAddEventHandler SolutionExplorerAddToFavorites;
        public event SolutionExplorerMultipleAddEventHandler SolutionExplorerMultipleAddToFavorites;
        /// <summary>
        /// Command service obtained from VSServices; every command this class creates is added to
        /// it and later removed from it.
        /// </summary>
        private OleMenuCommandService mcs;
        private VSServices vsServices;
        /// <summary>
        /// The set last passed to UpdateFavorites; while it is null, no folder or favorite commands
        /// are registered.
        /// </summary>
        private Favorites favorites;
        /// <summary>
        /// Favorite and Open all commands currently registered, kept so that the next
        /// UpdateFavorites can remove them.
        /// </summary>
        private List<OleMenuCommand> commands;
        /// <summary>
        /// Folder and sub-folder commands currently registered, rebuilt by UpdateFolderCommands.
        /// </summary>
        private List<OleMenuCommand> folderCommands;

        public MenuManager(VSServices vsServices_) {
            vsServices = vsServices_;
            mcs = vsServices.GetMCS();
            commands = new List<OleMenuCommand>();
            folderCommands = new List<OleMenuCommand>();
            mcs.AddCommand(
                CreateMenuCommand(
                    OnAddToFavorites,
                    PkgCmdIDList.cmdidAddToFavorites
                )
            );
            mcs.AddCommand(
                CreateMenuCommand(
                    OnAddAllToFavorites,
                    PkgCmdIDList.cmdidAddAllToFavorites
                )
            );
            mcs.AddCommand(
                CreateMenuCommand(
                    OnAddExternalDocument,
                    PkgCmdIDList.cmdidAddExternalDocument
                )
            );
            mcs.AddCommand(
                CreateMenuCommand(
                    OnOrganizeFavorites,
                    PkgCmdIDList.cmdidOrganizeFavorites
                )
            );
            mcs.AddCommand(
                CreateMenuCommand(
                    OnFavoriteDocumentsTool,
                    PkgCmdIDList.cmdidFavoriteDocumentsTool
                )
            );
            mcs.AddCommand(
                CreateDynamicMenuCommand(
                    OnSolutionExplorerAddToFavorites,
                    OnSolutionExplorerAddToFavoritesQueryStatus,
                    PkgCmdIDList.cmdidSolutionExplorerAddToFavorites
                )
            );
            mcs.AddCommand(
                CreateDynamicMenuCommand(
                    OnSolutionExplorerLinkAddToFavorites,
                    OnSolutionExplorerLinkAddToFavoritesQueryStatus,
                    PkgCmdIDList.cmdidSolutionExplorerLinkAddToFavorites
                )
            );
            // The favorites field is still null here, so this call only clears the empty list;
            // folder commands first appear with UpdateFavorites.
            UpdateFolderCommands();
        }

        public void UpdateFavorites(Favorites favorites_, Settings settings) {
            favorites = favorites_;
            // This runs after the field is assigned because UpdateFolderCommands reads that field.
            UpdateFolderCommands();
            // The old commands are removed before new ones are created, so the fresh commands can
            // take the same IDs.
            foreach (OleMenuCommand cmd in commands) {
                mcs.RemoveCommand(cmd);
            }
            commands.Clear();
            // A null set leaves only the fixed commands in the menus.
            if (favorites == null) {
                return;
            }
            // Root-level favorites take the first ID block, starting at the root placeholder;
            // passing a null folder means they get no Open all entry.
            AddFavoriteCommands(null, favorites.GetFavorites(), PkgCmdIDList.cmdidRootFavoritesPlaceholder, settings);
            // Top-level folder i owns the block after the root one, so its favorites start at root
            // placeholder + (i + 1) * maxNumberOfFavorites. Its j-th sub-folder's favorites start
            // at sub-folder placeholder + (i * maxNumberOfSubFolders + j) * maxNumberOfFavorites.
            // With limits of 4 and 20, folder i = 1 starts at root + 40 and its sub-folder j = 2
            // at sub-folder placeholder + 120. Each block is 20 IDs wide, which matches the cap in
            // AddFavoriteCommands.
            uint i = 0;
            foreach (Folder f in favorites.GetFolders()) {
                // Folders past the limit get no commands, the same cut-off that
                // UpdateFolderCommands uses.
                if (i >= PkgCmdIDList.maxNumberOfFolders) {
                    break;
                }
                uint j = 0;
                foreach(var child in f.GetFolders()) {
                    if (j >= PkgCmdIDList.maxNumberOfSubFolders) {
                        break;
                    }
                    AddFavoriteCommands(child, child.GetFavorites(), PkgCmdIDList.cmdidSubFolderFavoritesPlaceholder + (i * PkgCmdIDList.maxNumberOfSubFolders + j) * PkgCmdIDList.maxNumberOfFavorites, settings);
                    j++;
                }
                AddFavoriteCommands(f, f.GetFavorites(), PkgCmdIDList.cmdidRootFavoritesPlaceholder + ((i + 1) * PkgCmdIDList.maxNumberOfFavorites), settings);
                i++;
            }
        }

        /// <summary>
        /// Registers one command per favorite, with consecutive IDs starting at idOffset, and stops
        /// once maxNumberOfFavorites IDs have been used.
        /// </summary>
        private void AddFavoriteCommands(Folder folder, List<Favorite> favorites, uint idOffset, Settings settings) {
            uint i = 0;
            // An Open all entry comes first only for a folder that has no sub-folders and at least
            // two favorites, and only when showOpenAll is on. It takes ID idOffset and counts
            // toward the cap, so one fewer favorite fits. The settings value is read only when the
            // earlier checks pass.
            if (folder != null && folder.GetFolders().Count == 0 && favorites.Count > 1 && settings.showOpenAll) {
                OleMenuCommand cmd = 
                    CreateDynamicMenuCommand(
                        (object sender, EventArgs e) => OnOpenAll(folder), 
                        (object sender, EventArgs e) => OnOpenAllQueryStatus(sender), 
                        idOffset + i
                    );
                mcs.AddCommand(cmd);
                commands.Add(cmd);
                i++;
            }
            foreach (Favorite f in favorites) {
                if (i >= PkgCmdIDList.maxNumberOfFavorites) {
                    break;
                }
                // Each lambda captures the favorite of its own iteration, so the entry opens and
                // labels the favorite it was created for.
                OleMenuCommand cmd =
                    CreateDynamicMenuCommand(
                        (object sender, EventArgs e) => OnFavorite(f),
                        (object sender, EventArgs e) => OnFavoriteQueryStatus(sender, f),
                        idOffset + i
                    );
                mcs.AddCommand(cmd);
                commands.Add(cmd);
                i++;
            }
        }

        /// <summary>
        /// The favorite comes from the lambda that created the command, not from the sender.
        /// </summary>
        private void OnFavorite(Favorite f) {
            try {
                if (OpenFavorite != null) {
                    OpenFavorite(f);
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        /// <summary>
        /// This runs before the entry is displayed, so the label shows the favorite's name at that
        /// moment.
        /// </summary>
        private void OnFavoriteQueryStatus(object sender, Favorite f) {
            try {
                OleMenuCommand cmd = sender as OleMenuCommand;
                if (cmd != null) {
                    cmd.Text = f.name;
                    cmd.Visible = true;
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void OnOpenAll(Folder f) {
            try {
                if (OpenAll != null) {
                    OpenAll(f);
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void OnOpenAllQueryStatus(object sender) {
            try {
                OleMenuCommand cmd = sender as OleMenuCommand;
                if (cmd != null) {
                    cmd.Text = "Open all";
                    cmd.Visible = true;
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void OnAddToFavorites(object sender, EventArgs args) {
            try {
                if (AddToFavorites != null) {
                    AddToFavorites();
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void OnAddAllToFavorites(object sender, EventArgs args) {
            try {
                if (AddAllToFavorites != null) {
                    AddAllToFavorites();
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void OnAddExternalDocument(object sender, EventArgs args) {
            try {
                if (AddExternalDocument != null) {
                    AddExternalDocument();
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void OnOrganizeFavorites(object sender, EventArgs args) {
            try {
                if (OrganizeFavorites != null) {
                    OrganizeFavorites();
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void OnFavoriteDocumentsTool(object sender, EventArgs args) {
            try {
                if (FavoriteDocumentsTool != null) {
                    FavoriteDocumentsTool();
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        /// <summary>
        /// The entry is shown only for a ready solution, and only when a single document or
        /// solution item is selected or when more than one document is selected.
        /// </summary>
        private void OnSolutionExplorerAddToFavoritesQueryStatus(object sender, EventArgs args) {
            try {
                OleMenuCommand cmd = sender as OleMenuCommand;
                if (cmd != null) {
                    cmd.Visible = vsServices.IsSolutionReady() && 
                        ((vsServices.GetSelectedSolutionExplorerDocumentOrSolutionItem() != null) || 
                        (vsServices.GetSelectedSolutionExplorerDocuments().Count > 1));
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void OnSolutionExplorerLinkAddToFavoritesQueryStatus(object sender, EventArgs args) {
            try {
                OleMenuCommand cmd = sender as OleMenuCommand;
                if (cmd != null) {
                    cmd.Visible = vsServices.IsSolutionReady() && (vsServices.GetSelectedSolutionExplorerLinkItem() != null);
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        /// <summary>
        /// The two checks are independent: when both a single item and several documents are
        /// reported, both events are raised in one click. Each selection is queried again rather
        /// than reusing the value that was tested.
        /// </summary>
        private void OnSolutionExplorerAddToFavorites(object sender, EventArgs args) {
            try {
                if (SolutionExplorerAddToFavorites != null && vsServices.GetSelectedSolutionExplorerDocumentOrSolutionItem() != null) {
                    SolutionExplorerAddToFavorites(vsServices.GetSelectedSolutionExplorerDocumentOrSolutionItem());
                }
                if (SolutionExplorerMultipleAddToFavorites != null && vsServices.GetSelectedSolutionExplorerDocuments().Count > 1) {
                    SolutionExplorerMultipleAddToFavorites(vsServices.GetSelectedSolutionExplorerDocuments());
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        /// <summary>
        /// The link item is passed on as returned; whether the entry is offered at all is decided
        /// by OnSolutionExplorerLinkAddToFavoritesQueryStatus.
        /// </summary>
        private void OnSolutionExplorerLinkAddToFavorites(object sender, EventArgs args) {
            try {
                if (SolutionExplorerAddToFavorites != null) {
                    SolutionExplorerAddToFavorites(vsServices.GetSelectedSolutionExplorerLinkItem());
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        /// <summary>
        /// Labels a folder entry with the folder's name and hides it when ChildrenFavoritesCount
        /// returns zero.
        /// </summary>
        private void OnFolderQueryStatus(object sender, Folder f) {
            try {
                OleMenuCommand cmd = sender as OleMenuCommand;
                if (cmd != null) {
                    cmd.Text = f.name;
                    cmd.Visible = (f.ChildrenFavoritesCount() > 0);
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        /// <summary>
        /// Plain command with no status callback, identified by the package's command-set GUID and
        /// the given ID.
        /// </summary>
        private MenuCommand CreateMenuCommand(System.EventHandler onClick, uint id) {
            CommandID cmdId = new CommandID(GuidList.guidFavoriteDocumentsCmdSet, (int)id);
            return new MenuCommand(onClick, cmdId);
        }

        /// <summary>
        /// OleMenuCommand raises BeforeQueryStatus before the entry is displayed, which lets the
        /// handlers set Text and Visible at that point.
        /// </summary>
        private OleMenuCommand CreateDynamicMenuCommand(System.EventHandler onClick, System.EventHandler onQueryStatus, uint id) {
            CommandID cmdId = new CommandID(GuidList.guidFavoriteDocumentsCmdSet, (int)id);
            OleMenuCommand cmd = new OleMenuCommand(onClick, cmdId);
            cmd.BeforeQueryStatus += onQueryStatus;
            return cmd;
        }

        /// <summary>
        /// Rebuilds the folder entries from the top-level folders and their sub-folders, up to
        /// maxNumberOfFolders and maxNumberOfSubFolders.
        /// </summary>
        private void UpdateFolderCommands() {
            foreach (OleMenuCommand cmd in folderCommands) {
                mcs.RemoveCommand(cmd);
            }
            folderCommands.Clear();
            if (favorites == null) {
                return;
            }
            for (uint i = 0; (i < PkgCmdIDList.maxNumberOfFolders) && (i < favorites.GetFolders().Count); ++i) {
                // The folder variable is declared inside the loop body, so each lambda keeps its
                // own folder rather than sharing one variable.
                Folder folder = favorites.GetFolders()[(int)i];
                // The click handler is empty; these entries only carry a label and a visibility.
                // Top-level folder i gets ID cmdidFolder1 + foldersIdIncrement * i.
                OleMenuCommand menuCommand =
                    CreateDynamicMenuCommand(
                        (object sender, EventArgs e) => { },
                        (object sender, EventArgs e) => OnFolderQueryStatus(sender, folder),
                        PkgCmdIDList.cmdidFolder1 + PkgCmdIDList.foldersIdIncrement * i
                    );
                mcs.AddCommand(
                    menuCommand
                );
                folderCommands.Add(menuCommand);
                for (uint j = 0; (j < PkgCmdIDList.maxNumberOfSubFolders) && (j < folder.GetFolders().Count); ++j) {
                    Folder f = folder.GetFolders()[(int)j];
                    // Sub-folder j of folder i gets ID cmdidSubFolder1 + i * maxNumberOfSubFolders
                    // + j. For example, i = 1 and j = 2 with a limit of 4 gives cmdidSubFolder1 +
                    // 6, so the ranges of different folders do not overlap while j stays under the
                    // limit.
                    OleMenuCommand childMenuCommand =
                        CreateDynamicMenuCommand(
                            (object sender, EventArgs e) => { },
                            (object sender, EventArgs e) => OnFolderQueryStatus(sender, f),
                            PkgCmdIDList.cmdidSubFolder1 + i * PkgCmdIDList.maxNumberOfSubFolders + j
                        );
                    mcs.AddCommand(
                        childMenuCommand
                    );
                    folderCommands.Add(childMenuCommand);
                }
            }
        }
    }
}
