/*
 * MediatR request for one report's content as a FormsReportSheet, with the report picked by its
 * Guid, which the constructor sets.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class ViewFormsReportRequest : IRequest<FormsReportSheet>
{
    public Guid ReportId { get; set; }

    public ViewFormsReportRequest(Guid reportId)
    {
        ReportId = reportId;
    }
}
