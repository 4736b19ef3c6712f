/*
 * Removes every cached report configuration whose Id matches the request. Settings are saved only
 * when something was removed, so an unknown id does nothing and raises no error.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public class DeleteReportConfigurationHandler : IRequestHandler<DeleteReportConfigurationRequest>
{
    private readonly SettingsManager _settingsManager;

    public DeleteReportConfigurationHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Handle(DeleteReportConfigurationRequest request, CancellationToken cancellationToken)
    {
        // RemoveAll returns how many entries it dropped; zero skips the save.
        if (_settingsManager.Cached.ReportConfigurations.RemoveAll(r => r.Id == request.ReportConfigurationId) > 0)
        {
            await _settingsManager.Save(true);
        }
    }
}
