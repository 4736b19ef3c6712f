/*
 * MediatR request with no response value for a form and a user; only CorrelationId stays publicly
 * settable, and it defaults to Guid.Empty.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

public class CreateSubmissionCommand : IRequest
{
    public CreateSubmissionCommand(Guid formId, string userId)
    {
        FormId = formId;
        UserId = userId;
    }

    public Guid CorrelationId { get; set; }
    public Guid FormId { get; }
    public string UserId { get; private set; }
}
