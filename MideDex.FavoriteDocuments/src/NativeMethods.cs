using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MideDex.FavoriteDocuments {
	/// <summary>
	/// Win32 imports; PathRelativePathTo fills the buffer with a path from the first item to the
	/// second and returns false when no relative path exists.
	/// </summary>
	internal static class NativeMethods {
		// http://www.pinvoke.net/default.aspx/shlwapi.pathrelativepathto
		[DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
		public static extern bool PathRelativePathTo(
			[Out] StringBuilder pszPath,
			[In] string pszFrom,
			[In] System.IO.FileAttributes dwAttrFrom,
			[In] string pszTo,
			[In] System.IO.FileAttributes dwAttrTo
		);

		/// <summary>
		/// With SHGFI_USEFILEATTRIBUTES the path need not exist: the icon follows its extension
		/// and the given attributes. The icon in hIcon must be freed with DestroyIcon.
		/// </summary>
		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SHGetFileInfo(
			string pszPath,
			System.IO.FileAttributes dwFileAttributes,
			ref SHFILEINFO psfi,
			uint cbFileInfo,
			uint uFlags
		);

		[DllImport("user32.dll")]
		public static extern bool DestroyIcon(IntPtr hIcon);

		public const uint SHGFI_ICON = 0x100;
		public const uint SHGFI_SMALLICON = 0x1;
		public const uint SHGFI_USEFILEATTRIBUTES = 0x10;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct SHFILEINFO {
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}
	}
}
