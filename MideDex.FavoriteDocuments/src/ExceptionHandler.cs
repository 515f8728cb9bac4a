/*
 * Shows an unhandled exception in an error message box, using ToString so that the type, message
 * and stack trace all appear.
 */
using System;
using System.Windows;

namespace MideDex.FavoriteDocuments
{
    internal class ExceptionHandler
    {
        public static void UnhandledException(Exception e)
        {
            MessageBox.Show(e.ToString(), "[Favorite Documents] Unhandled exception.", MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }
}
