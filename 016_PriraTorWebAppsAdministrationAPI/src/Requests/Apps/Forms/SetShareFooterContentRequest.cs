/*
 * MediatR request carrying a page id, a share link id and new footer content for that link, all as
 * strings; the response holds one Content string.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms
{
    public class SetShareFooterContentRequest : IRequest<SetShareFooterContentResponse>
    {
        public string PageId { get; }
        public string ShareLinkId { get; }
        public string MessageContent { get; }

        public SetShareFooterContentRequest(string pageId, string shareLinkId, string messageContent)
        {
            PageId = pageId;
            ShareLinkId = shareLinkId;
            MessageContent = messageContent;
        }
    }

    public class SetShareFooterContentResponse
    {
        public string Content { get; set; }
    }
}
