/*
 * Returns the forms report configurations held in the cached settings, each mapped to a
 * ReportConfigurationModel. Selection compares the exact runtime type, so instances of types
 * derived from FormsReportConfiguration are left out. One mapper built from ReportingProfile is
 * shared by all handler instances.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;
using FormsReportConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.FormsReportConfiguration;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public class GetFormsReportConfigurationHandler : IRequestHandler<GetFormsReportConfigurationsRequest, List<ReportConfigurationModel>>
{
    /// <summary>
    /// Built once when the type is initialised rather than on each request.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private readonly SettingsManager _settingsManager;

    private static IMapper createMapper()
    {
        var config = new MapperConfiguration(cfg => cfg.AddProfile<ReportingProfile>());
        return config.CreateMapper();
    }

    public GetFormsReportConfigurationHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task<List<ReportConfigurationModel>> Handle(GetFormsReportConfigurationsRequest request, CancellationToken cancellationToken)
    {
        // Reads the cached settings on every call, so the result reflects whatever the cache holds
        // at that moment, and an empty configuration list gives an empty result.
        return _settingsManager.Cached.ReportConfigurations.Where(reportConfig => reportConfig.GetType() == typeof(FormsReportConfiguration)).ToList().Select(y => Mapper.Map<ReportConfigurationModel>(y)).ToList();
    }
}
