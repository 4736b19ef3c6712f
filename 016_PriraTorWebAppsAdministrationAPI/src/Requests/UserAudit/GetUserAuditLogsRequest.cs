/*
 * A MediatR request for one page of user audit logs. It holds a filter, a page size in Take and a
 * 1-based PageNumber, which the handler turns into a skip offset.
 */
using PriraTor.WebApps.Administration.API.Models.UserAudit;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.UserAudit;

public class GetUserAuditLogsRequest : IRequest<GetUserAuditLogResponse>
{
    public GetUserAuditLogsRequest(GetUserAuditLogFilter filter, int take, int pageNumber)
    {
        Filter = filter;
        Take = take;
        PageNumber = pageNumber;
    }

    public int Take { get; set; }
    public int PageNumber { get; set; }
    public GetUserAuditLogFilter Filter { get; set; }
}
