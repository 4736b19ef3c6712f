/*
 * Asks whether the form with this string id is public.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class IsPublicForm : IRequest<bool>
{
    public string FormId { get; }

    public IsPublicForm(string formId)
    {
        FormId = formId;
    }
}
