/*
 * Produces the token error message for a forms page, filled in for one save token. It first checks
 * that the page has a tokenError.html, then fetches the file's raw text through the mediator from
 * the content request handler. That text is run through a filter whose context carries the page
 * name and the save token. HasMessage ends true only when the filtered text is not empty.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Templates.Html;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers;

public class GetTokenErrorMessageHandler : IRequestHandler<GetTokenErrorMessageRequest, GetTokenErrorMessageResponse>
{
    private readonly IFileSystem _filesystem;
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly IMediator _mediator;

    public GetTokenErrorMessageHandler(IFileSystem filesystem, IUrlHelper urlHelper, IPageLocator<IFormsPage> pageLocator, global::PriraTor.WebApps.Forms.Sessions.ISessionService sessionService, IMediator mediator, global::PriraTor.WebApps.Forms.Submissions.ISubmissionService submissionService)
    {
        _filesystem = filesystem;
        _pageLocator = pageLocator;
        _mediator = mediator;
    }

    public async Task<GetTokenErrorMessageResponse> Handle(GetTokenErrorMessageRequest request, CancellationToken cancellationToken)
    {
        var page = getPage(request.PageId);
        var file = $"~/App_Data/Templates/Forms/{page.Id}/tokenError.html";

        // HasMessage first records only whether the file exists, and it gates the filter work
        // below.
        var response = new GetTokenErrorMessageResponse
        {
            HasMessage = _filesystem.File.Exists(file),
            Content = ""
        };

        if (response.HasMessage)
        {
            var filterContextBuilder = new FilterContextBuilderFactory().Default();
            filterContextBuilder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
            filterContextBuilder.AddMember(new FilterPrimitive<string>("saveToken", request.SaveToken));
            var filterContext = filterContextBuilder.Build();
            var filter = new FilterHelper(filterContext);
            // The content handler checks for the file again; if the file vanished in between, the
            // content comes back empty and HasMessage below turns false.
            var content = await _mediator.Send(new GetTokenErrorMessageContentRequest(page.Id));
            response.Content = await filter.Process(content.Content);
            // Recomputed after filtering: a file that exists but is empty, or that filters down to
            // nothing, still reports no message.
            response.HasMessage = (!string.IsNullOrEmpty(response.Content));
        }

        return response;
    }

    private IFormsPage getPage(string pageId)
    {
        return _pageLocator.GetPage(pageId);
    }
}
