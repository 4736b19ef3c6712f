/*
 * Builds the header HTML for one share link of a forms page and reports whether there is any. It
 * finds the link on the located page, then takes raw HTML from one of two places: a stored
 * template, or a header.html file under the page and link folders. That text is run through a
 * filter whose context carries the page name as "pageName". HasMessage is set from the final
 * content, so callers can skip headers that came out empty.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Templates.Html;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers;

public class GetShareLinkHeaderHandler : IRequestHandler<GetShareLinkHeaderContentRequest, GetShareLinkHeaderContentResponse>
{
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly IMediator _mediator;
    private readonly IFileSystem _filesystem;
    private readonly IHtmlTemplateService _htmlTemplateService;

    public GetShareLinkHeaderHandler(IFileSystem filesystem, IPageLocator<IFormsPage> pageLocator, IMediator mediator, IHtmlTemplateService htmlTemplateService)
    {
        _filesystem = filesystem;
        _pageLocator = pageLocator;
        _mediator = mediator;
        _htmlTemplateService = htmlTemplateService;
    }

    public async Task<GetShareLinkHeaderContentResponse> Handle(GetShareLinkHeaderContentRequest request, CancellationToken cancellationToken)
    {
        var page = getPage(request.PageId);
        // Matches the request id against the string form of each link Id with ordinal equality, so
        // the request must carry exactly that formatting; if two links match, the first one wins.
        var link = page.Links.Where(y => y.Id.ToString() == request.ShareLinkId).FirstOrDefault();
        if (link == null)
        {
            // An unknown link returns Content as an empty string, while the paths below can leave
            // Content null.
            return await Task.FromResult(new GetShareLinkHeaderContentResponse
            {
                HasMessage = false,
                Content = ""
            });
        }

        var response = new GetShareLinkHeaderContentResponse();   

        var filterContextBuilder = new FilterContextBuilderFactory().Default();
        filterContextBuilder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
        var filterContext = filterContextBuilder.Build();    
        var filter = new FilterHelper(filterContext);
        // Any other header type leaves Content null, and so does an Editor link without a template
        // id; HasMessage then comes out false.
        switch (link.HeaderHtmlType)
        {
            case HtmlContentType.Editor:
                if (link.HeaderHtmlTemplateId.HasValue)
                {
                    var template = _htmlTemplateService.LoadTemplate(link.HeaderHtmlTemplateId.Value);
                    response.Content = await filter.Process(template?.Content);
                }
                break;
            case HtmlContentType.Html:
                // The path is built from the raw request ids, not page.Id; the lookup above has
                // already required ShareLinkId to equal an existing link id.
                var fileName = $"~/App_Data/Templates/Forms/{request.PageId}/{request.ShareLinkId}/header.html";
                if (_filesystem.File.Exists(fileName))
                {
                    await using var fs = _filesystem.File.OpenRead(fileName);
                    using var sr = new StreamReader(fs);
                    response.Content = await sr.ReadToEndAsync();
                    response.Content = await filter.Process(response.Content);
                }
                break;
        }

        response.HasMessage = (!string.IsNullOrEmpty(response.Content));

        return response;
    }

    private IFormsPage getPage(string pageId)
    {
        return _pageLocator.GetPage(pageId);
    }
}
