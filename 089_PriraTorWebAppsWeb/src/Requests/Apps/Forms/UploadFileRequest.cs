/*
 * Names the session and page that an upload targets. The request carries only these two
 * identifiers.
 */
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class UploadFileRequest : IRequest<UploadFileResponse>
{
    public Guid SessionId { get; }

    public string PageId { get; }
    


    public UploadFileRequest(Guid sessionId,
        string pageId)
    {
        SessionId = sessionId;
        PageId = pageId;
    }
}
