/*
 * MediatR request for one page of report history, carrying page size, page number and a sort
 * string, answered with a GetReportHistoryResponse.
 */
using PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class GetReportHistoryRequest : IRequest<GetReportHistoryResponse>
{
    /// <summary>
    /// Defaults to 25 entries per page when the caller sets nothing.
    /// </summary>
    public int Take { get; set; } = 25;
    public int PageNumber { get; set; }
    public string Sort { get; set; }
}
