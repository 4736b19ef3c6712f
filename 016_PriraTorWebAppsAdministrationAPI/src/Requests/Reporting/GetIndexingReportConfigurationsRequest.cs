/*
 * MediatR query with no parameters whose handler returns the indexing report configurations as a
 * list of configuration models.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class GetIndexingReportConfigurationsRequest : IRequest<List<ReportConfigurationModel>>
{
    public GetIndexingReportConfigurationsRequest()
    {
    }
}
