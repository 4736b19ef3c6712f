/*
 * Lists the .log files of the application log folder as LogModel entries, sorted by name in
 * descending order. In Azure mode the folder is read through System.IO under the current
 * directory; otherwise it is read through the injected IFileSystem at "~/App_Data/Logs". A missing
 * folder yields an empty list.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.API.Models.Logs;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using Humanizer;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Logs.Handlers
{
    public class GetLocalLogsRequestHandler : IRequestHandler<GetLocalLogsRequest, IEnumerable<LogModel>>
    {
        private const string LogDirectory = "~/App_Data/Logs";
        private readonly ConfigurationService _configurationService;
        private readonly IFileSystem _filesystem;

        public GetLocalLogsRequestHandler(IFileSystem filesystem, ConfigurationService configurationService)
        {
            _filesystem = filesystem;
            _configurationService = configurationService;
        }

        public async Task<IEnumerable<LogModel>> Handle(GetLocalLogsRequest request,
            CancellationToken cancellationToken)
        {
            if (_configurationService.IsAzureMode) return await HandleAzure(request, cancellationToken);

            var logDir = _filesystem.DirectoryInfo.FromDirectoryName(LogDirectory);
            if (!logDir.Exists)
                return Enumerable.Empty<LogModel>();

            // The query is deferred: files are read and mapped only when the caller enumerates the
            // result.
            var logFiles = logDir.EnumerateFiles("*.log").OrderByDescending(info => info.Name);

            return logFiles.Select(mapLog);
        }

        public async Task<IEnumerable<LogModel>> HandleAzure(GetLocalLogsRequest request,
            CancellationToken cancellationToken)
        {
            // The leading "~" and "/" are trimmed because Path.Combine drops its first argument
            // when the second is rooted. For example, "/app" plus "App_Data/Logs" gives
            // "/app/App_Data/Logs".
            var logDir = new DirectoryInfo(Path.Combine(Environment.CurrentDirectory,
                LogDirectory.TrimStart('~')
                    .TrimStart('/')));
            if (!logDir.Exists)
                return Enumerable.Empty<LogModel>();

            var logFiles = logDir.EnumerateFiles("*.log").OrderByDescending(info => info.Name);

            return logFiles.Select(mapLog);
        }

        /// <summary>
        /// Size is humanized with two decimals, so 1536 bytes gives "1.50 KB". FilePath is the bare
        /// name, which GetLogFileRequestHandler accepts back.
        /// </summary>
        private static LogModel mapLog(FileInfo file)
        {
            return new LogModel
            {
                Name = file.Name,
                Size = file.Length.Bytes().Humanize("0.00"),
                FilePath = file.Name,
                LastModified = file.LastWriteTime
            };
        }
        
        /// <summary>
        /// The same mapping, for the IFileSystem abstraction used outside Azure mode.
        /// </summary>
        private static LogModel mapLog(IFileInfo file)
        {
            return new LogModel
            {
                Name = file.Name,
                Size = file.Length.Bytes().Humanize("0.00"),
                FilePath = file.Name,
                LastModified = file.LastWriteTime
            };
        }
    }
}
