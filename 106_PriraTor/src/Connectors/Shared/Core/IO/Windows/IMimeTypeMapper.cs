namespace PriraTor.Connectors.Shared.Core.IO.Windows
{
    /// <summary>
    /// Lookups return an empty string, not null, when nothing matches. Both directions give only
    /// the first match found.
    /// </summary>
    internal interface IMimeTypeMapper
    {
        /// <summary>
        /// <para>Returns the first known extension for a search mime type.</para>
        /// </summary>
        /// <param name="mime_type">Mime type to search for.</param>
        /// <returns>Extension text, or empty string if not found.</returns>
        string QueryExtension(string mime_type);

        /// <summary>
        /// <para>Returns the first known mime type for a search extension.</para>
        /// </summary>
        /// <param name="extension">File extension to search for.</param>
        /// <returns>Mime text, or empty string if not found.</returns>
        string QueryMimeType(string extension);
    }
}
