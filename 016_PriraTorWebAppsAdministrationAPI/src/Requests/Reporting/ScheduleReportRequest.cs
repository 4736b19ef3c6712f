/*
 * MediatR request naming a report configuration by its Guid; the response is also a Guid.
 */
using System;
using PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class ScheduleReportRequest : IRequest<Guid>
{
    public Guid ReportConfigurationId { get; set; }

    public ScheduleReportRequest(Guid reportConfigId)
    {
        ReportConfigurationId = reportConfigId;
    }
}
