/*
 * Returns the contents of one named log file as an in-memory stream. The name must first pass as a
 * plain file name; it is then looked up in the log folder, through IFileSystem normally or through
 * System.IO under the current directory in Azure mode. A bad or unmatched name gives a 404
 * HttpResponseException.
 */
using System.IO.Abstractions;
using System.Net;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Logs.Handlers
{
    public class GetLogFileRequestHandler : IRequestHandler<GetLogFileRequest, GetLogFileResponse>
    {
        private const string LogDirectory = "~/App_Data/Logs";
        private readonly ConfigurationService _configurationService;
        private readonly IFileSystem _filesystem;


        public GetLogFileRequestHandler(IFileSystem filesystem, ConfigurationService configurationService)
        {
            _filesystem = filesystem;
            _configurationService = configurationService;
        }

        public async Task<GetLogFileResponse> Handle(GetLogFileRequest request, CancellationToken cancellationToken)
        {
            if (_configurationService.IsAzureMode) return await HandleAzure(request, cancellationToken);

            // The request name must be a plain file name in the log folder; no match gives 404.
            if (!IsPlainFileName(request.Name))
                throw new HttpResponseException(HttpStatusCode.NotFound);
            // EnumerateFiles treats the name as a search pattern, which is why IsPlainFileName
            // rejects '*' and '?'.
            var logFile = _filesystem.DirectoryInfo.FromDirectoryName(LogDirectory)
                ?.EnumerateFiles(request.Name)
                .FirstOrDefault();
            if (logFile == null)
                throw new HttpResponseException(HttpStatusCode.NotFound);

            // FileShare.ReadWrite lets the file open while a logger still holds it for writing.
            // The content is copied into a MemoryStream so that the file handle closes when this
            // method returns, and Position is reset so that the reader starts at the first byte.
            await using var logStream = _filesystem.FileStream.Create(logFile.FullName, FileMode.Open, FileAccess.Read,
                FileShare.ReadWrite);
            var copyStream = new MemoryStream();
            await logStream.CopyToAsync(copyStream);
            copyStream.Position = 0;
            return new GetLogFileResponse
            {
                Log = copyStream,
                Name = logFile.Name
            };
        }

        /// <summary>
        /// Rejects null, empty, "." and "..", wildcards, path separators, ':' and invalid file name
        /// characters. "app.log" passes, while "../web.config" and "*.log" fail.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name)
                   && name != "." && name != ".."
                   && name.IndexOfAny(new[] { '*', '?', '/', '\\', ':' }) < 0
                   && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        public async Task<GetLogFileResponse> HandleAzure(GetLogFileRequest request, CancellationToken cancellationToken)
        {
            if (!IsPlainFileName(request.Name))
                throw new HttpResponseException(HttpStatusCode.NotFound);
            // The same lookup as Handle, but on a real directory built the way
            // GetLocalLogsRequestHandler builds its Azure path.
            var logFile = new DirectoryInfo(Path.Combine(Environment.CurrentDirectory,
                    LogDirectory.TrimStart('~')
                        .TrimStart('/')))
                ?.EnumerateFiles(request.Name)
                .FirstOrDefault();
            if (logFile == null)
                throw new HttpResponseException(HttpStatusCode.NotFound);

            await using var logStream = _filesystem.FileStream.Create(logFile.FullName, FileMode.Open, FileAccess.Read,
                FileShare.ReadWrite);
            var copyStream = new MemoryStream();
            await logStream.CopyToAsync(copyStream);
            copyStream.Position = 0;
            return new GetLogFileResponse
            {
                Log = copyStream,
                Name = logFile.Name
            };
        }
    }
}
