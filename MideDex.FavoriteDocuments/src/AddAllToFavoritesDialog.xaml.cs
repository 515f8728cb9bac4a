/*
 * Shows how many documents will be added, preselects the last folder and the scope, and keeps OK
 * enabled only while the folder text passes Model.IsValidFolderPath. The folder and the scope are
 * copied into fields only when OK is clicked, so a cancelled dialog leaves the getters at null and
 * false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MideDex.FavoriteDocuments {
    /// <summary>
    /// Picks one folder and scope for several favorites at once; see AddToFavoritesDialog.
    /// </summary>
    public partial class AddAllToFavoritesDialog : Window {
        private string selectedFolder;
        private bool solutionSpecific;

        public AddAllToFavoritesDialog(uint count, List<string> folderNames, string lastSelectedFolder, bool solutionSpecific_, bool solutionSpecificEnabled) {
            InitializeComponent();
            label1.Content = "Add " + count + " documents to the folder (A or A\\B, empty for none):";
            solutionSpecificBox.IsChecked = solutionSpecific_;
            solutionSpecificBox.IsEnabled = solutionSpecificEnabled;
            folderBox.ItemsSource = folderNames;
            // An editable combo box has no TextChanged event of its own, so the bubbling
            // TextChanged of its inner text box is caught here. It is attached before Text is set,
            // so preselecting the last folder already refreshes the button.
            folderBox.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((o, e) => RefreshOkButtonStatus()));
            folderBox.Text = lastSelectedFolder;
            // Setting Text to the value it already holds raises no change, so the button state is
            // computed once here anyway.
            RefreshOkButtonStatus();
        }

        public string GetSelectedFolder() {
            return selectedFolder;
        }

        public bool GetSolutionSpecific() {
            return solutionSpecific;
        }

        private void OnOK(object sender, RoutedEventArgs args) {
            try {
                selectedFolder = folderBox.Text;
                // A disabled check box counts as unchecked even when it was preselected, so a
                // caller that disables the scope always gets false.
                solutionSpecific = solutionSpecificBox.IsEnabled && solutionSpecificBox.IsChecked == true;
                DialogResult = true;
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void RefreshOkButtonStatus() {
            try {
                okButton.IsEnabled = Model.IsValidFolderPath(folderBox.Text);
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }
    }
}
