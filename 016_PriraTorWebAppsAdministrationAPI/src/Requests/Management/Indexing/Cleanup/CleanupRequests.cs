// Written for the build: the indexing clean-up requests that AdministrationIndexingCleanupController sends
// (not shipped), handled over 057's IndexingCleanupService.
using System.Globalization;
using PriraTor.WebApps.Administration.API.Models.Management.Cleanup;
using PriraTor.WebApps.Indexing.Cleaner;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Cleanup;

/// <summary>Starts cleaning the items added before the given date (an ISO date).</summary>
public class StartCleanupRequest : IRequest
{
    public StartCleanupRequest(string olderThan) => OlderThan = olderThan;

    public string OlderThan { get; }
}

public class GetCleanupRunningRequest : IRequest<CleanupRunningResponse>
{
}

/// <summary>Counts the items a clean-up for the given date would remove.</summary>
public class GetCleanCountRequest : IRequest<int>
{
    public GetCleanCountRequest(string olderThanDate) => OlderThanDate = olderThanDate;

    public string OlderThanDate { get; }
}

public class GetCanUseCleanupRequest : IRequest<bool>
{
}

internal static class CleanupDates
{
    public static DateTime Parse(string value) =>
        DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
}

internal class StartCleanupRequestHandler : IRequestHandler<StartCleanupRequest>
{
    private readonly IndexingCleanupService _cleanupService;

    public StartCleanupRequestHandler(IndexingCleanupService cleanupService) => _cleanupService = cleanupService;

    /// <summary>The clean-up runs on past the request; its state is read through GetCleanupRunningRequest.</summary>
    public Task Handle(StartCleanupRequest request, CancellationToken cancellationToken)
    {
        var olderThan = CleanupDates.Parse(request.OlderThan);
        _ = Task.Run(() => _cleanupService.RunCleanup(olderThan), CancellationToken.None);
        return Task.CompletedTask;
    }
}

internal class GetCleanupRunningRequestHandler : IRequestHandler<GetCleanupRunningRequest, CleanupRunningResponse>
{
    private readonly IndexingCleanupService _cleanupService;

    public GetCleanupRunningRequestHandler(IndexingCleanupService cleanupService) => _cleanupService = cleanupService;

    public Task<CleanupRunningResponse> Handle(GetCleanupRunningRequest request, CancellationToken cancellationToken) =>
        Task.FromResult(new CleanupRunningResponse
        {
            IsRunning = _cleanupService.GetIsRunning,
            OlderThanDate = _cleanupService.GetRunningDate,
            Operation = _cleanupService.GetRunningOperation
        });
}

internal class GetCleanCountRequestHandler : IRequestHandler<GetCleanCountRequest, int>
{
    private readonly IndexingReadContext _readModel;

    public GetCleanCountRequestHandler(IndexingReadContext readModel) => _readModel = readModel;

    public Task<int> Handle(GetCleanCountRequest request, CancellationToken cancellationToken)
    {
        var olderThan = CleanupDates.Parse(request.OlderThanDate);
        return _readModel.Items.CountAsync(item => item.Added < olderThan, cancellationToken);
    }
}

/// <summary>
/// The clean-up (057's IndexingCleanupService) deletes through SQL Server statements, so it can be used only
/// when the indexing read model is on SQL Server.
/// </summary>
internal class GetCanUseCleanupRequestHandler : IRequestHandler<GetCanUseCleanupRequest, bool>
{
    private readonly IndexingReadContext _readModel;

    public GetCanUseCleanupRequestHandler(IndexingReadContext readModel) => _readModel = readModel;

    public Task<bool> Handle(GetCanUseCleanupRequest request, CancellationToken cancellationToken) =>
        Task.FromResult(_readModel.Database.ProviderName == "Microsoft.EntityFrameworkCore.SqlServer");
}
