/*
 * Modal dialog that asks for a new folder name, starting from Folder, and enables Save only while
 * Model.IsValidFolderName accepts the text. Save stores the text and sets DialogResult, after
 * which GetNewFolder returns it; before a save it returns null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MideDex.FavoriteDocuments {
    public partial class NewFolderDialog : Window {
        private string newFolder;
        public NewFolderDialog() {
            InitializeComponent();
            nameBox.TextChanged += (o, e) => RefreshSaveButtonStatus();
            nameBox.Text = "Folder";
            RefreshSaveButtonStatus();
        }

        public string GetNewFolder() {
            return newFolder;
        }

        private void OnSave(object sender, RoutedEventArgs e) {
            newFolder = nameBox.Text;
            DialogResult = true;
        }

        private void RefreshSaveButtonStatus() {
            try {
                saveButton.IsEnabled = Model.IsValidFolderName(nameBox.Text);
            } catch (Exception ex) {
                ExceptionHandler.UnhandledException(ex);
            }
        }
    }
}
