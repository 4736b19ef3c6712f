/*
 * Asks to clone one form by its Guid. The answer pairs the new form id with that form's page id.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class CloneFormRequest : IRequest<(Guid formId, string pageId)>
{
    public Guid FormId { get; set; }

    public CloneFormRequest(Guid formId)
    {
        FormId = formId;
    }
}
