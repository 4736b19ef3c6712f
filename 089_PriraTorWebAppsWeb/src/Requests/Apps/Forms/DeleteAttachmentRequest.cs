/*
 * Names one attachment by its session, attachment id and page id so it can be deleted. The request
 * is answered with a bool.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class DeleteAttachmentRequest : IRequest<bool>
{
    public Guid SessionId { get; }
    public Guid AttachmentId { get; }
    public string PageId { get; }

    public DeleteAttachmentRequest(Guid sessionId, Guid attachmentId, string pageId)
    {
        SessionId = sessionId;
        AttachmentId = attachmentId;
        PageId = pageId;
    }

}
