/*
 * Domain event with no data, marking that a payment failed.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Payments;

public class PaymentFailed : DomainEvent
{
    
}
