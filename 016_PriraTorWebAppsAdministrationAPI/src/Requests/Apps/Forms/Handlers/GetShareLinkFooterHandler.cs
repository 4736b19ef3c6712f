/*
 * Produces the footer HTML for one share link of a forms page. The link is found by comparing its
 * id's string form with the requested id; when none matches, the response says there is no
 * message. Otherwise the footer source depends on the link's footer type. Dynamic HTML uses a
 * stored HTML template chosen by id, and custom HTML uses a footer.html file in the page and link
 * folder. Either source is run through a filter whose only member is the page name, and HasMessage
 * reports whether any text resulted.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using MediatR;
using PriraTor.WebApps.Forms.Common;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Templates.Html;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers
{
    public class GetShareLinkFooterHandler : IRequestHandler<GetShareLinkFooterContentRequest, 
                                                             GetShareLinkFooterContentResponse>
    {
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly IMediator _mediator;
        private readonly IFileSystem _filesystem;
        private readonly IHtmlTemplateService _htmlTemplateService;

        public GetShareLinkFooterHandler(IFileSystem filesystem, IPageLocator<IFormsPage> pageLocator, IMediator mediator, IHtmlTemplateService htmlTemplateService)
        {
            _filesystem = filesystem;
            _pageLocator = pageLocator;
            _mediator = mediator;
            _htmlTemplateService = htmlTemplateService;
        }

        public async Task<GetShareLinkFooterContentResponse> Handle(GetShareLinkFooterContentRequest request, CancellationToken cancellationToken)
        {
            var page = getPage(request.PageId);
            // Matching is an exact string comparison against the id's ToString form, so the
            // request must use the same text form.
            var link = page.Links.Where(y => y.Id.ToString() == request.ShareLinkId).FirstOrDefault();

            if (link == null)
            {
                return new GetShareLinkFooterContentResponse
                {
                    HasMessage = false,
                    Content = ""
                };
            }

            var response = new GetShareLinkFooterContentResponse();
            var ctx = new FilterContextBuilderFactory().Default();
            ctx.AddMember(new FilterPrimitive<string>("pageName", page.Name));
            var filter = new FilterHelper(ctx.Build());

            // A footer type that matches neither case leaves Content null, which makes HasMessage
            // false.
            switch (link.FooterHtmlType)
            {
                case global::PriraTor.WebApps.Administration.Pages.Shared.HtmlContentType.DynamicHtml:
                    // Dynamic HTML without a template id yields no content, and a template that
                    // fails to load passes null to the filter.
                    if (link.FooterHtmlTemplateId.HasValue)
                    {
                        var template = _htmlTemplateService.LoadTemplate(link.FooterHtmlTemplateId.Value);
                        response.Content = await filter.Process(template?.Content);
                    }
                    break;
                case global::PriraTor.WebApps.Administration.Pages.Shared.HtmlContentType.CustomHtml:
                    // Custom footers sit one folder deeper than page templates, under the share
                    // link id.
                    var templatePath = $"~/App_Data/Templates/Forms/{request.PageId}/{request.ShareLinkId}/footer.html";
                    if (_filesystem.File.Exists(templatePath))
                    {
                        await using (var fs = _filesystem.File.OpenRead(templatePath))
                        using (var streamReader = new StreamReader(fs))
                        {
                            response.Content = await streamReader.ReadToEndAsync();
                        }

                        // The file text is filtered after reading, so placeholders such as the
                        // page name are filled in.
                        response.Content = await filter.Process(response.Content);
                    }
                    break;
            }
            response.HasMessage = string.IsNullOrEmpty(response.Content) != true;
            return response;
        }

        private IFormsPage getPage(string pageId)
        {
            var page = _pageLocator.GetPage(pageId);
            return page;
        }
    }
}
