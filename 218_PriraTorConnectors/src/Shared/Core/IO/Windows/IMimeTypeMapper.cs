#pragma warning disable SS002 // Type is not PascalCased.
namespace PriraTor.Connectors.Shared.Core.IO.Windows;

/// <summary>
/// Map common MIME Content Types to file extensions and visa-versa
/// </summary>
internal interface IMimeTypeMapper
{
    /// <summary>
    /// Query MIME Content Type to get a file extension
    /// </summary>
    /// <param name="mime_type"></param>
    /// <returns></returns>
    string QueryExtension(string mime_type);

    /// <summary>
    /// Query a file extension to get the MIME Content Type
    /// </summary>
    /// <param name="extension"></param>
    /// <returns></returns>
    string QueryMimeType(string extension);
}
#pragma warning restore SS002 // Type is not PascalCased.
