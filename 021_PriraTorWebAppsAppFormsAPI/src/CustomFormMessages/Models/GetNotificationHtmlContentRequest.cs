/*
 * Carries the page id for a MediatR query whose handler returns that page's notification HTML
 * content.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class GetNotificationHtmlContentRequest : IRequest<GetNotificationHtmlContentResponse>
    {
        public string PageId { get; }

        public GetNotificationHtmlContentRequest(string pageId)
        {
            PageId = pageId;
        }
    }
}
