/*
 * Answers the report service configuration request straight from SettingsManager's in-memory
 * cached settings.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers
{
    public class GetReportServiceConfigRequestHandler : IRequestHandler<GetReportServiceConfigRequest, Infrastructure.Models.Reporting.ReportServiceConfiguration>
    {
        private readonly SettingsManager _settingsManager;

        public GetReportServiceConfigRequestHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task<Infrastructure.Models.Reporting.ReportServiceConfiguration> Handle(GetReportServiceConfigRequest request, CancellationToken cancellationToken)
        {
            // Reads Cached rather than loading storage, so the result reflects whatever the Set
            // handler last assigned in this SettingsManager, even if that save did not succeed.
            return _settingsManager.Cached.ReportServiceConfiguration;
        }
    }
}
