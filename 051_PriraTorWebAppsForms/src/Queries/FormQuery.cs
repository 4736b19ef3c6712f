/*
 * Defines a request for one form by id, answered by a result whose form may be null and can only
 * be set inside the assembly.
 */
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Models;
using MediatR;

namespace PriraTor.WebApps.Forms.Queries;

public class FormQuery : IRequest<FormQueryResult>
{
    public Guid FormId { get; }

    public FormQuery(Guid formId)
    {
        FormId = formId;
    }
}

public class FormQueryResult
{
    public FormModel? Form { get; internal set; }
}
