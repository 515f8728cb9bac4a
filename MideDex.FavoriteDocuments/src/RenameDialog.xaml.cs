/*
 * Modal dialog that edits a node's name and enables Save only for acceptable text: a valid folder
 * name for folders, any non-empty text otherwise. Save stores the text and sets DialogResult,
 * after which GetNewName returns it; before a save it returns null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MideDex.FavoriteDocuments {
    public partial class RenameDialog : Window {

        private string newName;
        private bool isFolder;
        
        public RenameDialog(string name, bool isFolder_) {
            isFolder = isFolder_;
            InitializeComponent();
            // The handler is subscribed before the initial text is set, so the assignment
            // refreshes the button; the explicit call also covers text that raises no change
            // event.
            nameBox.TextChanged += (o, e) => RefreshSaveButtonStatus();
            nameBox.Text = name;
            RefreshSaveButtonStatus();
        }

        public string GetNewName() {
            return newName;
        }

        private void OnSave(object sender, RoutedEventArgs args) {
            try {
                newName = nameBox.Text;
                DialogResult = true;
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private void RefreshSaveButtonStatus() {
            try {
                if (isFolder) {
                    saveButton.IsEnabled = Model.IsValidFolderName(nameBox.Text);
                } else {
                    saveButton.IsEnabled = (nameBox.Text.Length > 0);
                }
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }
    }
}
