/*
 * Asks for the SavedModel of a saved entry, given a form id, a saved id and a user. SavedValidator
 * requires all three to be non-null.
 */
using System.Security.Principal;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using PriraTor.WebApps.Web.Models.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class GetSavedDetailsRequest : IRequest<SavedModel>
{
    public string FormId { get; }
    public string SavedId { get; }
    public IPrincipal User { get; }
    public GetSavedDetailsRequest(string formId, string savedId, IPrincipal user)
    {
        FormId = formId;
        SavedId = savedId;
        User = user;
    }
}
