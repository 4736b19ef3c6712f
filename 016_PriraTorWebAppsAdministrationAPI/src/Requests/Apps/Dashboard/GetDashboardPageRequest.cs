/*
 * Query message that asks the MediatR pipeline for one dashboard page model by its id.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Dashboard;

internal class GetDashboardPageRequest : IRequest<DashboardPage>
{
    public string Id { get; }

    public GetDashboardPageRequest(string id)
    {
        Id = id;
    }
}
