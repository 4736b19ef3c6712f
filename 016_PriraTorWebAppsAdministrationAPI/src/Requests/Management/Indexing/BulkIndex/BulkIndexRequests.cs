// Written for the build: the bulk-index requests that AdministrationIndexingBulkIndexController sends (not
// shipped), handled over 057's IndexingCleanupService.
using System.Security.Principal;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Administration.API.Models.Management.BulkIndex;
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Cleanup;
using PriraTor.WebApps.Indexing.Cleaner;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.BulkIndex;

/// <summary>Starts indexing the enqueued items added before the given date.</summary>
public class StartBulkIndexRequest : IRequest
{
    public StartBulkIndexRequest(string olderThan) => OlderThan = olderThan;

    /// <summary>
    /// Date text that both the start handler and the count handler parse with CleanupDates.Parse,
    /// so the two read the same date.
    /// </summary>
    public string OlderThan { get; }
}

/// <summary>
/// Answers whether the cleanup service is running, with its date and operation; a caller polls this
/// to follow a run that StartBulkIndexRequest started.
/// </summary>
public class GetBulkIndexRunningRequest : IRequest<BulkIndexRunningResponse>
{
}

/// <summary>
/// Takes the same date text as StartBulkIndexRequest, so a caller can see how many items a start
/// would take.
/// </summary>
public class GetBulkIndexCountRequest : IRequest<int>
{
    public GetBulkIndexCountRequest(string olderThan) => OlderThan = olderThan;

    public string OlderThan { get; }
}

internal class StartBulkIndexRequestHandler : IRequestHandler<StartBulkIndexRequest>
{
    private readonly IndexingCleanupService _cleanupService;
    private readonly IPrincipal _user;

    public StartBulkIndexRequestHandler(IndexingCleanupService cleanupService, IPrincipal user)
    {
        _cleanupService = cleanupService;
        _user = user;
    }

    public Task Handle(StartBulkIndexRequest request, CancellationToken cancellationToken)
    {
        // Parsed before the run starts, so text that Parse rejects fails this request rather than
        // the background run.
        var olderThan = CleanupDates.Parse(request.OlderThan);
        // Read on the request's own path, before the work is handed off, and passed to the run as
        // a plain value.
        var userId = _user.GetUserId();
        // Started and not awaited, with CancellationToken.None, so the run goes on after the
        // request ends or is aborted; the handler returns at once.
        _ = Task.Run(() => _cleanupService.RunBulkIndex(olderThan, userId), CancellationToken.None);
        return Task.CompletedTask;
    }
}

internal class GetBulkIndexRunningRequestHandler : IRequestHandler<GetBulkIndexRunningRequest, BulkIndexRunningResponse>
{
    private readonly IndexingCleanupService _cleanupService;

    public GetBulkIndexRunningRequestHandler(IndexingCleanupService cleanupService) => _cleanupService = cleanupService;

    /// <summary>
    /// Reports the service's state as it is when asked; nothing here starts or stops a run.
    /// </summary>
    public Task<BulkIndexRunningResponse> Handle(GetBulkIndexRunningRequest request, CancellationToken cancellationToken) =>
        Task.FromResult(new BulkIndexRunningResponse
        {
            IsRunning = _cleanupService.GetIsRunning,
            OlderThanDate = _cleanupService.GetRunningDate,
            Operation = _cleanupService.GetRunningOperation
        });
}

/// <summary>Counts the items the bulk index would take: enqueued (status 0) and added before the date.</summary>
internal class GetBulkIndexCountRequestHandler : IRequestHandler<GetBulkIndexCountRequest, int>
{
    private readonly IndexingReadContext _readModel;

    public GetBulkIndexCountRequestHandler(IndexingReadContext readModel) => _readModel = readModel;

    public Task<int> Handle(GetBulkIndexCountRequest request, CancellationToken cancellationToken)
    {
        var olderThan = CleanupDates.Parse(request.OlderThan);
        // Counted in the database, and the comparison is strict: an item added exactly at the date
        // is not counted.
        return _readModel.Items.CountAsync(item => item.Status == 0 && item.Added < olderThan, cancellationToken);
    }
}
