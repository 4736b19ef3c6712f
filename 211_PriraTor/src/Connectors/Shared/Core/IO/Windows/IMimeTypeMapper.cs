/*
 * Maps between MIME types and file extensions, in both directions.
 */
namespace PriraTor.Connectors.Shared.Core.IO.Windows {
	internal interface IMimeTypeMapper {
		string QueryExtension (string mime_type);
		string QueryMimeType (string extension);
	}
}
