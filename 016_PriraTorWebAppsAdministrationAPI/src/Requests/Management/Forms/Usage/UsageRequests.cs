// Written for the build: the forms usage requests that AdministrationFormsUsageController sends (not shipped).
using PriraTor.WebApps.Administration.API.Models.Management.Usage;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Forms.Usage;

public class GetFormsUsageStatisticsRequest : IRequest<FormsUsageStatisticsResult>
{
    public GetFormsUsageStatisticsRequest(UsageStatisticType graphType) => GraphType = graphType;

    public UsageStatisticType GraphType { get; }
}

public class CanUseFormsUsageRequest : IRequest<bool>
{
}
