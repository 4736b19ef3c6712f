/*
 * MediatR request wrapping one ReportConfigurationModel to save; the handler answers with a bool.
 */
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class SaveReportConfigurationRequest : IRequest<bool>
{
    public ReportConfigurationModel ReportConfiguration { get; set; }

    public SaveReportConfigurationRequest(ReportConfigurationModel reportConfig)
    {
        // The model reference is kept exactly as passed, and a null argument is stored as null.
        ReportConfiguration = reportConfig;
    }
}
