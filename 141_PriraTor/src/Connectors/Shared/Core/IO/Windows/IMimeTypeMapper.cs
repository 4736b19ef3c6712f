namespace PriraTor.Connectors.Shared.Core.IO.Windows;

/// <summary>
///     Describes a mechanism to determine file MIME type
/// </summary>
internal interface IMimeTypeMapper
{
    /// <summary>
    /// Determine the extensions mapped to MIME types
    /// </summary>
    string QueryExtension(string mime_type);

    /// <summary>
    ///     Querying MIME types associated with an extension
    /// </summary>
    string QueryMimeType(string extension);
}
