/*
 * MediatR request for a page's token error message template, keyed by page id; the response
 * carries that text in Content.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms
{
    public class GetTokenErrorMessageContentRequest : IRequest<GetTokenErrorMessageContentResponse>
    {
        public string PageId { get;  }
        public GetTokenErrorMessageContentRequest(string pageId)
        {
            PageId = pageId;
        }
    }

    public class GetTokenErrorMessageContentResponse
    {
        public string Content { get; set; }
    }
}
