/*
 * Lists the links of a forms page, each with an absolute URL. Handle authorizes view rights on the
 * page and rejects linked pages. It then maps each link to its id, name, public flag and a URL
 * built from the Forms controller's Generate action using the request's scheme.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class GetPageLinksHandler(
    IPageLocator<IFormsPage> pageLocator,
    IPermissionsService authz,
    IUrlHelper urlHelper,
    IHttpContextAccessor contextAccessor) : IRequestHandler<GetPageLinks, Link[]>
{
    private readonly IPageLocator<IFormsPage> _pageLocator = pageLocator;
    private readonly IPermissionsService _authz = authz;
    private readonly IUrlHelper _urlHelper = urlHelper;
    private readonly IHttpContextAccessor _contextAccessor = contextAccessor;

    public Task<Link[]> Handle(
        GetPageLinks request, 
        CancellationToken cancellationToken)
    {
        var page = guardPage(request);
        if(page is ILinkedFormsPage)
        {
            // Only a directly located page supplies links; a linked page ends the request here.
            throw new System.InvalidOperationException();
        }
        var links = page.Links;
        return Task.FromResult(getModel(links));
    }

    private Link[] getModel(IEnumerable<IFormLink> links)
    {
        // The current HttpContext supplies the scheme so generated URLs are absolute; the
        // null-forgiving operator assumes a request is in progress.
        var context = _contextAccessor.HttpContext;

        return links.Select(link => new Link
        {
            Id = link.Id.ToString(),
            Name = link.Name,
            Public = link.IsPublic,
            LinkUrl = _urlHelper.Action("Generate", "Forms", new
            {
                pageId = getBestLink(link)
            }, context!.Request.Scheme)
        }).ToArray();
    }

    private string getBestLink(IFormLink link)
    {
        // A null or empty alias falls back to the link id: alias "spring" gives pageId "spring",
        // and no alias gives the id's string form.
        return string.IsNullOrEmpty(link.Alias) ? link.Id.ToString() : link.Alias;
    }

    private IFormsPage guardPage(GetPageLinks request)
    {
        var page = _pageLocator.GetPage(request.PageId);
        // A denied view permission surfaces here as InvalidOperationException, not
        // UnauthorizedAccessException.
        if(!_authz.Authorize(request.User, FormsResource.ForPage(page.Id), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
        {
            throw new System.InvalidOperationException();
        }
        return page;
    }
}
