/*
 * Clones an existing page by id. It looks the page up among all pages and returns null when none
 * matches. Otherwise it clones the page, stores the clone as a new page, and converts the created
 * page into the API model.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class ClonePageHandler
    {
        public class Handler : IRequestHandler<ClonePageRequest, AppPageModel>
        {
            private readonly IPageService _pageService;
            private readonly IPageCloner _pageCloner;

            public Handler(IPageService pageService, IPageCloner pageCloner)
            {
                _pageService = pageService;
                _pageCloner = pageCloner;
            }


            public async Task<AppPageModel?> Handle(ClonePageRequest request, CancellationToken cancellationToken)
            {
                // Loads every page and takes the first one whose id matches, so if two pages share
                // an id, the earlier one is cloned.
                var pageToClone = _pageService.GetPages().FirstOrDefault(f => f.Id == request.PageId);

                if (pageToClone is null) return null;

                return AppPageModel.ConvertToAppPageModel(_pageService.CreatePage(_pageCloner.Clone(pageToClone)));
            }
        }
    }
}
