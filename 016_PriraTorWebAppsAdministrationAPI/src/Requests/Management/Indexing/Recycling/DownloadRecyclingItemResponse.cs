/*
 * Owns a download stream and its name; disposing it closes the stream, which for handler-built
 * streams deletes the temporary file.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling;

public class DownloadRecyclingItemResponse : IDisposable
{
    public Stream? Stream { get; internal set; }

    public string? Name { get; internal set; }

    public void Dispose()
    {
        Stream?.Dispose();
    }
}
