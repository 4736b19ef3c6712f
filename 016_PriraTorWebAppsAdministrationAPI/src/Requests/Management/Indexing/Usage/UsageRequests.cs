// Written for the build: the indexing usage requests that AdministrationIndexingUsageController sends (not
// shipped).
using PriraTor.WebApps.Administration.API.Models.Management.Usage;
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
