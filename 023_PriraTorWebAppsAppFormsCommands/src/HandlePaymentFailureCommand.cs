/*
 * MediatR request with no response value that carries a submission ID and a form ID, both
 * read-only after construction.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

public class HandlePaymentFailureCommand : IRequest
{
    public HandlePaymentFailureCommand(Guid submissionId, Guid formId)
    {
        SubmissionId = submissionId;
        FormId = formId;
    }

    public Guid SubmissionId { get; }
    public Guid FormId { get;  }
}
