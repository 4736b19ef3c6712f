namespace PriraTor.Connectors.Dropbox.Library;

/// <summary>UploadFileAsync in the names the upload action gives it: the document path and the target folder path.</summary>
public static class DropboxClientExtensions
{
    public static Task<ClientResult<global::Dropbox.Api.Files.FileMetadata>> UploadFileAsync(this IDropboxClient client, string document_path, string? target_path,
        CancellationToken cancellation_token = default)
        => client.UploadFileAsync(document_path, target_path, cancellation_token);
}
