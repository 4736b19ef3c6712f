/*
 * Carries the id of the report configuration to copy through MediatR; its handler answers with the
 * resulting configuration model.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class CloneReportConfigurationRequest : IRequest<ReportConfigurationModel>
{
    public Guid ReportConfigurationId { get; set; }
    
    public CloneReportConfigurationRequest(Guid reportConfigurationId)
    {
        ReportConfigurationId = reportConfigurationId;
    }
}
