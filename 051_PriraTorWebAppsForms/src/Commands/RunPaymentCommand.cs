/*
 * Immutable request keyed by a payment id rather than by a submission or form id.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class RunPaymentCommand : IRequest
    {
        public Guid PaymentId { get; }

        public RunPaymentCommand(Guid paymentId)
        {
            PaymentId = paymentId;
        }
    }
}
