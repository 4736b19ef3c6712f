// Written for the build: QuickLinksController.Index sends GetLink, whose handler was not shipped. It answers the link
// target of the quick-link page of that id (none: not found) for a user who may view it (the quick-link page's view
// operation, as the home page lists it).
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.QuickLinks;
using PriraTor.WebApps.Authorization.Contracts.Pages.QuickLinks;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.QuickLink.Handlers;

public class GetLinkHandler : IRequestHandler<GetLink, string>
{
    private readonly IPageManagementService _pageManagement;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public GetLinkHandler(IPageManagementService pageManagement, IPermissionsService authz, IPrincipal user)
    {
        _pageManagement = pageManagement;
        _authz = authz;
        _user = user;
    }

    public Task<string> Handle(GetLink request, CancellationToken cancellationToken)
    {
        var page = _pageManagement.GetPage<IQuickLinkPage>(request.Id)
                   ?? throw new HttpResponseException(HttpStatusCode.NotFound, "Could not find the requested page");
        if (!_authz.Authorize(_user, QuickLinkResource.ForPage(page.Id), QuickLinkOperations.Page.View))
        {
            throw new HttpResponseException(HttpStatusCode.Forbidden, "Access to resource forbidden");
        }

        return Task.FromResult((page.Link as IUrlLink)?.Target
                               ?? throw new HttpResponseException(HttpStatusCode.NotFound, "The page has no link"));
    }
}
