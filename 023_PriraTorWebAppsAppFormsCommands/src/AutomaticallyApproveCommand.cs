/*
 * MediatR request with no response value that carries only a submission ID, fixed at construction.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

public class AutomaticallyApproveCommand : IRequest
{
    public AutomaticallyApproveCommand(Guid submissionId)
    {
        SubmissionId = submissionId;
    }

    public Guid SubmissionId { get; }
}
