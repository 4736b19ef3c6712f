/*
 * MediatR query with no parameters whose handler returns the list of forms report configurations.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class GetFormsReportConfigurationsRequest : IRequest<List<ReportConfigurationModel>>
{
    public GetFormsReportConfigurationsRequest()
    {
    }
}
