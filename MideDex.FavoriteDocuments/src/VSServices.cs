/*
 * Wraps the Visual Studio automation object (DTE2) and shell services this package uses: opening
 * files and solutions, reading open windows and the Solution Explorer selection, and turning them
 * into Favorite objects. The constructor takes the menu command and status bar services, then
 * tries to fetch DTE. If DTE is not there yet, a ShellMonitor calls UpdateDTE again on its
 * ZombieFalse event. The first successful fetch creates the windows monitor, the satellite
 * assembly resolver and the source control explorer, which Close later releases. Most public
 * methods dereference dte without a check, so they need it to be set. A caret position saved with
 * a line hash is matched again on reopen by AdjustLine.
 */
using EnvDTE;
using EnvDTE80;
using FavoriteDocumentsSCE;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Threading;
using FenreRix.VSInterop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows.Forms;

namespace MideDex.FavoriteDocuments {
	internal class VSServices {
		public VSServices(Package package_) {
			package = package_;
			serviceProvider = package;
			mcs = (OleMenuCommandService)serviceProvider.GetService(typeof(IMenuCommandService));
			statusBar = serviceProvider.GetService(typeof(SVsStatusbar)) as IVsStatusbar;

			UpdateDTE();

			// The handler stays attached after DTE arrives, but UpdateDTE returns at once once dte
			// is set, so repeated events do nothing.
			if (dte == null) {
				shellMonitor = new ShellMonitor(serviceProvider);
				shellMonitor.ZombieFalse += new ShellMonitor.EventHandler(UpdateDTE);
			}
		}

		/// <summary>
		/// Both objects are created only when DTE was obtained, so either may be null here.
		/// </summary>
		public void Close() {
			if (windowsMonitor != null) {
				windowsMonitor.Close();
			}
			if (satelliteAssembliesResolver != null) {
				satelliteAssembliesResolver.Close();
			}
		}

		public DTE2 GetDTE() {
			return dte;
		}

		public bool IsSolutionReady() {
			return IsSolutionOpen() && IsSolutionPathValid();
		}

		public bool IsSolutionOpen() {
			return dte != null && dte.Solution != null && dte.Solution.IsOpen;
		}

		/// <summary>
		/// Any exception while reading the file name counts as invalid. The path must be non-empty,
		/// rooted and present on disk.
		/// </summary>
		public bool IsSolutionPathValid() {
			try {
				var path = dte.Solution.FileName;
				return path != null && path.Length > 0 && Path.IsPathRooted(path) && File.Exists(path);
			} catch (Exception) { }
			return false;
		}

		public string GetSolutionDirectory() {
			return Path.GetDirectoryName(GetSolutionFile());
		}

		public string GetSolutionFile() {
			return dte.Solution.FileName;
		}

		/// <summary>
		/// viewKind is a GUID string without braces; it is wrapped as "{...}" for
		/// ItemOperations.OpenFile, and null opens the default view. After opening, the caret goes
		/// through AdjustLine, so a saved line that has moved is found again by its hash.
		/// </summary>
		public void OpenFile(string path, string viewKind, Position position) {
			try {
				dte.ItemOperations.OpenFile(path, viewKind != null ? ("{" + viewKind + "}") : null);
			} catch (Exception) {
				throw new ApplicationException("Can't open " + path + ".");
			}
			if (position != null && dte.ActiveDocument != null) {
				var selection = dte.ActiveDocument.Selection as TextSelection;
				if (selection != null) {
					selection.MoveToLineAndOffset((int)AdjustLine(dte.ActiveDocument, position), (int)position.column);
				}
			}
		}

		public void OpenSolution(string absolutePath, bool openInNewInstance) {
			if (openInNewInstance) {
				OpenSolutionInNewInstance(absolutePath);
			} else {
				OpenSolutionInCurrentInstance(absolutePath);
			}
		}

		/// <summary>
		/// path holds backslash-separated escaped node names, starting under the solution root node
		/// (item 1). The lookup is tried up to 10 times, with 100 ms pauses and message pumping in
		/// between, giving the tree time to fill children after nodes are expanded. On failure, the
		/// deepest node reached is still selected before the throw, which names the unescaped
		/// missing part.
		/// </summary>
		public void SelectSolutionExplorerItem(string path) {
			var uiSolutionExplorer = dte.ToolWindows.SolutionExplorer;
			uiSolutionExplorer.Parent.Activate();
			var uiSolution = uiSolutionExplorer.UIHierarchyItems.Item(1);
			var names = path.Split('\\');
			UIHierarchyItem result = null;
			var failedName = "";
			var found = false;
			for (int i = 0; i < 10; i++) {
				found = FindFullSolutionExplorerChildItem(uiSolution, names, out result, out failedName);
				if (found) {
					break;
				}
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(100);
				System.Windows.Forms.Application.DoEvents();
			}
			if (found) {
				result.Select(vsUISelectionType.vsUISelectionTypeSelect);
			} else {
				if (result != null) {
					result.Select(vsUISelectionType.vsUISelectionTypeSelect);
				}
				throw new ApplicationException("Can't find node " + UnescapeSolutionItem(failedName) + ".");
			}
		}

		public OleMenuCommandService GetMCS() {
			return mcs;
		}

		/// <summary>
		/// When the favorites tool window itself is active, the last document window seen by
		/// WindowsMonitor is reported instead. That window can be null, and then the result is
		/// null.
		/// </summary>
		public WindowInfo GetActiveWindow() {
			if (IsFavoriteDocumentsToolWindow(dte.ActiveWindow)) {
				return GetWindowInfo(windowsMonitor.GetLastActiveDocumentWindow());
			} else {
				return GetWindowInfo(dte.ActiveWindow);
			}
		}

		/// <summary>
		/// Only visible windows that have a document path are kept. Entries with the same path and
		/// viewKind are added once, so two windows on one file in the same view give one entry.
		/// </summary>
		public List<WindowInfo> GetOpenDocuments() {
			var result = new List<WindowInfo>();
			foreach (EnvDTE.Window w in dte.Windows) {
				if (w != null && w.Visible) {
					var info = GetWindowInfo(w);
					if (info != null && info.documentPath != null) {
						var alreadyExists = false;
						foreach (var item in result) {
							if (item.documentPath == info.documentPath && item.viewKind == info.viewKind) {
								alreadyExists = true;
								break;
							}
						}
						if (!alreadyExists) {
							result.Add(info);
						}
					}
				}
			}
			return result;
		}

		public void ShowToolWindow() {
			var tw = package.FindToolWindow(typeof(FavoriteDocumentsToolWindow), 0, true);
			if (tw != null && tw.Frame != null) {
				var wf = tw.Frame as IVsWindowFrame;
				wf.Show();
			}
		}

		/// <summary>
		/// Needs exactly one selected item. A node with no hierarchy parent is the solution root
		/// and becomes a solution favorite. Any other node becomes a document favorite, or null
		/// when it is not a project item with a FullPath.
		/// </summary>
		public Favorite GetSelectedSolutionExplorerDocumentOrSolutionItem() {
			var selectedItem = GetSelectedSolutionExplorerItem();
			if (selectedItem == null) {
				return null;
			}
			return (GetHierarchyItemParent(selectedItem) != null) ? SolutionExplorerItemToDocumentFavorite(selectedItem) : Favorite.CreateSolutionFavorite(Path.GetFileName(GetSolutionFile()), GetSolutionFile());
		}

		public List<Favorite> GetSelectedSolutionExplorerDocuments() {
			var result = new List<Favorite>();
			// Unlike the single-selection helpers, this one considers every selected item and
			// skips those that do not convert.
			foreach (UIHierarchyItem selectedItem in dte.ToolWindows.SolutionExplorer.SelectedItems as object[]) {
				if (selectedItem != null) {
					var favorite = SolutionExplorerItemToDocumentFavorite(selectedItem);
					if (favorite != null) {
						result.Add(favorite);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Walks up from the selected node, prepending each ancestor's escaped name, and stops
		/// below the root so the solution itself is left out. Example: Foo.cs in folder Src of
		/// project App gives App\Src\Foo.cs, which SelectSolutionExplorerItem walks back down.
		/// </summary>
		public Favorite GetSelectedSolutionExplorerLinkItem() {
			var selectedItem = GetSelectedSolutionExplorerItem();
			if (selectedItem == null || GetHierarchyItemParent(selectedItem) == null) {
				return null;
			}
			var name = selectedItem.Name;
			var solutionExplorerPath = EscapeSolutionItem(selectedItem.Name);
			do {
				selectedItem = GetHierarchyItemParent(selectedItem);
				if (selectedItem != null && GetHierarchyItemParent(selectedItem) != null) {
					solutionExplorerPath = EscapeSolutionItem(selectedItem.Name) + @"\" + solutionExplorerPath;
				}
			} while (selectedItem != null && GetHierarchyItemParent(selectedItem) != null);

			return Favorite.CreateSolutionExplorerFavorite(name, solutionExplorerPath);
		}

		public string GetSourceControlExplorerSelectedFolderPath() {
			if (sceExplorer == null) {
				return null;
			}
			return sceExplorer.GetSelectedFolderPath();
		}

		public void SelectSourceControlExplorerFolder(string path) {
			if (sceExplorer == null) {
				return;
			}
			sceExplorer.SelectFolder(path);
		}

		/// <summary>
		/// Text is written only when IsFrozen reports zero, meaning the bar is not frozen.
		/// </summary>
		public void SetStatusBarText(string text) {
			int frozen;
			statusBar.IsFrozen(out frozen);
			if (frozen == 0) {
				statusBar.SetText(text);
			}
		}

		/// <summary>
		/// localPath is set only when a solution is open with a valid file on disk. It is computed
		/// from the solution directory by FileUtils.GetLocalPath; otherwise the favorite keeps just
		/// the absolute path.
		/// </summary>
		public Favorite CreateFavoriteWithLocalPath(string name, string absolutePath, string viewKind, Position position) {
			string localPath = null;
			if (IsSolutionReady()) {
				localPath = FileUtils.GetLocalPath(GetSolutionDirectory(), absolutePath);
			}

			return new Favorite(name, localPath, absolutePath, viewKind, position);
		}

		// private

		private Package package;
		/// <summary>
		/// Holds the package itself, through which every service is requested.
		/// </summary>
		private IServiceProvider serviceProvider;
		private DTE2 dte;
		private OleMenuCommandService mcs;
		private ShellMonitor shellMonitor;
		private WindowsMonitor windowsMonitor;
		/// <summary>
		/// Stays null when loading threw a COMException. The source control methods then return
		/// null or do nothing.
		/// </summary>
		private FavoriteDocumentsSCE.Explorer sceExplorer;
		private SatelliteAssembliesResolver satelliteAssembliesResolver;
		private IVsStatusbar statusBar;

		/// <summary>
		/// Returns null for nodes that are not project items, and also when reading the FullPath
		/// property throws.
		/// </summary>
		Favorite SolutionExplorerItemToDocumentFavorite(UIHierarchyItem item) {
			var projectItem = item.Object as ProjectItem;
			if (projectItem == null) {
				return null;
			}
			string absolutePath = null;
			try {
				absolutePath = projectItem.Properties.Item("FullPath").Value.ToString();
			} catch (Exception) {
				return null;
			}
			return CreateFavoriteWithLocalPath(item.Name, absolutePath, null, null);
		}

			/// <summary>
			/// Returns null for the top node, whose collection parent is not a UIHierarchyItem;
			/// callers use this to recognise the solution root.
			/// </summary>
			UIHierarchyItem GetHierarchyItemParent(UIHierarchyItem item) {
				if (item.Collection == null || item.Collection.Parent == null || !(item.Collection.Parent is UIHierarchyItem)) {
					return null;
				}
				return item.Collection.Parent as UIHierarchyItem;
			}

			/// <summary>
			/// Replaces backslashes with a marker, so a node name that contains one survives being
			/// joined with backslash separators. UnescapeSolutionItem reverses this.
			/// </summary>
			string EscapeSolutionItem(string name) {
				return name.Replace("\\", "*SplashEscape*");
		}

			string UnescapeSolutionItem(string name) {
			return name.Replace("*SplashEscape*", "\\");
		}

			/// <summary>
			/// The main window gives null. Captions ending in ".cs [Design]", ".vb [Design]" or ".h
			/// [Design]" get the designer view, and a caption ending in ".h" gets the code view;
			/// any other window leaves viewKind null. The ObjectKind and Document reads are
			/// wrapped, so a window that throws on them still gives a result.
			/// </summary>
			WindowInfo GetWindowInfo(EnvDTE.Window w) {
				if (w == null || w.Type == vsWindowType.vsWindowTypeMainWindow) {
					return null;
				}

				var windowInfo = new WindowInfo();
				windowInfo.title = w.Caption;
				try {
					windowInfo.objectKind = w.ObjectKind;
				} catch (Exception) { }

				if (w.Caption.EndsWith(".cs [Design]") || w.Caption.EndsWith(".vb [Design]") || w.Caption.EndsWith(".h [Design]")) {
					windowInfo.viewKind = VSConstants.LOGVIEWID_Designer.ToString();
				}
				if (w.Caption.EndsWith(".h")) {
					windowInfo.viewKind = VSConstants.LOGVIEWID_Code.ToString();
				}

				Document doc = null;
				try {
					doc = w.Document;
				} catch (Exception) { }
				if (doc != null) {
					windowInfo.documentPath = doc.FullName;
					windowInfo.position = GetPosition(doc);
				}

				return windowInfo;
			}

			/// <summary>
			/// Saves the caret line and its column, with a column of 0 or less clamped to 1. A hash
			/// of the line's text is added when the line is within the document, for AdjustLine to
			/// use later. Returns null when there is no text selection or the line is not positive.
			/// </summary>
			Position GetPosition(EnvDTE.Document document) {
				var selection = document.Selection as TextSelection;
				if (selection != null && selection.ActivePoint != null && selection.ActivePoint.Line > 0) {
					var position = new Position();
					position.line = (uint)selection.ActivePoint.Line;
					position.column = (uint)(selection.ActivePoint.LineCharOffset > 0 ? selection.ActivePoint.LineCharOffset : 1);
					DocumentText documentText = new DocumentText(document);
					if (position.line <= documentText.LinesCount()) {
						position.lineHash = StringHash.Hash(documentText.GetLine(position.line));
					}
					return position;
				} else {
					return null;
				}
			}

			/// <summary>
			/// Recognises the favorites window by tool-window type plus an exact caption match.
			/// </summary>
			bool IsFavoriteDocumentsToolWindow(EnvDTE.Window w) {
				return w != null && w.Type == vsWindowType.vsWindowTypeToolWindow && w.Caption == FavoriteDocumentsToolWindow.windowCaption;
			}

			/// <summary>
			/// Returns at once once dte is set, so the dependent objects are built only on the
			/// first successful fetch. A COMException while loading the source control explorer is
			/// swallowed, so the rest still works without it.
			/// </summary>
			void UpdateDTE() {
				if (dte != null) {
					return;
				}

				dte = serviceProvider.GetService(typeof(SDTE)) as DTE2;

				if (dte != null) {
					satelliteAssembliesResolver = new SatelliteAssembliesResolver(dte.Version);
					windowsMonitor = new WindowsMonitor(FenreRix.VSInterop.Factory.Create(package));
					try {
						LoadSCEExplorer();
					} catch (System.Runtime.InteropServices.COMException) {
					}
				}
			}

			void LoadSCEExplorer() {
				sceExplorer = new FavoriteDocumentsSCE.Explorer(dte);
			}

			/// <summary>
			/// Close(true) saves the open solution first. Close and open failures are reported
			/// separately, each with the inner message.
			/// </summary>
			void OpenSolutionInCurrentInstance(string absolutePath) {
				try {
					if (IsSolutionOpen()) {
						dte.Solution.Close(true);
					}
				} catch (Exception e) {
					throw new ApplicationException("Can't close the current solution: " + e.Message + ".");
				}
				try {
					dte.Solution.Open(absolutePath);
				} catch (Exception e) {
					throw new ApplicationException("Can't open " + absolutePath + ": " + e.Message + ".");
				}
			}

			/// <summary>
			/// Starts the running IDE's own executable (dte.FullName) with the solution as its
			/// argument, both in quotes so paths with spaces stay whole.
			/// </summary>
			void OpenSolutionInNewInstance(string absolutePath) {
				try {
					System.Diagnostics.Process.Start('\"' + dte.FullName + '\"', '\"' + absolutePath + '\"');
				} catch (Exception e) {
					throw new ApplicationException("Can't start a new Visual Studio instance from " + dte.FullName + ": " + e.Message + ".");
				}
			}

			/// <summary>
			/// Returns null unless exactly one item is selected.
			/// </summary>
			UIHierarchyItem GetSelectedSolutionExplorerItem() {
				var selectedItems = dte.ToolWindows.SolutionExplorer.SelectedItems as object[];
				if (selectedItems.Length != 1) {
					return null;
				}
				return selectedItems[0] as UIHierarchyItem;
			}

			/// <summary>
			/// Expands each node before searching its children. On failure, result stays at the
			/// deepest node matched and failedNodeName holds the escaped name not found. On success
			/// failedNodeName is empty.
			/// </summary>
			bool FindFullSolutionExplorerChildItem(UIHierarchyItem parent, string[] names, out UIHierarchyItem result, out string failedNodeName) {

				result = parent;
				foreach (var name in names) {
					result.UIHierarchyItems.Expanded = true;
					var item = FindSolutionExplorerChildItem(result, name);
					if (item == null) {
						failedNodeName = name;
						return false;
					}
					result = item;
				}
				failedNodeName = "";
				return true;
			}

			/// <summary>
			/// Compares unescaped names; when siblings share a name, the first one wins.
			/// </summary>
			UIHierarchyItem FindSolutionExplorerChildItem(UIHierarchyItem parent, string childName) {
				foreach (UIHierarchyItem item in parent.UIHierarchyItems) {
					if (item.Name == UnescapeSolutionItem(childName)) {
						return item;
					}
				}
				return null;
			}

			uint AdjustLine(Document doc, Position position) {
				var docText = new DocumentText(doc);
				if (docText.LinesCount() == 0 || position.line == 0) {
					return 1;
				}
				if (position.line <= docText.LinesCount()) {
					if (StringHash.Hash(docText.GetLine(position.line)) == position.lineHash) {
						return position.line;
					}
				}
				for (var line = position.line + 1; line <= docText.LinesCount(); line++) {
					if (StringHash.Hash(docText.GetLine(line)) == position.lineHash) {
						return line;
					}
				}
				for (var line = Math.Min(position.line - 1, docText.LinesCount()); line > 0; line--) {
					if (StringHash.Hash(docText.GetLine(line)) == position.lineHash) {
						return line;
					}
				}
				if (position.line > docText.LinesCount()) {
					return docText.LinesCount();
				}
				return position.line;
			}

		}
	}
