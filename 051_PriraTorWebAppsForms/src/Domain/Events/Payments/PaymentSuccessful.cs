/*
 * Domain event with no data, marking that a payment succeeded.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Payments;

public class PaymentSuccessful : DomainEvent
{
    
}
