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
	}
}
