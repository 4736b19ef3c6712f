/*
 * Holds an image stream and content type; disposing it disposes the stream.
 */
namespace PriraTor.WebApps.Web.Requests.Partial;

public class GetImageFieldDataResponse : IDisposable
{
    public Stream? Data { get; set; }
    public string? ContentType { get; set; }

    public void Dispose()
    {
        Data?.Dispose();
    }
}
