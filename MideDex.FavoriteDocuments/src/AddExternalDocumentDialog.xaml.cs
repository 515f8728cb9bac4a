/*
 * Collects a display name, a document path or command line, a folder and a scope for a favorite
 * outside the solution. OK stays enabled while all three texts are acceptable, and each text box
 * re-checks this on every change. Browse can fill both the document and the name. The values are
 * copied into the fields only on OK, so the getters stay null and false after a cancel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;

namespace MideDex.FavoriteDocuments {
    /// <summary>
    /// A document outside the solution, or a command line, opened through the shell. It can be
    /// solution-specific only when a solution directory is given; see AddToFavoritesDialog.
    /// </summary>
    public partial class AddExternalDocumentDialog : Window {
        private string solutionDirectory;
        private string selectedName;
        private string selectedDocument;
        private string selectedFolder;
        private bool solutionSpecific;

        public AddExternalDocumentDialog(List<string> folderNames, string lastSelectedFolder, string solutionDirectory_) {
            solutionDirectory = solutionDirectory_;
            InitializeComponent();
            // Without a solution directory the scope box is unchecked and disabled, so OnOK
            // reports false.
            solutionSpecificBox.IsChecked = solutionDirectory != null;
            solutionSpecificBox.IsEnabled = solutionDirectory != null;
            folderBox.ItemsSource = folderNames;
            nameBox.TextChanged += (o, e) => RefreshOkButtonStatus();
            documentBox.TextChanged += (o, e) => RefreshOkButtonStatus();
            folderBox.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((o, e) => RefreshOkButtonStatus()));
            folderBox.Text = lastSelectedFolder;
            RefreshOkButtonStatus();
        }

        public string GetSelectedName() {
            return selectedName;
        }

        public string GetSelectedDocument() {
            return selectedDocument;
        }

        public string GetSelectedFolder() {
            return selectedFolder;
        }

        public bool GetSolutionSpecific() {
            return solutionSpecific;
        }

        /// <summary>
        /// Starts in the solution directory when there is one; an empty name takes the file name.
        /// </summary>
        private void OnBrowse(object sender, RoutedEventArgs args) {
            try {
                OpenFileDialog dialog = new OpenFileDialog();
                // When solutionDirectory is null the file dialog starts in its default folder.
                dialog.InitialDirectory = solutionDirectory;
                // ShowDialog returns a nullable bool; GetValueOrDefault treats a missing result
                // like Cancel.
                if (dialog.ShowDialog(this).GetValueOrDefault()) {
                    documentBox.Text = dialog.FileName;
                    // A name typed before browsing is kept; only an empty name is filled, e.g.
                    // "C:\docs\spec.pdf" gives "spec.pdf".
                    if (nameBox.Text.Length == 0) {
                        nameBox.Text = Path.GetFileName(dialog.FileName);
                    }
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void OnOK(object sender, RoutedEventArgs args) {
            try {
                selectedName = nameBox.Text;
                selectedDocument = documentBox.Text;
                selectedFolder = folderBox.Text;
                // A disabled box counts as unchecked, so without a solution directory the favorite
                // is never solution-specific.
                solutionSpecific = solutionSpecificBox.IsEnabled && solutionSpecificBox.IsChecked == true;
                DialogResult = true;
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void RefreshOkButtonStatus() {
            try {
                // Only the document is trimmed: a name of " " passes, but a document of "   "
                // keeps OK disabled.
                okButton.IsEnabled = nameBox.Text.Length > 0 && documentBox.Text.Trim().Length > 0 && Model.IsValidFolderPath(folderBox.Text);
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }
    }
}
