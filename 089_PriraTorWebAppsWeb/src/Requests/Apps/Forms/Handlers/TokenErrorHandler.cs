/*
 * Builds the model for the page shown when a form token is rejected. Handle finds the forms page
 * and, for a linked page, fetches the share-link header and footer. It fills a TokenErrorModel
 * with the page info, the rejected token, the embed flag and the CSS URL. It then asks the
 * mediator for a token-error message keyed by the base page and the token, and uses that message
 * as the template when one exists.
 */
using PriraTor.WebApps.Administration.API.Requests.Apps.Forms;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.Sessions.Queries;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

public class TokenErrorHandler : IRequestHandler<TokenErrorRequest, TokenErrorModel>
{
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly IMediator _mediator;
    private readonly IUrlHelper _urlHelper;

    public TokenErrorHandler(IPageLocator<IFormsPage> pageLocator,
        IMediator mediator,
        IUrlHelper urlHelper)
    {
        _pageLocator = pageLocator;
        _mediator = mediator;
        _urlHelper = urlHelper;
    }

    public async Task<TokenErrorModel> Handle(TokenErrorRequest request, CancellationToken cancellationToken)
    {
        var page = getPage(request);
        var linkedPage = page as ILinkedFormsPage;
        // Start empty so that ordinary pages, and links without messages, render no header or
        // footer.
        string header = "";
        string footer = "";

        if (linkedPage != null)
        {
            // Header and footer are fetched one after the other, each keyed by the underlying page
            // id and the link id.
            var headerResponse = await _mediator.Send(
                new GetShareLinkHeaderContentRequest(linkedPage.Page.Id, linkedPage.Link.Id.ToString()),
                cancellationToken);

            if (headerResponse.HasMessage)
            {
                header = headerResponse.Content;
            }

            var footerResponse = await _mediator.Send(
                new GetShareLinkFooterContentRequest(linkedPage.Page.Id, linkedPage.Link.Id.ToString()),
                cancellationToken);

            if (footerResponse.HasMessage)
            {
                footer = footerResponse.Content;
            }
        }

        var tokenErrorModel = new TokenErrorModel
        {
            Page = createPageModel(page),
            Token = request.Token,
            IsEmbedded = page is ILinkedFormsPage,
            CssUrl = _urlHelper.Action("GenerateCss", "Forms", new { pageId = page.Id }),
            Footer = footer,
            Header = header,
        };

        // Uses the base page id, so linked pages share the base page's token-error message.
        var response = await _mediator.Send(
            new GetTokenErrorMessageRequest(page.GetBasePage().Id, request.Token),
            cancellationToken);

        // HasTemplate and TemplateContent are set only when a message exists; otherwise they keep
        // their defaults.
        if (response.HasMessage)
        {
            tokenErrorModel.HasTemplate = response.HasMessage;
            tokenErrorModel.TemplateContent = response.Content;
        }

        return tokenErrorModel;
    }

    private async Task<string> getToken(IFormsPage page, Guid savedId)
    {
        var token = await _mediator.Send(new TokenForFormQuery(savedId));
        return token;
    }

    private PageModel createPageModel(IFormsPage page)
    {
        return new PageModel { Id = page.Id, Name = page.Name };
    }

    private IFormsPage getPage(TokenErrorRequest request)
    {
        var page = _pageLocator.GetPage(request.FormId);
        return page;
    }
}
