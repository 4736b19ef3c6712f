// Written for the build: the forms usage requests that AdministrationFormsUsageController sends (not shipped),
// and whether they can be used.
using PriraTor.WebApps.Administration.API.Models.Management.Usage;
using PriraTor.WebApps.Forms.EF;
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

/// <summary>
/// The usage statistics are SQL Server queries (as the forms app's own, 021), or counted from the read model's forms
/// on SQLite (the forms read model's other provider), so they can be used on either.
/// </summary>
internal class CanUseFormsUsageRequestHandler : IRequestHandler<CanUseFormsUsageRequest, bool>
{
    private readonly FormsReadContext _readContext;

    public CanUseFormsUsageRequestHandler(FormsReadContext readContext) => _readContext = readContext;

    public Task<bool> Handle(CanUseFormsUsageRequest request, CancellationToken cancellationToken) =>
        Task.FromResult(_readContext.Database.ProviderName is "Microsoft.EntityFrameworkCore.SqlServer" or "Microsoft.EntityFrameworkCore.Sqlite");
}
