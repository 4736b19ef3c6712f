/*
 * Listens on MassTransit for form events. A rejection triggers a rejection notice, and a
 * submission triggers a review request. Both are keyed by the event's aggregate id and take the
 * message's cancellation token.
 */
using PriraTor.WebApps.Forms.Domain.Events.Form;
using MassTransit;

namespace PriraTor.WebApps.Forms.Notifier;

public class FormNotificationListener : IConsumer<FormRejected>, IConsumer<FormSubmitted>
{
    private readonly IFormsNotifier _notifier;

    public FormNotificationListener(IFormsNotifier notifier)
    {
        _notifier = notifier;
    }

    public async Task Consume(ConsumeContext<FormRejected> context)
    {
        await _notifier.Rejected(context.Message.AggregateId, context.CancellationToken);
    }

    public async Task Consume(ConsumeContext<FormSubmitted> context)
    {
        // A submitted form is passed on as a review request, not as a confirmation.
        await _notifier.Review(context.Message.AggregateId, context.CancellationToken);
    }
}
