using Microsoft.AspNetCore.StaticFiles;

namespace PriraTor.WebApps.Seedwork.API.Mime
{
    /// <summary>
    /// The content type of a file by its name's extension.
    /// </summary>
    public interface IMimeMappingService
    {
        string Map(string fileName);
    }

    /// <summary>
    /// Maps by ASP.NET Core's extension table; unknown extensions are served as application/octet-stream.
    /// </summary>
    public class MimeMappingService : IMimeMappingService
    {
        private readonly FileExtensionContentTypeProvider _provider = new();

        public string Map(string fileName)
        {
            return _provider.TryGetContentType(fileName ?? string.Empty, out var contentType)
                ? contentType
                : "application/octet-stream";
        }
    }
}
