/*
 * Carries thumbnail bytes as a stream, plus an optional content type and file model. Dispose
 * closes the stream.
 */
namespace PriraTor.WebApps.Web.Requests.Apps.Uploads;

public class GetSessionFileThumbnailResponse : IDisposable
{
    public Stream Data { get; set; } = null!;

    public string? ContentType { get; set; }

    public UploadFile? File { get; set; }

    public void Dispose()
    {
        Data?.Dispose();
    }
}
