/*
 * Pairs a file model with its content stream. Disposing the response closes that stream.
 */
namespace PriraTor.WebApps.Web.Requests.Apps.Uploads;

public class DownloadFileResponse : IDisposable
{
    public UploadFile? File { get; set; }
    public Stream Data { get; set; } = null!;

    public void Dispose()
    {
        Data?.Dispose();
    }
}
