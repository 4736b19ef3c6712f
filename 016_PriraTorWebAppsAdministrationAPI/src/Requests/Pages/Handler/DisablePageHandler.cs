/*
 * Handles a disable-page request. It finds the page by id among all pages from the page service
 * and clears its Enabled flag. It then saves the page through the same service and returns it
 * converted to an API page model.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class DisablePageHandler
    {
        public class Handler : IRequestHandler<DisablePageRequest, AppPageModel>
        {
            private readonly IPageService _pageService;

            public Handler(IPageService pageService)
            {
                _pageService = pageService;
            }

            public async Task<AppPageModel> Handle(DisablePageRequest request, CancellationToken cancellationToken)
            {
                // FirstOrDefault yields null when no page has the requested id, and setting
                // Enabled on the next line then throws a NullReferenceException.
                var page = _pageService.GetPages().FirstOrDefault(p => p.Id == request.PageId);

                page.Enabled = false;

                _pageService.UpdatePage(page);

                return AppPageModel.ConvertToAppPageModel(page);
            }
        }
    }
}
