/*
 * Gives the favorites tool control the tool window colours of the running Visual Studio theme, set
 * as resource references so they follow later theme changes.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Shell;

namespace MideDex.FavoriteDocuments
{
    internal static class Styler
    {
        /// <summary>
        /// Takes the tool window colours of the current Visual Studio theme, and follows it when
        /// the theme changes.
        /// </summary>
        public static void ApplyVS12Style(ToolControl toolControl)
        {
            toolControl.SetResourceReference(Control.BackgroundProperty, VsBrushes.ToolWindowBackgroundKey);
            toolControl.SetResourceReference(Control.ForegroundProperty, VsBrushes.ToolWindowTextKey);
            toolControl.tree.SetResourceReference(Control.BackgroundProperty, VsBrushes.ToolWindowBackgroundKey);
            toolControl.tree.BorderThickness = new Thickness(0);
            // The new style is based on the tree's existing item style, so that style's setters
            // are kept, and item text takes its colour as a dynamic resource so it follows the
            // theme too.
            Style itemStyle = new Style(typeof(TreeViewItem), toolControl.tree.ItemContainerStyle);
            itemStyle.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension(VsBrushes.ToolWindowTextKey)));
            toolControl.tree.ItemContainerStyle = itemStyle;
        }
    }
}
