/*
 * MediatR request carrying a page id and new save message content to its handler; the response
 * holds one Content string.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms;

public class SetSaveMessageContentRequest : IRequest<SetSaveMessageContentResponse>
{
    public string PageId { get; }
    public string MessageContent { get; }

    public SetSaveMessageContentRequest(string pageId, string messageContent)
    {
        PageId = pageId;
        MessageContent = messageContent;
    }
}

public class SetSaveMessageContentResponse
{
    public string Content { get; set; }
}
