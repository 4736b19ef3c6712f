namespace PriraTor.Connectors.Shared.Core.IO.Windows
{
	/// <summary>
	/// Service for querying for mime types, based on an extensions, or finding an extension from a mime type.
	/// </summary>
	internal interface IMimeTypeMapper
	{
		#region Methods

		/// <summary>
		/// Attempts to query the file extension given a mime type. Will default to the first found extension to the specified mime type.
		/// </summary>
		/// <param name="mime_type">Type of the mime.</param>
		/// <returns>A valid file extension or <c>null</c> if not found.</returns>
		string? QueryExtension(string mime_type);

		/// <summary>
		/// Attempts to query the mime type given a file extension.
		/// </summary>
		/// <param name="extension">The extension.</param>
		/// <returns>A valid mime type or <c>null</c> if not found.</returns>
		string? QueryMimeType(string extension);

		#endregion
	}
}
