/*
 * Contract for converting in both directions between MIME types and file extensions.
 */
namespace PriraTor.Connectors.Shared.Core.IO.Windows;

internal interface IMimeTypeMapper
{
	string QueryExtension(string mime_type);

	string QueryMimeType(string extension);
}
