/*
 * Lists every forms page the injected principal may view, as id and name pairs. Pages from the
 * page management service are narrowed to forms pages and filtered one by one through the
 * permission service with the view operation. The remaining pages are then projected to id and
 * name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class GetFormsPagesHandler(
    IPageManagementService pages, 
    IPermissionsService authz,
    IPrincipal user
    ) : IRequestHandler<GetFormsPages, FormsPage[]>
{
    private readonly IPageManagementService _pages = pages;
    private readonly IPermissionsService _authz = authz;
    private readonly IPrincipal _user = user;

    public Task<FormsPage[]> Handle(
        GetFormsPages request, 
        CancellationToken cancellationToken
        )
    {
        // ToArray forces the lazy query here, so each page's authorization call happens once,
        // inside Handle.
        return Task.FromResult(
            getPages().ToArray()
            );
    }

    private IEnumerable<FormsPage> getPages()
    {
        return _pages
            .GetPages()
            .OfType<IFormsPage>()
            .Where(p => _authz.Authorize(_user, FormsResource.ForPage(p.Id), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
            .Select(x =>
                new FormsPage
                {
                    Id = x.Id,
                    Name = x.Name
                }
            );
    }
}
