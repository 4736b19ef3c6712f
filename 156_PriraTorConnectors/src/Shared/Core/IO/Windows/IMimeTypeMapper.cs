namespace PriraTor.Connectors.Shared.Core.IO.Windows;

/// <summary>
/// Maps mime type strings to a file Extension
/// </summary>
internal interface IMimeTypeMapper
{
    /// <summary>
    /// Returns the default extension associated with the specified content type
    /// </summary>
    /// <param name="mime_type">The mime content-type to query</param>
    string QueryExtension (string mime_type);

    /// <summary>
    /// Returns the primary content type associated with the specified extension
    /// </summary>
    /// <param name="extension">The extension to query</param>
    string QueryMimeType (string extension);
}
