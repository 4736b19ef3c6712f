/*
 * MediatR message naming one report by id for deletion, with no result.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class DeleteReportRequest : IRequest
{
    public Guid ReportId { get; set; }

    public DeleteReportRequest(Guid reportId)
    {
        ReportId = reportId;
    }
}
