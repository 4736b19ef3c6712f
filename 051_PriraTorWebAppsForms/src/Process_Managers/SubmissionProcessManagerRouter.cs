/*
 * Receives submission, payment and form events from MassTransit and passes each message on to
 * SubmissionProcessManagerReceiver. Each of the 12 Consume methods forwards context.Message to the
 * receiver's Handle overload for that event type. Nothing else is read from the consume context.
 * Any exception from the receiver goes back to MassTransit unchanged.
 */
using PriraTor.WebApps.Forms.Domain.Events;
using PriraTor.WebApps.Forms.Domain.Events.Form;
using PriraTor.WebApps.Forms.Domain.Events.Payments;
using PriraTor.WebApps.Forms.Domain.Events.Submission;
using MassTransit;

namespace PriraTor.WebApps.Forms.Process_Managers;

/// <summary>
/// A new event type reaches the receiver only if it is added both to this interface list and as a
/// matching Consume method.
/// </summary>
public class SubmissionProcessManagerRouter : IConsumer<SubmissionCreated>, IConsumer<SubmissionStarted>, IConsumer<SubmissionPaymentRequired>, IConsumer<PaymentFailed>,
    IConsumer<PaymentSuccessful>, IConsumer<SubmissionPaymentStarted>, IConsumer<SubmissionPaymentSkipped>, IConsumer<SubmissionComplete>,
    IConsumer<FormSubmitted>, IConsumer<FormApproved>, IConsumer<SubmissionManuallyReview>, IConsumer<SubmissionAutomaticallyApprove>
{
    private readonly SubmissionProcessManagerReceiver _receiver;

    public SubmissionProcessManagerRouter(SubmissionProcessManagerReceiver receiver)
    {
        _receiver = receiver;
    }

    public async Task Consume(ConsumeContext<SubmissionCreated> context)
    {
        await _receiver.Handle(context.Message);
    }

    public async Task Consume(ConsumeContext<SubmissionStarted> context)
    {
        await _receiver.Handle(context.Message);
    }

    public async Task Consume(ConsumeContext<SubmissionPaymentRequired> context)
    {
        await _receiver.Handle(context.Message);
    }

    public async Task Consume(ConsumeContext<PaymentFailed> context)
    {
        await _receiver.Handle(context.Message);
    }

    public async Task Consume(ConsumeContext<PaymentSuccessful> context)
    {
        await _receiver.Handle(context.Message);
    }

    public async Task Consume(ConsumeContext<SubmissionPaymentSkipped> context)
    {
        await _receiver.Handle(context.Message);
    }

    public async Task Consume(ConsumeContext<SubmissionComplete> context)
    {
        await _receiver.Handle(context.Message);
    }

    public async Task Consume(ConsumeContext<FormSubmitted> context)
    {
        await _receiver.Handle(context.Message);
    }

    public async Task Consume(ConsumeContext<FormApproved> context)
    {
        await _receiver.Handle(context.Message);
    }

    public async Task Consume(ConsumeContext<SubmissionManuallyReview> context)
    {
        await _receiver.Handle(context.Message);
    }

    public async Task Consume(ConsumeContext<SubmissionAutomaticallyApprove> context)
    {
        await _receiver.Handle(context.Message);
    }

    public async Task Consume(ConsumeContext<SubmissionPaymentStarted> context)
    {
        await _receiver.Handle(context.Message);
    }
}
