// Written for the build: HomeController's index page sends HomePageRequest, whose handler was not shipped. The menu
// holds the groups of the settings' app pages with the pages the user may view (PagePermissionFacade, as the page API
// asks it), leaving out pages hidden from the menu and groups left empty.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Web.Authorization;
using PriraTor.WebApps.Web.Models.Shared;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Home.Handlers
{
    public class HomePageRequestHandler : IRequestHandler<HomePageRequest, MenuModel>
    {
        private readonly IPageManagementService _pageService;
        private readonly PagePermissionFacade _viewPermissionFacade;

        public HomePageRequestHandler(IPageManagementService pageService, PagePermissionFacade viewPermissionFacade)
        {
            _pageService = pageService;
            _viewPermissionFacade = viewPermissionFacade;
        }

        public Task<MenuModel> Handle(HomePageRequest request, CancellationToken cancellationToken)
        {
            var groups = _pageService.GetGroups(loadPages: true)
                .Select(group => new MenuGroup
                {
                    Id = group.Id,
                    Icon = group.Icon,
                    SingleMenuItem = group.SingleMenuItem,
                    Pages = group.Pages.Select(p => p.Page).Where(page => page is { Hidden: false } && _viewPermissionFacade.CanView(page)).ToList(),
                })
                .Where(group => group.Pages.Count > 0)
                .ToList();

            return Task.FromResult(new MenuModel { Groups = groups });
        }
    }
}
