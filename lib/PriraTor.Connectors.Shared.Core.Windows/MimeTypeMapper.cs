using MimeKit;

namespace PriraTor.Connectors.Shared.Core.IO.Windows;

/// <summary>
/// Maps file extensions to MIME types and back (written for the build: the connectors call
/// MimeTypeMapper.Instance and no part's Shared/Core copy holds it; the table is MimeKit's).
/// An extension may be given with or without its dot; an unknown one answers application/octet-stream.
/// </summary>
internal sealed class MimeTypeMapper
{
    public static MimeTypeMapper Instance { get; } = new();

    private MimeTypeMapper()
    {
    }

    public string QueryMimeType(string extension) =>
        MimeTypes.GetMimeType("file." + (extension ?? string.Empty).TrimStart('.'));

    /// <summary>The usual extension (with its dot) for a MIME type, or null when none is known.</summary>
    public string QueryExtension(string mime_type) =>
        mime_type != null && MimeTypes.TryGetExtension(mime_type, out var extension) ? extension : null;
}
