using PriraTor.Connectors.HPRecordsManager.Library;

namespace PriraTor.Connectors.HPRecordsManager
{
	/// <summary>
	/// The forms in which the client actions call the records manager client's browse methods.
	/// </summary>
	internal static class RecordsManagerClientExtensions
	{
		public static ILookupSetInfo BrowseLookupSets(this IRecordsManagerClient client, nint owner_window)
			=> client.BrowseLookupSets(owner_window);

		public static string BrowseLookupSetItems(this IRecordsManagerClient client, string lookup_set_name, nint owner_window)
			=> client.BrowseLookupSetItems(lookup_set_name, owner_window);

		/// <summary>Browses all records, whatever their file type.</summary>
		public static IRecordInfo BrowseRecords(this IRecordsManagerClient client, nint owner_window)
			=> client.BrowseRecords(string.Empty, owner_window);

		/// <summary>Browses all classifications, for no particular record type.</summary>
		public static IClassificationInfo BrowseClassifications(this IRecordsManagerClient client, nint parent_handle)
			=> client.BrowseClassifications(parent_handle, string.Empty);
	}

	internal static class SearchResultReturnTypeExtensions
	{
		/// <summary>
		/// How many results a search needs for the return type: First one, Definitive two (to tell one match from
		/// several), All as many as the caller allows (null).
		/// </summary>
		public static int? GetSearchLimit(this SearchResultReturnType return_type) => return_type switch
		{
			SearchResultReturnType.First => 1,
			SearchResultReturnType.Definitive => 2,
			_ => null
		};
	}
}
