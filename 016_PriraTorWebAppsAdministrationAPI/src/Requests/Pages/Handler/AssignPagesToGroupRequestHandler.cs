/*
 * Passes the page ids and group from an AssignPagesToGroupRequest straight to
 * IPageService.AssignPagesToGroup and returns once that call completes. It makes no checks of its
 * own.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler;

public class AssignPagesToGroupRequestHandler : IRequestHandler<AssignPagesToGroupRequest>
{
    private readonly IPageService _pageService;

    public AssignPagesToGroupRequestHandler(IPageService pageService)
    {
        _pageService = pageService;
    }
    
    public async Task Handle(AssignPagesToGroupRequest request, CancellationToken cancellationToken)
    {
        await _pageService.AssignPagesToGroup(request.PageIds, request.Group);
    }
}
