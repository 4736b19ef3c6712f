/*
 * MediatR request for a page's raw save message template by page id; the response carries the
 * template text in Content.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms
{
    public class GetSaveMessageContentRequest : IRequest<GetSaveMessageContentResponse> 
    {
        public string PageId { get; }
        public GetSaveMessageContentRequest(string pageId)
        {
            PageId = pageId;
        }
    }

    public class GetSaveMessageContentResponse
    {
        public string Content { get; set; }
    }
}
