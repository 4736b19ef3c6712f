/*
 * MediatR request carrying a page id, a share link id and new header content for that link; the
 * response holds one Content string.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms;

public class SetShareHeaderContentRequest : IRequest<SetShareHeaderContentResponse>
{
    public string PageId { get; }
    public string ShareLinkId { get; }
    public string MessageContent { get; }

    public SetShareHeaderContentRequest(string pageId, string shareLinkId, string messageContent)
    {
        PageId = pageId;
        ShareLinkId = shareLinkId;
        MessageContent = messageContent;
    }
}

public class SetShareHeaderContentResponse
{
    public string Content { get; set; }
}
