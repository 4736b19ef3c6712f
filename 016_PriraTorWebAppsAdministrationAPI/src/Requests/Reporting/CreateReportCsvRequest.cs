/*
 * Carries a report configuration id through MediatR to a handler that answers with a
 * temporary-file action result for the CSV.
 */
using System;
using PriraTor.WebApps.Seedwork.API.ActionResults;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class CreateReportCsvRequest : IRequest<TempFileActionResult>
{
    public Guid ReportConfigurationId { get; set; }

    public CreateReportCsvRequest(Guid reportConfigId)
    {
        ReportConfigurationId = reportConfigId;
    }
}
