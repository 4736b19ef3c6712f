/*
 * Immutable MediatR request with no result that names a page, the template id as unparsed text,
 * and the calling principal.
 */
using System.Security.Principal;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests;

public class DeleteTemplateRequest : IRequest
{
    public DeleteTemplateRequest(string pageId, string templateId, IPrincipal user)
    {
        PageId = pageId;
        TemplateId = templateId;
        User = user;
    }

    public string PageId { get; }
    
    public string TemplateId { get; }

    public IPrincipal User { get; }
    
}
