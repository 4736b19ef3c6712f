/*
 * MediatR request for the header HTML of one share link on a forms page, with page and link ids as
 * strings; the response pairs Content with a HasMessage flag.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms
{
    public class GetShareLinkHeaderContentRequest : IRequest<GetShareLinkHeaderContentResponse>
    {
        public string PageId { get; }
        public string ShareLinkId { get; }

        public GetShareLinkHeaderContentRequest(string pageId, string shareLinkId)
        {
            PageId = pageId;
            ShareLinkId = shareLinkId;
        }
    }

    public class GetShareLinkHeaderContentResponse
    {
        public string Content { get; set; }
        public bool HasMessage { get; set; }
    }
}
