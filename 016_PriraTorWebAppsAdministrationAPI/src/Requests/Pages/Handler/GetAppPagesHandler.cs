/*
 * Converts every page returned by the page service into an AppPageModel, keeping the order the
 * service returns them in.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class GetAppPagesHandler
    {
        public class Handler : IRequestHandler<GetAppPagesRequest, List<AppPageModel>>
        {
            private readonly IPageService _pageService;

            public Handler(IPageService pageService)
            {
                _pageService = pageService;
            }

            public async Task<List<AppPageModel>> Handle(GetAppPagesRequest request, CancellationToken cancellationToken)
            {
                var models = new List<AppPageModel>();
                // When the service returns no pages, an empty list is returned.
                foreach (var  appPage in _pageService.GetPages())
                {
                    models.Add(AppPageModel.ConvertToAppPageModel(appPage));
                }

                return models;
            }
        }
    }
}
