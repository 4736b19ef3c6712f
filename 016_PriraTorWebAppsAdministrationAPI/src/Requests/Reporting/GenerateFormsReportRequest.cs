/*
 * Carries a report configuration id through MediatR to a handler that builds a forms report sheet
 * from it.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class GenerateFormsReportRequest : IRequest<FormsReportSheet>
{
    public Guid ReportConfigurationId { get; set; }

    public GenerateFormsReportRequest(Guid reportConfigId)
    {
        ReportConfigurationId = reportConfigId;
    }
}
