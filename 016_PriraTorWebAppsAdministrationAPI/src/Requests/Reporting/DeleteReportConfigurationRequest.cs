/*
 * Carries the id of a report configuration to delete through MediatR; its handler returns no
 * value.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class DeleteReportConfigurationRequest : IRequest
{
    public Guid ReportConfigurationId { get; set; }

    public DeleteReportConfigurationRequest(Guid reportConfigId)
    {
        ReportConfigurationId = reportConfigId;
    }
}
