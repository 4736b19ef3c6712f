/*
 * Handles a page-deletion request by passing the requested page id to the page service and
 * reporting success.
 */
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class DeletePageHandler
    {
        public class Handler : IRequestHandler<DeletePageRequest, bool>
        {
            private readonly IPageService _pageService;

            public Handler(IPageService pageService)
            {
                _pageService = pageService;
            }

            public async Task<bool> Handle(DeletePageRequest request, CancellationToken cancellationToken)
            {
                // Nothing is checked after this call, so Handle returns true whenever DeletePage
                // returns without throwing.
                _pageService.DeletePage(request.PageId);

                return true;
            }
        }
    }
}
