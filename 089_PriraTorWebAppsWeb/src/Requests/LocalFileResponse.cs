/*
 * Wraps an optional file handle for serving a local file. Every member null-propagates, so a
 * not-found instance with no file reports a null Path, ContentType and stream, Length 0 and Exists
 * false.
 */
using System.IO.Abstractions;

namespace PriraTor.WebApps.Web.Requests;

public class LocalFileResponse
{
    private readonly IFileInfo _fileInfo;

    public static LocalFileResponse NotFound() => new();

    private LocalFileResponse()
    {
    }

    public LocalFileResponse(IFileInfo fileInfo, string? contentType = null)
    {
        _fileInfo = fileInfo;
        // Falls back to the generic binary type when no content type is supplied.
        ContentType = contentType ?? "application/octet-stream";
    }

    /// <summary>
    /// The full path to the file.
    /// </summary>
    public string? Path => _fileInfo?.FullName;

    /// <summary>
    /// The length in bytes of the file.
    /// </summary>
    public long Length => _fileInfo?.Length ?? 0;

    /// <summary>
    /// Whether the file exists.
    /// </summary>
    public bool Exists => _fileInfo?.Exists ?? false;

    /// <summary>
    /// The content mime type of the file
    /// </summary>
    public string? ContentType { get; private set; }

    public Stream? Open() => _fileInfo?.OpenRead();
}
