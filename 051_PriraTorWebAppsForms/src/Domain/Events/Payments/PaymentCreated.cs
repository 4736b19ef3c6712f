/*
 * Domain event tying a payment id to a submission id; note that the constructor takes the payment
 * id first.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Payments;

public class PaymentCreated : DomainEvent
{
    public PaymentCreated()
    {
    }

    public PaymentCreated(Guid id, Guid submissionId)
    {
        SubmissionId = submissionId;
        PaymentId = id;
    }

    public Guid SubmissionId { get; set; }
    public Guid PaymentId { get; set; }    
}
