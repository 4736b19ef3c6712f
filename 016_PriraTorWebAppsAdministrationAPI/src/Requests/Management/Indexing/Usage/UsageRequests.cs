// Written for the build: the indexing usage requests that AdministrationIndexingUsageController sends (not
// shipped), and whether they can be used.
using PriraTor.WebApps.Administration.API.Models.Management.Usage;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Usage;

public class GetIndexingUsageStatisticsRequest : IRequest<IndexingUsageStatisticsResult>
{
    public GetIndexingUsageStatisticsRequest(UsageStatisticType graphType) => GraphType = graphType;

    public UsageStatisticType GraphType { get; }
}

public class CanUseIndexingUsageRequest : IRequest<bool>
{
}

/// <summary>
/// The usage statistics are SQL Server queries (IndexingAdminSqlServerQueries), or counted from the read model's
/// items on SQLite (the indexing read model's other provider), so they can be used on either.
/// </summary>
internal class CanUseIndexingUsageRequestHandler : IRequestHandler<CanUseIndexingUsageRequest, bool>
{
    private readonly IndexingReadContext _readContext;

    public CanUseIndexingUsageRequestHandler(IndexingReadContext readContext) => _readContext = readContext;

    public Task<bool> Handle(CanUseIndexingUsageRequest request, CancellationToken cancellationToken) =>
        Task.FromResult(_readContext.Database.ProviderName is "Microsoft.EntityFrameworkCore.SqlServer" or "Microsoft.EntityFrameworkCore.Sqlite");
}
