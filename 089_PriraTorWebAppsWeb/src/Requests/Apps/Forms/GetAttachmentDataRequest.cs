/*
 * Names one attachment by its session, attachment id and page id, and asks for its content as a
 * TempFileActionResult rather than as a model.
 */
using PriraTor.WebApps.Seedwork.API.ActionResults;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class GetAttachmentDataRequest : IRequest<TempFileActionResult>
{
    public Guid SessionId { get; }
    public Guid AttachmentId { get; }
    public string PageId { get; }

    public GetAttachmentDataRequest(Guid sessionId, Guid attachmentId, string pageId)
    {
        SessionId = sessionId;
        AttachmentId = attachmentId;
        PageId = pageId;
    }
}
