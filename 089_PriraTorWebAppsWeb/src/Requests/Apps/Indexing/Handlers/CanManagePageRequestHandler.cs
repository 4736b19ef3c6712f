/*
 * Answers CanManagePageRequest by asking the permissions service whether the injected principal
 * may perform the page manage operation on the indexing resource built from the requested page id.
 */
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using MediatR;
using System.Security.Principal;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers;

public class CanManagePageRequestHandler : IRequestHandler<CanManagePageRequest, bool>
{
    private readonly IPermissionsService _authz;
    /// <summary>
    /// Principal supplied by dependency injection; the authorization check runs against it.
    /// </summary>
    private readonly IPrincipal _user;

    public CanManagePageRequestHandler(IPrincipal user, IPermissionsService authz)
    {
        _user = user;
        _authz = authz;
    }

    public async Task<bool> Handle(CanManagePageRequest request, CancellationToken cancellationToken)
    {
        return _authz.Authorize(_user, IndexingResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/indexing/page#manage");
    }
}
