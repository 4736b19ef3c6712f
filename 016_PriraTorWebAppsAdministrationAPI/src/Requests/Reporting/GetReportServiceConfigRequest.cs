/*
 * MediatR request with no data whose response is a ReportServiceConfiguration, so every instance
 * asks the same question.
 */
using PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class GetReportServiceConfigRequest : IRequest<ReportServiceConfiguration>
{

}
