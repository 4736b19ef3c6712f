/*
 * MediatR request with no response value for one submission; its non-nullable correlation ID is
 * Guid.Empty unless a caller sets it.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

public class MakeSubmissionPaymentCommand : IRequest
{
    public MakeSubmissionPaymentCommand(Guid submissionId)
    {
        SubmissionId = submissionId;
    }

    public Guid SubmissionId { get; }
    public Guid CorrelationId { get; set; }
}
