/*
 * MediatR request carrying a whole ReportServiceConfiguration, answered with a
 * ReportServiceConfiguration, the same type GetReportServiceConfigRequest returns.
 */
using PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class SetReportServiceConfigRequest : IRequest<ReportServiceConfiguration>
{
    public ReportServiceConfiguration Configuration { get; set; }

    public SetReportServiceConfigRequest(ReportServiceConfiguration configuration)
    {
        Configuration = configuration;
    }
}
