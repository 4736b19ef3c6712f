/*
 * Holds a download's open stream and file name; disposing the response closes the stream.
 */
namespace PriraTor.WebApps.Web.Requests.Apps.Indexing
{
    public class DownloadItemResponse : IDisposable
    {
        public Stream? Stream { get; internal set; }
        public string? Name { get; internal set; }

        public void Dispose()
        {
            Stream?.Dispose();
        }
    }
}
