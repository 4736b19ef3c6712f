/*
 * MediatR request for a page's success message template by page id; the response carries the
 * template text in Content.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms
{
    public class GetSuccessMessageContentRequest : IRequest<GetSuccessMessageContentResponse>
    {
        public string PageId { get; }
        public GetSuccessMessageContentRequest(string pageId)
        {
            PageId = pageId;
        }
    }

    public class GetSuccessMessageContentResponse
    {
        public string Content { get; set; }
    }
}
