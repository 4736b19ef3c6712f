/*
 * Immutable MediatR request messages for quick-link pages. Each IRequest type argument fixes the
 * response: create yields the new page id as a string, get yields the page model, and update
 * yields nothing.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.QuickLinks;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.QuickLinks
{
    public class CreateQuickLinkPage : IRequest<string>
    {
        public QuickLinkPage Page { get; }

        public CreateQuickLinkPage(QuickLinkPage page)
        {
            Page = page;
        }
    }

    public class GetQuickLinkPage : IRequest<QuickLinkPage>
    {
        public string Id { get; }

        public GetQuickLinkPage(string id)
        {
            Id = id;
        }
    }


    public class UpdateQuickLinkPage : IRequest
    {
        /// <summary>
        /// Names the page to change. It may differ from Page.Id when the page is being given a new
        /// id.
        /// </summary>
        public string Id { get; }
        public QuickLinkPage Page { get; }

        public UpdateQuickLinkPage(string id, QuickLinkPage page)
        {
            Id = id;
            Page = page;
        }
    }

}
