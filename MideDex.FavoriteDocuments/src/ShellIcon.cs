/*
 * Gets the shell's small icon for a made-up path carrying only an extension or the directory
 * attribute, then turns the icon handle into a frozen WPF image. The handle is destroyed after the
 * conversion, whether or not the conversion succeeds.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// The shell's small icons as images; null where the shell has none.
    /// </summary>
    internal static class ShellIcon
    {
        /// <summary>
        /// The icon of files with that extension, given as "sln" or ".sln" alike.
        /// </summary>
        public static ImageSource FileIcon(string extension)
        {
            // An empty extension stays empty and asks for the icon of "file" itself; "sln" becomes
            // ".sln", giving "file.sln".
            if (extension.Length > 0 && !extension.StartsWith("."))
            {
                extension = "." + extension;
            }
            return Icon("file" + extension, FileAttributes.Normal);
        }

        public static ImageSource DirectoryIcon()
        {
            return Icon("folder", FileAttributes.Directory);
        }

        private static ImageSource Icon(string path, FileAttributes attributes)
        {
            NativeMethods.SHFILEINFO info = new NativeMethods.SHFILEINFO();
            // SHGFI_USEFILEATTRIBUTES makes the shell judge by the name and the given attributes
            // alone, so "file.sln" and "folder" need not exist on disk.
            NativeMethods.SHGetFileInfo(path, attributes, ref info, (uint)Marshal.SizeOf(info),
                NativeMethods.SHGFI_ICON | NativeMethods.SHGFI_SMALLICON | NativeMethods.SHGFI_USEFILEATTRIBUTES);
            if (info.hIcon == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                BitmapSource image = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                // A frozen image can't change and can be used from any thread.
                image.Freeze();
                return image;
            }
            finally
            {
                // The icon handle from SHGetFileInfo belongs to the caller and is released here,
                // even if the conversion throws.
                NativeMethods.DestroyIcon(info.hIcon);
            }
        }
    }
}
