/*
 * Asks for a favorite's name, its folder and whether it belongs to the open solution, starting
 * from the given name and the last folder used. Handlers on both texts re-check the OK button on
 * every edit. OnOK copies the three values into fields that the getters return afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MideDex.FavoriteDocuments {
    public partial class AddToFavoritesDialog : Window {
        private string selectedName;
        private string selectedFolder;
        private bool solutionSpecific;

        /// <summary>
        /// solutionSpecific_ preselects the check box and solutionSpecificEnabled enables it.
        /// The folder is picked from folderNames or typed as "A" or "A\B".
        /// </summary>
        public AddToFavoritesDialog(string name, List<string> folderNames, string lastSelectedFolder, bool solutionSpecific_, bool solutionSpecificEnabled) {
            InitializeComponent();
            solutionSpecificBox.IsChecked = solutionSpecific_;
            solutionSpecificBox.IsEnabled = solutionSpecificEnabled;
            folderBox.ItemsSource = folderNames;
            nameBox.TextChanged += (o, e) => RefreshOkButtonStatus();
            // The combo box's inner text box raises a bubbling TextChanged, caught here since the
            // combo box has none of its own.
            folderBox.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((o, e) => RefreshOkButtonStatus()));
            // Both texts are set after the handlers are attached, so each assignment re-checks OK.
            // The explicit call below covers texts that did not change.
            folderBox.Text = lastSelectedFolder;
            nameBox.Text = name;
            RefreshOkButtonStatus();
        }

        /// <summary>
        /// These are null or false unless OK was clicked.
        /// </summary>
        public string GetSelectedName() {
            return selectedName;
        }

        public string GetSelectedFolder() {
            return selectedFolder;
        }

        public bool GetSolutionSpecific() {
            return solutionSpecific;
        }

        private void OnOK(object sender, RoutedEventArgs args) {
            try {
                selectedName = nameBox.Text;
                selectedFolder = folderBox.Text;
                // The check box counts only while enabled, so a preselected but disabled box
                // yields false.
                solutionSpecific = solutionSpecificBox.IsEnabled && solutionSpecificBox.IsChecked == true;
                DialogResult = true;
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void RefreshOkButtonStatus() {
            try {
                // Any non-empty name is accepted, even one of spaces only; the folder must pass
                // Model.IsValidFolderPath.
                okButton.IsEnabled = nameBox.Text.Length > 0 && Model.IsValidFolderPath(folderBox.Text);
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }
    }
}
