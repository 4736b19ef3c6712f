/*
 * Domain event linking a submission to its started payment by id, which is Guid.Empty without a
 * constructor argument.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Submission;

public class SubmissionPaymentStarted : DomainEvent
{
    public Guid PaymentId { get; set; }

    public SubmissionPaymentStarted(Guid paymentId)
    {
        PaymentId = paymentId;
    }

    public SubmissionPaymentStarted()
    {
    }
}
