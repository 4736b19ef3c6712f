// Written for the build: PageController's listing sends GetPages, whose handler was not shipped. It lists the pages
// of the settings (IPageManagementService, as GetPageHandler looks one up) that the caller may view, each by its id,
// name and page type (the type's name, as PageDetail gives it).
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Web.Authorization;
using MediatR;

namespace PriraTor.WebApps.Web.API.Request.Pages.Handlers
{
    public class GetPagesHandler : IRequestHandler<GetPages, PageSummary[]>
    {
        private readonly IPageManagementService _pageService;
        private readonly PagePermissionFacade _viewPermissionFacade;

        public GetPagesHandler(IPageManagementService pageService, PagePermissionFacade viewPermissionFacade)
        {
            _pageService = pageService;
            _viewPermissionFacade = viewPermissionFacade;
        }

        public Task<PageSummary[]> Handle(GetPages request, CancellationToken ct)
        {
            var pages = _pageService.GetPages()
                .Where(_viewPermissionFacade.CanView)
                .Select(page => new PageSummary
                {
                    Id = page.Id,
                    Name = page.Name,
                    Type = page is LegacyPage legacy ? Enum.GetName(typeof(PageType), legacy.Page.PageType) : null,
                })
                .ToArray();

            return Task.FromResult(pages);
        }
    }
}
