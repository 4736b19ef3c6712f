/*
 * Asks for the attachments of one session on one page, returned as a GetAttachmentsResponse.
 */
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class GetAttachmentsRequest : IRequest<GetAttachmentsResponse>
{
    public Guid SessionId { get; }
    
    public string PageId { get; }
    
    public GetAttachmentsRequest(Guid sessionId, string pageId)
    {
        SessionId = sessionId;
        PageId = pageId;
    }
}
