/*
 * MediatR request for a forms page's notification HTML, keyed by page id; the response holds that
 * HTML as a single Content string.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms
{
    public class GetNotificationHtmlContentRequest : IRequest<GetNotificationHtmlContentResponse>
    {
        public string PageId { get;  }

        public GetNotificationHtmlContentRequest(string pageId)
        {
            PageId = pageId;
        }
    }

    public class GetNotificationHtmlContentResponse
    {
        public string Content { get; set; }
    }
}
