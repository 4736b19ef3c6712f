/*
 * Picks a MIME type for an uploaded file from the extension of its name, using the caller's
 * default when the mapper returns no type.
 */
using PriraTor.WebApps.Connectors.Common;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Extensions;

internal static class UploadFileInfoExtensions
{
    public static string GetMimeTypeOrDefault(this UploadFileInfo fileInfo, string defaultValue)
    {
        // Path.GetExtension keeps the leading dot ("report.pdf" gives ".pdf").
        string extension = Path.GetExtension(fileInfo.Name);
        string? mimeType = MimeTypeMapper.Instance.QueryMimeType(extension);

        return mimeType ?? defaultValue;
    }
}
