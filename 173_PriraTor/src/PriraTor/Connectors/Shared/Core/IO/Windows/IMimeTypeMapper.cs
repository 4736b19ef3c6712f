/*
 * Maps file extensions to MIME types and MIME types back to extensions.
 */
namespace PriraTor.Connectors.Shared.Core.IO.Windows;

interface IMimeTypeMapper
{
    string QueryExtension(string mime_type);
    string QueryMimeType(string extension);
}
