namespace PriraTor.Connectors.iManageWork.Common
{
	/// <summary>
	/// The kinds of folder the REST API reports in a folder's or tab's "folder_type" (the library's
	/// FolderTypes values, and the mail and work-product folders that documents are filed in).
	/// </summary>
	internal enum FolderType
	{
		Regular,
		Search,
		Tab,
		Category,
		MyMatters,
		MyFavorites,
		Mail,
		WorkProduct,
	}

	internal static class FolderTypeParser
	{
		/// <summary>"work_product" gives WorkProduct; an empty or unknown value gives null.</summary>
		public static FolderType? Parse(string? folder_type)
		{
			if (string.IsNullOrEmpty(folder_type))
				return null;
			return Enum.TryParse(folder_type.Replace("_", string.Empty), ignoreCase: true, out FolderType value) ? value : null;
		}
	}
}
