/*
 * Tells whether Control is held now, from the keyboard's modifier flags, whatever other modifiers
 * are down.
 */
using System.Windows.Input;

namespace MideDex.FavoriteDocuments
{
    internal static class Utils
    {
        public static bool IsCtrlDown()
        {
            return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }
    }
}
