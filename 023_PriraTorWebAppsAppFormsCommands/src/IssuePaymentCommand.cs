/*
 * MediatR request with no response value that carries only a read-only submission ID.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

public class IssuePaymentCommand : IRequest
{
    public IssuePaymentCommand(Guid submissionId)
    {
        SubmissionId = submissionId;
    }

    public Guid SubmissionId { get; }
}
