/*
 * Asks for a GenerateModel for one page and one user, and both of these are fixed at construction.
 * The template id, saved token, session id, id, Editing value and posted FormData are optional
 * inputs that can be set afterwards.
 */
using System.Collections.Specialized;
using System.Security.Principal;
using PriraTor.WebApps.Web.Models.Fields;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class GenerateFormRequest : IRequest<GenerateModel>
{
    public string PageId { get; }
    public IPrincipal User { get; }
    public string TemplateId { get; set; }
    public string SavedToken { get; set; }
    public Guid? SessionId { get; set; }
    public Guid? Id { get; set; }
    public string Editing { get; set; }
    public NameValueCollection FormData { get; set; }

    public GenerateFormRequest(string pageId, IPrincipal user)
    {
        PageId = pageId;
        User = user;
    }
}
