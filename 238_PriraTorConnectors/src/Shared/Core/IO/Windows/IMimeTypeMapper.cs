namespace PriraTor.Connectors.Shared.Core.IO.Windows
{
    /// <summary>
    /// Interface for mapping mimetypes.
    /// </summary>
    internal interface IMimeTypeMapper
    {
        /// <summary>
        /// Queries the extension, looking up the mimetype.
        /// </summary>
        /// <param name="mime_type">Type of the MIME.</param>
        /// <returns></returns>
        string QueryExtension(string mime_type);


        /// <summary>
        /// Queries the mime type, looking up the extension.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <returns></returns>
        string QueryMimeType(string extension);
    }
}
