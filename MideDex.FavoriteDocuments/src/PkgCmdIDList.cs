// PkgCmdID.cs


namespace MideDex.FavoriteDocuments {
	/// <summary>
	/// Command and toolbar ids as plain constants. The uint command ids run from 0x2000 to 0x2006,
	/// apart from the folder and placeholder ranges below.
	/// </summary>
	static class PkgCmdIDList {
		public const int idToolWindowToolbar = 0x1003;

		public const uint cmdidAddToFavorites = 0x2000;
		public const uint cmdidOrganizeFavorites = 0x2001;
		public const uint cmdidAddAllToFavorites = 0x2002;
		public const uint cmdidFavoriteDocumentsTool = 0x2003;
		public const uint cmdidSolutionExplorerAddToFavorites = 0x2004;
		public const uint cmdidSolutionExplorerLinkAddToFavorites = 0x2005;
		public const uint cmdidAddExternalDocument = 0x2006;

		// root or sub-folder
		public const uint cmdidFolder1 = 0x1011;
		public const uint foldersIdIncrement = 0x0010;
		public const uint maxNumberOfFolders = 0x0028;
		public const uint maxNumberOfSubFolders = 0x0028;
		/// <summary>
		/// Worked out at compile time: 0x28 is 40, so 40 folders times 40 sub-folders gives 1600.
		/// </summary>
		public const uint totalSubFolders = maxNumberOfFolders * maxNumberOfSubFolders;

		// favorite
		public const uint maxNumberOfFavorites = 100;

		/// <summary>
		/// 0x2EE0 is 12000 in decimal, in the style of the decimal notes on the two constants
		/// below.
		/// </summary>
		public const uint cmdidRootFavoritesPlaceholder = 0x2EE0;
		public const uint cmdidSubFolder1 = 0x4268; //17000
		public const uint cmdidSubFolderFavoritesPlaceholder = 0x7530; //30000
	}
}
