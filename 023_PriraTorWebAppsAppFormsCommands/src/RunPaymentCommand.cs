/*
 * MediatR request with no response value that carries only a read-only payment ID.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

public class RunPaymentCommand : IRequest
{
    public RunPaymentCommand(Guid paymentId)
    {
        PaymentId = paymentId;
    }

    public Guid PaymentId { get; }
}
