/*
 * Returns the indexing report configurations from the cached settings, each mapped to
 * ReportConfigurationModel by a mapper built once from ReportingProfile and shared by all
 * instances.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public class GetIndexingReportConfigurationHandler : IRequestHandler<GetIndexingReportConfigurationsRequest, List<ReportConfigurationModel>>
{
    private static readonly IMapper Mapper = createMapper();

    private readonly SettingsManager _settingsManager;

    private static IMapper createMapper()
    {
        var config = new MapperConfiguration(cfg => cfg.AddProfile<ReportingProfile>());
        return config.CreateMapper();
    }

    public GetIndexingReportConfigurationHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task<List<ReportConfigurationModel>> Handle(GetIndexingReportConfigurationsRequest request, CancellationToken cancellationToken)
    {
        // The type test is exact, so a subclass of IndexingReportConfiguration is not returned.
        // With no matches the result is an empty list, not null.
        return _settingsManager.Cached.ReportConfigurations.Where(reportConfig => reportConfig.GetType() == typeof(IndexingReportConfiguration)).ToList()
                               .Select(y => Mapper.Map<ReportConfigurationModel>(y)).ToList();
    }
}
