namespace PriraTor.Connectors.Shared.Core.IO.Windows;

/// <summary>
/// Maps both ways between MIME types and file extensions using the Windows registry.
/// </summary>
internal interface IMimeTypeMapper
{
    /// <summary>
    /// Returns the recommended file extension for mime type from registry.
    /// </summary>
    /// <param name="mime_type">The type of data.</param>
    /// <returns>
    /// A string value containing the file extension.
    /// </returns>
    string QueryExtension(string mime_type);

    /// <summary>
    /// Returns the recommended MIME type for the file extension.
    /// </summary>
    /// <param name="extension">The file extension or data.</param>
    /// <returns>
    /// A string MIME Type defining the data type.
    /// </returns>
    string QueryMimeType(string extension);
}
