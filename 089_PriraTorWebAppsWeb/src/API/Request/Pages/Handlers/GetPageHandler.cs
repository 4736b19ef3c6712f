/*
 * Answers a GetPage request with the detail of one page. It scans every page the management
 * service returns and takes the first whose id equals the request's id. It then asks the
 * permission facade whether that page may be viewed, and builds the detail model only if it may. A
 * refused view ends in an InvalidOperationException instead of a result. The work is synchronous,
 * so the returned task is already complete.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Web.Authorization;
using MediatR;
using PriraTor.WebApps.Web.API.Models.Pages;

namespace PriraTor.WebApps.Web.API.Request.Pages.Handlers
{
    public class GetPageHandler : IRequestHandler<GetPage, PageDetail>
    {
        private readonly IPageManagementService _pageService;
        private readonly PagePermissionFacade _viewPermissionFacade;

        public GetPageHandler(IPageManagementService pageService, PagePermissionFacade viewPermissionFacade)
        {
            _pageService = pageService;
            _viewPermissionFacade = viewPermissionFacade;
        }

        public Task<PageDetail> Handle(GetPage request, CancellationToken ct)
        {
            var page = _pageService.GetPages().FirstOrDefault(p => p.Id == request.Id);
            guardPage(page);

            return Task.FromResult(getPageModel(page));
        }

        private void guardPage(IPage page)
        {
            var canView = _viewPermissionFacade.CanView(page);
            if (!canView)
            {
                throw new InvalidOperationException("Unauthorized access");
            }
        }

        /// <summary>
        /// The cast requires the found page to be a LegacyPage. Any other IPage implementation
        /// makes this throw an InvalidCastException.
        /// </summary>
        private static PageDetail getPageModel(IPage page) => new Detail(((LegacyPage)page).Page);

        /// <summary>Every page (each is a LegacyPage over its settings) is answered with what PageDetail holds: its id and type.</summary>
        private sealed class Detail(IAppPage page) : PageDetail(page);
    }
}
