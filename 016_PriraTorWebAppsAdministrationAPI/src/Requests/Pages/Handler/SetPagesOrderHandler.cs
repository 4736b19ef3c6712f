/*
 * Reorders pages by sending their ids, in the order the request lists them, to the page service.
 * It returns the request's page list unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class SetPagesOrderHandler
    {
        public class Handler : IRequestHandler<SetPagesOrderRequest, List<AppPageModel>>
        {
            private readonly IPageService _pageService;

            public Handler(IPageService pageService)
            {
                _pageService = pageService;
            }


            public async Task<List<AppPageModel>> Handle(SetPagesOrderRequest request, CancellationToken cancellationToken)
            {

                // Only each page's Id is used. Other fields of the submitted pages are ignored,
                // yet they are still echoed back.
                _pageService.ReorderPages(request.Pages.Select(p => p.Id).ToArray());

                return request.Pages;
            }
        }
    }
}
