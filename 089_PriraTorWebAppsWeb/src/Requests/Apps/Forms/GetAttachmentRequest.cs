/*
 * Uses the same three identifiers as the attachment-data request, but is answered with a
 * GetAttachmentResponse model instead of file content.
 */
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class GetAttachmentRequest : IRequest<GetAttachmentResponse>
{
    public Guid SessionId { get; }
    public Guid AttachmentId { get; }
    public string PageId { get; }
    
    public GetAttachmentRequest(Guid sessionId, Guid attachmentId, string pageId)
    {
        SessionId = sessionId;
        AttachmentId = attachmentId;
        PageId = pageId;
    }
}
