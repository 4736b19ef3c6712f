/*
 * Exports pages into an in-memory stream on a thread-pool task and returns that stream with a
 * timestamped file name as an ExportPagesResponse.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler;

public class ExportPagesRequestHandler : IRequestHandler<ExportPagesRequest, ExportPagesResponse>
{
    private readonly IPageService _pageService;

    public ExportPagesRequestHandler(IPageService pageService)
    {
        _pageService = pageService;
    }
    
    public Task<ExportPagesResponse> Handle(ExportPagesRequest request, CancellationToken cancellationToken)
    {
        // The token stops the task only if it is cancelled before the work starts. Once handle
        // runs, the export runs to completion.
        return Task.Run(() => handle(request), cancellationToken);
    }

    private ExportPagesResponse handle(ExportPagesRequest request)
    {
        // The stream is not disposed here; it is handed on inside the response.
        var ms = new MemoryStream();
        
        _pageService.ExportPages(request.PageIds.ToArray(), ms);

        // Rewinds after writing so the caller reads the export from its first byte.
        ms.Position = 0;
        
        // The file name uses local time to the millisecond, for example
        // NORVETRA-Export-Pages-20240105093015123.ewx.
        var result = new ExportPagesResponse(ms, "NORVETRA-Export-Pages-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".ewx");

        return result;
    }
}
