/*
 * Builds the token-error message shown for a form page. It looks for tokenError.html in the
 * template folder of the page returned by GetBasePage. If that file is absent, it returns at once
 * with HasMessage false and empty content. Otherwise it fetches the raw text through a second
 * MediatR request and runs it through a FilterHelper that exposes the page name and the save
 * token. HasMessage is true only when the filtered result is non-empty.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.FileSystem;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Requests.Handlers
{
    public class GetTokenErrorMessageHandler : IRequestHandler<GetTokenErrorMessageRequest, GetTokenErrorMessageResponse>
    {
        private readonly IFileSystem _filesystem;
        private readonly IUrlHelper _urlHelper;
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly IMediator _mediator;

        public GetTokenErrorMessageHandler
        (
            IFileSystem filesystem,
            IUrlHelper urlHelper,
            IPageLocator<IFormsPage> pageLocator,
            ISessionService sessionService,
            IMediator mediator
        )
        {
            _filesystem = filesystem;
            _urlHelper = urlHelper;
            _pageLocator = pageLocator;
            _mediator = mediator;
        }

        public async Task<GetTokenErrorMessageResponse> Handle(GetTokenErrorMessageRequest request, CancellationToken cancellationToken)
        {
            var page = getPage(request.PageId);

            // The path uses the id from GetBasePage rather than the page's own id; for a base id
            // of abc, it is ~/App_Data/Templates/Forms/abc/tokenError.html.
            var filename = string.Concat
            (
                "~/App_Data/Templates/Forms/",
                page!.GetBasePage().Id,
                "/tokenError.html"
            );

            // Set the value that indicates the message has content, and the default value for content (blank)
            var response = new GetTokenErrorMessageResponse
            {
                HasMessage = _filesystem.File.Exists(filename),
                Content = ""
            };

            if (!response.HasMessage)
            {
                return response;
            }

            // The raw content is fetched through MediatR rather than read here, keyed by the same
            // base page id that the existence check used.
            var messageContent = await _mediator.Send(new GetTokenErrorMessageContentRequest(page.GetBasePage().Id), cancellationToken);
            var helper = await buildFilter(request, page);
            // The processed result comes back as an object and is cast to string, so a non-string
            // result would throw InvalidCastException.
            response.Content = (string)await helper.Process(messageContent.Content, false);

            // If the filtered content is empty, then override the message indicator so that the message can default back to the session expired message.
            response.HasMessage = !string.IsNullOrEmpty(response.Content);
            return response;
        }

        /// <summary>
        /// Starts from the factory's default filter context and adds two string members: pageName,
        /// taken from the page's own Name, and saveToken, taken from the request.
        /// </summary>
        private async Task<FilterHelper> buildFilter(GetTokenErrorMessageRequest request, IFormsPage page)
        {
            var builder = new FilterContextBuilderFactory().Default();
            builder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
            builder.AddMember(new FilterPrimitive<string>("saveToken", request.SaveToken));

            return new FilterHelper(builder.Build());
        }

        private IFormsPage getPage(string pageId)
        {
            var page = _pageLocator.GetPage(pageId);
            return page;
        }

    }
}
