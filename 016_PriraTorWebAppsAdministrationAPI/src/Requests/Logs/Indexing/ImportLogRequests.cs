// Written for the build: the import log requests that AdministrationIndexingLogsController sends (not
// shipped): the logs of one import of an indexing page, one log file, and the page's imports.
using PriraTor.WebApps.Administration.API.Models.Logs;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Logs.Indexing;

public class GetIndexingImportLogsRequest : IRequest<IEnumerable<LogModel>>
{
    public GetIndexingImportLogsRequest(string pageId, Guid importId)
    {
        PageId = pageId;
        ImportId = importId;
    }

    public string PageId { get; }
    public Guid ImportId { get; }
}

public class GetIndexingImportLogRequest : IRequest<GetLogFileResponse>
{
    public GetIndexingImportLogRequest(string pageId, Guid importId, string logName)
    {
        PageId = pageId;
        ImportId = importId;
        LogName = logName;
    }

    public string PageId { get; }
    public Guid ImportId { get; }
    public string LogName { get; }
}

public class GetIndexingImportsRequest : IRequest<IEnumerable<ImportLogInfoModel>>
{
    public GetIndexingImportsRequest(string pageId) => PageId = pageId;

    public string PageId { get; }
}
