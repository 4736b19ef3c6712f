/*
 * MediatR request with no response value for one submission; its optional correlation ID stays
 * null unless a caller sets it.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

public class InitiatePaymentCommand : IRequest
{
    public InitiatePaymentCommand(Guid submissionId)
    {
        SubmissionId = submissionId;
    }

    public Guid SubmissionId { get; }
    public Guid? CorrelationId { get; set; }
}
