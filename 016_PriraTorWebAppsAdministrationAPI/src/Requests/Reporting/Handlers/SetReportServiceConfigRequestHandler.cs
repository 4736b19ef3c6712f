/*
 * Replaces the whole report service configuration in SettingsManager's cached settings with the
 * request's value, saves the settings, and returns what is now cached.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers
{
    public class SetReportServiceConfigRequestHandler : IRequestHandler<SetReportServiceConfigRequest, Infrastructure.Models.Reporting.ReportServiceConfiguration>
    {
        private readonly SettingsManager _settingsManager;

        public SetReportServiceConfigRequestHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task<Infrastructure.Models.Reporting.ReportServiceConfiguration> Handle(SetReportServiceConfigRequest request, CancellationToken cancellationToken)
        {
            // The cache is assigned before Save, so Save persists the new value and the Get
            // handler sees it at once.
            _settingsManager.Cached.ReportServiceConfiguration = request.Configuration;
            await _settingsManager.Save();
            return _settingsManager.Cached.ReportServiceConfiguration;
        }
    }
}
