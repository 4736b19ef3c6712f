/*
 * Asks MediatR for the data of a single connection panel on a dashboard page. The dashboard
 * handler creates one of these for each enabled connection panel, passing on its own page id,
 * fields and user.
 */
using System;
using System.Security.Principal;
using PriraTor.WebApps.Web.Models.Apps.Dashboard;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Requests.Models;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Dashboard;

public class LoadDataTileConnectionRequest : IRequest<DataTileConnection>
{
    public LoadDataTileConnectionRequest(DashboardFieldsPayload dashboardFields, string pageId,
        IPrincipal user, Guid dataPanelId)
    {
        User = user;
        PageId = pageId;
        DashboardFields = dashboardFields;
        DataPanelId = dataPanelId;
    }

    public string PageId { get; }
    /// <summary>
    /// The id of the panel inside the page that should be loaded.
    /// </summary>
    public Guid DataPanelId { get; }
    public DashboardFieldsPayload DashboardFields { get; }
    public IPrincipal User { get; }
}
