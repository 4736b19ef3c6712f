/*
 * Builds LocalFileResponse objects from a path or file info. A path is resolved through the
 * injected file system, and a missing file becomes the empty not-found response. An existing file
 * gets a content type looked up from its full name.
 */
using System.IO.Abstractions;
using Microsoft.AspNetCore.StaticFiles;

namespace PriraTor.WebApps.Web.Requests;

public interface ILocalFileResponseFactory
{
    LocalFileResponse For(string path);

    LocalFileResponse For(IFileInfo info);
}

internal class LocalFileResponseFactory : ILocalFileResponseFactory
{
    private readonly IFileSystem _filesystem;
    private readonly IContentTypeProvider _contentTypeProvider;

    public LocalFileResponseFactory(IFileSystem filesystem, IContentTypeProvider contentTypeProvider)
    {
        _filesystem = filesystem;
        _contentTypeProvider = contentTypeProvider;
    }

    public LocalFileResponse For(string path)
    {
        return For(_filesystem.FileInfo.FromFileName(path));
    }

    public LocalFileResponse For(IFileInfo info)
    {
        if (info.Exists == false)
        {
            return LocalFileResponse.NotFound();
        }

        // When the provider has no mapping, null is passed and the response falls back to
        // application/octet-stream.
        return new LocalFileResponse(info, _contentTypeProvider.TryGetContentType(info.FullName, out var mimeType) ? mimeType : null);
    }
}
