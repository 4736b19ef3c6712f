// Written for the build: the handlers of the import log requests (not shipped). Import logs are kept under the
// indexing import log folder (the one GetIndexingLogPagesRequestHandler lists and 089's log cleanup clears),
// one folder per page id and, inside it, one per import id.
using System.IO.Abstractions;
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Logs;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using Humanizer;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Logs.Indexing.Handlers;

internal class ImportLogRequestHandlers :
    IRequestHandler<GetIndexingImportsRequest, IEnumerable<ImportLogInfoModel>>,
    IRequestHandler<GetIndexingImportLogsRequest, IEnumerable<LogModel>>,
    IRequestHandler<GetIndexingImportLogRequest, GetLogFileResponse>
{
    private const string LogDirectory = "~/App_Data/_internal/indexing/imports/logs";

    private readonly IFileSystem _fileSystem;
    private readonly SettingsModel _settings;

    public ImportLogRequestHandlers(IFileSystem fileSystem, SettingsModel settings)
    {
        _fileSystem = fileSystem;
        _settings = settings;
    }

    /// <summary>The imports of the indexing page, with the kind of each.</summary>
    public Task<IEnumerable<ImportLogInfoModel>> Handle(GetIndexingImportsRequest request, CancellationToken cancellationToken)
    {
        var page = _settings.AppPages.OfType<RIAPage>().FirstOrDefault(p => string.Equals(p.Id, request.PageId, StringComparison.InvariantCultureIgnoreCase))
                   ?? throw new HttpResponseException(HttpStatusCode.NotFound);
        return Task.FromResult<IEnumerable<ImportLogInfoModel>>((page.Imports ?? []).Select(import => new ImportLogInfoModel
        {
            PageId = page.Id, Id = import.Id, Name = import.Name, Type = import.GetType().Name
        }).ToList());
    }

    /// <summary>The import's log files, newest first; none when it has not logged yet.</summary>
    public Task<IEnumerable<LogModel>> Handle(GetIndexingImportLogsRequest request, CancellationToken cancellationToken)
    {
        var folder = _fileSystem.DirectoryInfo.FromDirectoryName(importFolder(request.PageId, request.ImportId));
        if (!folder.Exists)
            return Task.FromResult(Enumerable.Empty<LogModel>());

        return Task.FromResult<IEnumerable<LogModel>>(folder.EnumerateFiles("*.log")
            .OrderByDescending(file => file.LastWriteTime)
            .Select(file => new LogModel { Name = file.Name, Size = file.Length.Bytes().Humanize("0.00"), LastModified = file.LastWriteTime })
            .ToList());
    }

    /// <summary>One log file of the import; only a file name is taken, so the request can't leave the folder.</summary>
    public async Task<GetLogFileResponse> Handle(GetIndexingImportLogRequest request, CancellationToken cancellationToken)
    {
        var name = Path.GetFileName(request.LogName ?? string.Empty);
        var path = _fileSystem.Path.Combine(importFolder(request.PageId, request.ImportId), name);
        if (string.IsNullOrEmpty(name) || !_fileSystem.File.Exists(path))
            throw new HttpResponseException(HttpStatusCode.NotFound);

        var copy = new MemoryStream();
        await using (var log = _fileSystem.FileStream.Create(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            await log.CopyToAsync(copy, cancellationToken);
        copy.Position = 0;
        return new GetLogFileResponse { Log = copy, Name = name };
    }

    private static string importFolder(string pageId, Guid importId) =>
        $"{LogDirectory}/{Path.GetFileName(pageId ?? string.Empty)}/{importId}";
}
