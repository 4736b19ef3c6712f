/*
 * Domain event for a payment start, carrying a transaction id that is Guid.Empty when built
 * without arguments.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Payments;

public class PaymentStarted : DomainEvent
{
    public Guid TransactionId { get; set; }

    public PaymentStarted()
    {
    }

    public PaymentStarted(Guid transactionId)
    {
        TransactionId = transactionId;
    }
}
