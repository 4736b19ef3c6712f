/*
 * Projects form, submission, campaign and payment domain events from the MassTransit bus into a
 * read model. Each of the 31 declared event types has a Consume overload that only awaits the
 * shared Handle. Handle passes the message to the read model's single Handle entry point and times
 * that call with a stopwatch. On failure it logs the error and rethrows, so the bus sees the
 * consumer fail. On success it writes trace logs of the projection time and of how long after the
 * event's timestamp the event was applied.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Events;
using PriraTor.WebApps.Forms.Domain.Events.Campaign;
using PriraTor.WebApps.Forms.Domain.Events.Form;
using PriraTor.WebApps.Forms.Domain.Events.Payments;
using PriraTor.WebApps.Forms.Domain.Events.Submission;
using PriraTor.WebApps.Forms.ReadModel;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Web.Bus.Listeners
{
    /// <summary>
    /// Each IConsumer listed here needs a matching Consume overload below. The event type must also
    /// be an IDomainEvent so that overload can pass its context to Handle.
    /// </summary>
    class FormsDenormaliser : IConsumer<FormCreated>,
                               IConsumer<FormSubmitting>,
                               IConsumer<FormSubmitted>,
                               IConsumer<FormAssignedToCampaign>,
                               IConsumer<FormUnassignedFromCampaign>,
                               IConsumer<FormPutOnHold>,
                               IConsumer<FormDeleted>,
                               IConsumer<HoldOnFormReleased>,
                               IConsumer<FormRejected>,
                               IConsumer<FormApproving>,
                               IConsumer<FormApproved>,
                               IConsumer<FormContactRemoved>,
                               IConsumer<FormContactChanged>,
                               IConsumer<SubmissionCreated>,
                               IConsumer<SubmissionStarted>,
                               IConsumer<SubmissionFailed>,
                               IConsumer<SubmissionComplete>,
                               IConsumer<SubmissionPaymentFailed>,
                               IConsumer<SubmissionPaymentStarted>,
                               IConsumer<SubmissionPaymentSuccessful>,
                               IConsumer<CampaignCreated>,
                               IConsumer<CampaignClosed>,
                               IConsumer<CampaignOpened>,
                               IConsumer<CampaignExpirySet>,
                               IConsumer<CampaignExpiryChanged>,
                               IConsumer<CampaignExpiryRemoved>,
                               IConsumer<CampaignRenamed>,
                                IConsumer<PaymentCreated>,
                                IConsumer<PaymentFailed>,
                                IConsumer<PaymentStarted>,
                                IConsumer<PaymentSuccessful>
    {
        // The single projection target: every event, whatever its type, goes through its Handle
        // method.
        private readonly SqliteReadModel _readModel;
        private readonly ILogger<FormsDenormaliser> _logger;

        // Both dependencies are injected, and the logger's category is this class.
        public FormsDenormaliser(SqliteReadModel readModel, ILogger<FormsDenormaliser> logger)
        {
            _readModel = readModel;
            _logger = logger;
        }

        // Forwards to Handle. The context converts to ConsumeContext<IDomainEvent> because
        // MassTransit's context interface is covariant in its message type.
        public async Task Consume(ConsumeContext<FormCreated> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormSubmitting> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormSubmitted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormAssignedToCampaign> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormPutOnHold> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<HoldOnFormReleased> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionCreated> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionStarted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<CampaignCreated> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<CampaignClosed> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<CampaignOpened> context)
        {
            await Handle(context);
        }

        // The shared projection path for every consumed event. Each Consume overload awaits it, so
        // a Consume task completes only after the read model update finishes or throws.
        async Task Handle(ConsumeContext<IDomainEvent> context)
        {
            var message = context.Message;
            // Measures only the read model call, so logging and the delay calculation fall outside
            // the measured time.
            var clock = new Stopwatch();

            try
            {
                clock.Start();
                await _readModel.Handle(message);
                clock.Stop();
            }
            catch (System.Exception e)
            {
                // At error level it logs only the event id and runtime type. The full event body
                // is written at trace level on the next line.
                _logger.LogError(e, "Failed to project event {eventId} : {eventType}", message.Id, message.GetType());
                _logger.LogTrace("Event: {event}", message);
                // Rethrows with the original stack so the bus treats the message as failed. The
                // timing logs below are skipped for failed events.
                throw;
            }
            // Taken after the projection, so the delay below includes the projection time. For
            // example, an event stamped 2 s before it arrived and projected in 0.3 s logs a delay
            // of about 2.3 s.
            var now = System.DateTimeOffset.UtcNow;

            _logger.LogTrace("Projection of {eventId} took {elapsed}", message.Id, clock.Elapsed);

            _logger.LogTrace("Projection delay of {eventId} - {delay}", message.Id, now - message.Timestamp);
        }

        // Like the overloads above, this and the remaining Consume methods add no per-event logic,
        // so any per-type behaviour lives in the read model's Handle.
        public async Task Consume(ConsumeContext<FormDeleted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormRejected> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormApproving> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormApproved> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<CampaignExpirySet> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<CampaignExpiryChanged> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<CampaignExpiryRemoved> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<CampaignRenamed> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionFailed> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionComplete> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormUnassignedFromCampaign> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormContactRemoved> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormContactChanged> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionPaymentFailed> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionPaymentStarted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionPaymentSuccessful> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<PaymentCreated> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<PaymentFailed> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<PaymentStarted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<PaymentSuccessful> context)
        {
            await Handle(context);
        }
    }
}
