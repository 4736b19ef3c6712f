/*
 * Clones pages by id. Each id is looked up among all pages, copied by IPageCloner, saved through
 * IPageService.CreatePage and converted to an AppPageModel for the returned list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler;

public class ClonePagesRequestHandler : IRequestHandler<ClonePagesRequest, List<AppPageModel>>
{
    private readonly IPageService _pageService;
    private readonly IPageCloner _pageCloner;

    public ClonePagesRequestHandler(IPageService pageService, IPageCloner pageCloner)
    {
        _pageService = pageService;
        _pageCloner = pageCloner;
    }

    public async Task<List<AppPageModel>> Handle(ClonePagesRequest request, CancellationToken cancellationToken)
    {
        var clonedPages = new List<AppPageModel>();
        
        foreach (var pageId  in request.PageIds)
        {
            // GetPages is called once per id, so a request for n pages reads the page list n
            // times.
            var page = _pageService.GetPages()
                .FirstOrDefault(x => x.Id == pageId);
        
            // A missing id makes the whole result null. Pages cloned for earlier ids have already
            // been created and stay.
            if (page == null)
                return null;
        
            var result = _pageService.CreatePage(_pageCloner.Clone(page));
            clonedPages.Add(AppPageModel.ConvertToAppPageModel(result));
        }
        
        return clonedPages;
    }
}
