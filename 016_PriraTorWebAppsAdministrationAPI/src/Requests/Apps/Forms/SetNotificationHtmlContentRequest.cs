/*
 * MediatR request carrying a page id and new notification HTML to its handler; the response
 * returns a single Content string back.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms;

public class SetNotificationHtmlContentRequest : IRequest<SetNotificationHtmlContentResponse>
{
    public string PageId { get; }
    public string MessageContent { get; }

    public SetNotificationHtmlContentRequest(string pageId, string messageContent)
    {
        PageId = pageId;
        MessageContent = messageContent;
    }
}

public class SetNotificationHtmlContentResponse
{
    public string Content { get; set; }
}
