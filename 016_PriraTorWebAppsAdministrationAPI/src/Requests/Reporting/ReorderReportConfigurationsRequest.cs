/*
 * MediatR request carrying an ordered list of report configuration ids as strings, answered with a
 * list of ReportConfigurationModel.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class ReorderReportConfigurationsRequest : IRequest<List<ReportConfigurationModel>>
{
    public List<string> ReportConfigurationIds { get; set; }

    public ReorderReportConfigurationsRequest(List<string> reportConfigurationIds)
    {
        // The caller's list is stored as a reference, so later changes the caller makes to it show
        // up here.
        ReportConfigurationIds = reportConfigurationIds;
    }
}
