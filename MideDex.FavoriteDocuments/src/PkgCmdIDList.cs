// PkgCmdID.cs


namespace MideDex.FavoriteDocuments {
	static class PkgCmdIDList {
		public const int idToolWindowToolbar = 0x1003;

		public const uint cmdidAddToFavorites = (uint)0x2000;
		public const uint cmdidOrganizeFavorites = (uint)0x2001;
		public const uint cmdidAddAllToFavorites = (uint)0x2002;
		public const uint cmdidFavoriteDocumentsTool = (uint)0x2003;
		public const uint cmdidSolutionExplorerAddToFavorites = (uint)0x2004;
		public const uint cmdidSolutionExplorerLinkAddToFavorites = (uint)0x2005;
		public const uint cmdidAddExternalDocument = (uint)0x2006;

		// root or sub-folder
		public const uint cmdidFolder1 = (uint)0x1011;
		public const uint foldersIdIncrement = (uint)0x0010;
		public const uint maxNumberOfFolders = (uint)0x0028;
		public const uint maxNumberOfSubFolders = (uint)0x0028;
		/// <summary>
		/// 40 × 40 = 1600 subfolder command slots.
		/// </summary>
		public const uint totalSubFolders = maxNumberOfFolders * maxNumberOfSubFolders;

		// favorite
		public const uint maxNumberOfFavorites = 100;

		/// <summary>
		/// Start of the root favorites range.
		/// </summary>
		public const uint cmdidRootFavoritesPlaceholder = (uint)0x2EE0;
		/// <summary>
		/// The subfolder range starts at 17000, above the 0x2xxx command ids.
		/// </summary>
		public const uint cmdidSubFolder1 = (uint)0x4268; //17000
		public const uint cmdidSubFolderFavoritesPlaceholder = (uint)0x7530; //30000
	}
}
