namespace PriraTor.Connectors.Shared.Core.IO.Windows
{
	/// <summary>
	/// Registry methods for file-oriented information
	/// </summary>
	internal interface IMimeTypeMapper
	{
		/// <summary>
		/// Find file extension given a filename/mime type
		/// Extension/MIME Type Mapping in Windows XP
		/// http://technet.microsoft.com/en-us/library/bb457151.aspx
		/// </summary>
		string QueryExtension(string mime_type);

		/// <summary>
		/// Counterpart of QueryExtension: maps a file extension back to its MIME type.
		/// </summary>
		string QueryMimeType(string extension);
		}
}
