/*
 * Asks MediatR for every tile of one dashboard page, carrying the page id, the dashboard field
 * values and the current user.
 */
using System.Security.Principal;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Models;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Requests.Models;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Dashboard;

public class LoadDataPanelsRequest : IRequest<LoadDataPanelsResponse>
{
    /// <summary>
    /// The values are stored as given, with no checks.
    /// </summary>
    public LoadDataPanelsRequest(DashboardFieldsPayload dashboardFields, string pageId,
        IPrincipal user)
    {
        User = user;
        PageId = pageId;
        DashboardFields = dashboardFields;
    }

    public string PageId { get; }
    public DashboardFieldsPayload DashboardFields { get; }
    public IPrincipal User { get; }
}
