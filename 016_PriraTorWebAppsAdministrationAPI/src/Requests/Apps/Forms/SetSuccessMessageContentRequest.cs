/*
 * MediatR request carrying a page id and new success message content to its handler; the response
 * holds one Content string.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms;

public class SetSuccessMessageContentRequest : IRequest<SetSuccessMessageContentResponse>
{
    public string PageId { get; }
    public string MessageContent { get; }

    public SetSuccessMessageContentRequest(string pageId, string messageContent)
    {
        PageId = pageId;
        MessageContent = messageContent;
    }
}

public class SetSuccessMessageContentResponse
{
    public string Content { get; set; }
}
