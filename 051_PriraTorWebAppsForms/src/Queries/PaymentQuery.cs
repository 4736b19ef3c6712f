/*
 * Defines a request for a single payment by id, answered with a payment model or null.
 */
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Models;
using MediatR;

namespace PriraTor.WebApps.Forms.Queries;

public class PaymentQuery : IRequest<PaymentModel?>
{
    public Guid PaymentId { get; }

    public PaymentQuery(Guid paymentId)
    {
        PaymentId = paymentId;
    }
}
