/*
 * MassTransit consumer that forwards the four payment events from the bus to the payment receiver,
 * the same receiver the replay and streaming loops feed.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Events.Payments;
using MassTransit;

namespace PriraTor.WebApps.Forms.Process_Managers;

public class PaymentProcessManagerRouter : 
    IConsumer<PaymentCreated>, 
    IConsumer<PaymentStarted>,
    IConsumer<PaymentFailed>,
    IConsumer<PaymentSuccessful>
{
    private readonly PaymentProcessManagerReceiver _receiver;

    public PaymentProcessManagerRouter(PaymentProcessManagerReceiver receiver)
    {
        _receiver = receiver;
    }

    public async Task Consume(ConsumeContext<PaymentCreated> context)
    {
        // All four overloads do the same thing. The cast gives the receiver the IDomainEvent form
        // it also gets from the event-store loops.
        await _receiver.Handle((IDomainEvent) context.Message);
    }
    public async Task Consume(ConsumeContext<PaymentStarted> context)
    {
        await _receiver.Handle((IDomainEvent) context.Message);
    }
    public async Task Consume(ConsumeContext<PaymentFailed> context)
    {
        await _receiver.Handle((IDomainEvent) context.Message);
    }
    public async Task Consume(ConsumeContext<PaymentSuccessful> context)
    {
        await _receiver.Handle((IDomainEvent) context.Message);
    }
}
