/*
 * Maps MIME types to file extensions and file extensions back to MIME types.
 */
namespace PriraTor.Connectors.Shared.Core.IO.Windows
{
    internal interface IMimeTypeMapper
    {
        string QueryExtension(string mime_type);
        string QueryMimeType(string extension);
    }
}
