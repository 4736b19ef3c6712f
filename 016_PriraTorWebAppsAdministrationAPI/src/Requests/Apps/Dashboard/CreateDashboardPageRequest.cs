/*
 * Carries a dashboard page model into the MediatR pipeline as a create command, whose handler
 * answers with a DomainOperationResult.
 */
using PriraTor.WebApps.Domain;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Dashboard;

public class CreateDashboardPageRequest : IRequest<DomainOperationResult>
{
    public DashboardPage Page { get; }

    public CreateDashboardPageRequest(DashboardPage page)
    {
        Page = page;
    }
}
