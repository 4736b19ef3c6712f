// Written for the build (not shipped): the file extension for a MIME type, used to name email
// attachments that arrive without one. The table is ASP.NET Core's extension-to-type list, read the
// other way round, with the usual extension chosen where several map to one type.
using Microsoft.AspNetCore.StaticFiles;

namespace PriraTor.Core.Documents;

public sealed class MimeTypeMapper
{
    public static MimeTypeMapper Instance { get; } = new();

    private static readonly Dictionary<string, string> _preferred = new(StringComparer.OrdinalIgnoreCase)
    {
        ["image/jpeg"] = ".jpg",
        ["image/tiff"] = ".tif",
        ["text/plain"] = ".txt",
        ["text/html"] = ".html",
        ["message/rfc822"] = ".eml",
        ["application/vnd.ms-outlook"] = ".msg",
    };

    private readonly Dictionary<string, string> _extensionByType;

    private MimeTypeMapper()
    {
        _extensionByType = new FileExtensionContentTypeProvider().Mappings
            .GroupBy(mapping => mapping.Value, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(group => group.Key,
                          group => group.Select(mapping => mapping.Key)
                                        .OrderBy(extension => extension.Length == 4 ? 0 : 1)
                                        .ThenBy(extension => extension, StringComparer.OrdinalIgnoreCase)
                                        .First(),
                          StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The extension (with its dot) for the MIME type, or an empty string when none is known.
    /// </summary>
    public string QueryExtension(string mime_type)
    {
        if (string.IsNullOrWhiteSpace(mime_type))
            return string.Empty;

        string type = mime_type.Split(';')[0].Trim();
        if (_preferred.TryGetValue(type, out var preferred))
            return preferred;

        return _extensionByType.TryGetValue(type, out var extension) ? extension : string.Empty;
    }
}
