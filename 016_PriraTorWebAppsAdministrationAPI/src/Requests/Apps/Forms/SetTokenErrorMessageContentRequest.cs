/*
 * MediatR request carrying a page id and new token error message content to its handler; the
 * response holds one Content string.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms;

public class SetTokenErrorMessageContentRequest : IRequest<SetTokenErrorMessageContentResponse>
{
    public string PageId { get; }
    public string MessageContent { get; }

    public SetTokenErrorMessageContentRequest(string pageId, string messageContent)
    {
        PageId = pageId;
        MessageContent = messageContent;
    }
}

public class SetTokenErrorMessageContentResponse
{
    public string Content { get; set; }
}
