/*
 * Command message that carries the current id of the page being edited and the edited model, whose
 * own Id differs when the page is being renamed.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Dashboard;

internal class UpdateDashboardPageRequest : IRequest
{
    public string Id { get; }
    public DashboardPage Page { get; }

    public UpdateDashboardPageRequest(string id, DashboardPage page)
    {
        Id = id;
        Page = page;
    }
}
