/*
 * Deletes pages by id only after confirming every requested id matches an existing page. Otherwise
 * it throws an HttpResponseException with status Unauthorized.
 */
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler;

public class DeletePagesHandler : IRequestHandler<DeletePagesRequest, bool>
{
    private readonly IPageService _pageService;

    public DeletePagesHandler(IPageService pageService)
    {
        _pageService = pageService;
    }
    
    public async Task<bool> Handle(DeletePagesRequest request, CancellationToken cancellationToken)
    {
        var pages = _pageService.GetPages().Where(y => request.PageIds.Contains(y.Id)).ToList();
        
        // Duplicate ids also trip this check. For example, ids 3 and 3 find one page against a
        // requested count of two.
        if(pages.Count != request.PageIds.Count())
            throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to delete one or all of the pages requested");
    
        await _pageService.DeletePages(request.PageIds.ToArray());
        return true;
    }
}
