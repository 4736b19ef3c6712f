/*
 * Keeps the forms read model up to date by rerunning FormsProjectionStreamer.Project after any of
 * the listed form, submission, campaign, payment, output or history events. Each Consume overload
 * hands its context to Handle, which uses only the message type and Id. Static fields are shared
 * by all instances. The first consumer to arrive sets the running flag under FlagLock and runs the
 * projection loop. Consumers that arrive while it is set record their event Id with the current
 * time and return. The loop repeats passes until TryFinishRun finds nothing recorded and clears
 * the flag under the same lock.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Events;
using PriraTor.WebApps.Forms.Domain.Events.Campaign;
using PriraTor.WebApps.Forms.Domain.Events.Form;
using PriraTor.WebApps.Forms.Domain.Events.History;
using PriraTor.WebApps.Forms.Domain.Events.Outputs;
using PriraTor.WebApps.Forms.Domain.Events.Payments;
using PriraTor.WebApps.Forms.Domain.Events.Submission;
using PriraTor.WebApps.Forms.ReadModel;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Web.Bus.Listeners
{
    internal class FormsReadDenormaliser : 
        IConsumer<FormCreated>,
        IConsumer<FormSubmitting>,
        IConsumer<Forms.Domain.Events.Form.FormSubmitted>,
        IConsumer<FormAssignedToCampaign>,
        IConsumer<FormUnassignedFromCampaign>,
        IConsumer<FormPutOnHold>,
        IConsumer<FormDeleted>,
        IConsumer<HoldOnFormReleased>,
        IConsumer<FormRejected>,
        IConsumer<FormApproving>,
        IConsumer<Forms.Domain.Events.Form.FormApproved>,
        IConsumer<FormContactRemoved>,
        IConsumer<FormContactChanged>,
        IConsumer<FormSubmissionFailed>,
        IConsumer<Forms.Domain.Events.Submission.SubmissionCreated>,
        IConsumer<Forms.Domain.Events.Submission.SubmissionStarted>,
        IConsumer<Forms.Domain.Events.Form.SubmissionFailed>,
        IConsumer<Forms.Domain.Events.Submission.SubmissionComplete>,
        IConsumer<Forms.Domain.Events.Submission.SubmissionPaymentFailed>,
        IConsumer<Forms.Domain.Events.Submission.SubmissionPaymentStarted>,
        IConsumer<Forms.Domain.Events.Submission.SubmissionPaymentSuccessful>,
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
        IConsumer<PaymentSuccessful>,
        IConsumer<FormOutputCreated>,
        IConsumer<FormOutputFailed>,
        IConsumer<FormOutputStarted>,
        IConsumer<FormOutputCompleted>,
        IConsumer<FormOutputRetry>,
        IConsumer<FormHistoryAdded>
    {
        // Performs each projection pass; Handle always calls Project with the message's
        // cancellation token and true as its second argument.
        private readonly FormsProjectionStreamer _projectionStreamer;
        private readonly ILogger<FormsReadDenormaliser> _logger;
        // Shared across instances; true from the moment a consumer claims the run inside FlagLock
        // until TryFinishRun or the finally block clears it.
        private static bool _isRunning = false;
        // Single-slot semaphore around the projection loop, so two loops cannot call Project at
        // once even if one starts while another is still unwinding.
        private static readonly SemaphoreSlim Slim = new SemaphoreSlim(1);
        // Guards the check-and-set of _isRunning in Handle and the final empty check in
        // TryFinishRun.
        private static readonly object FlagLock = new object();
        // Ids of events that arrived during a run, each with the local time it was noted; a
        // duplicate Id keeps its first time because TryAdd does not overwrite.
        private static ConcurrentDictionary<string, DateTime> _eventsToProcess = new ConcurrentDictionary<string, DateTime>();

        public FormsReadDenormaliser(FormsProjectionStreamer projectionStreamer,
            ILogger<FormsReadDenormaliser> logger)
        {
            _projectionStreamer = projectionStreamer;
            _logger = logger;
        }
        
        
        // Decides inside FlagLock whether this consumer records its event or owns the run, then
        // loops projection passes until no recorded event is newer than the start of the last
        // pass.
        private async Task Handle(ConsumeContext<IDomainEvent> context)
        {
            _logger.LogTrace($"Handling event {context.Message.GetType()} - {context.Message.Id}:");
            // Use a semaphore as the event we're listening for (i.e item moved) could fire globally
            // and we only want to have one running at any one time to avoid concurrency issues.
            lock (FlagLock)
            {
                if (_isRunning)
                {
                    _logger.LogDebug("Already projecting. Returning as notified");
                    // Recorded rather than projected here; the owning loop will run at least one
                    // more pass if this time is later than its current pass start.
                    _eventsToProcess.TryAdd(context.Message.Id.ToString(), DateTime.Now);
                    return;
                }
                // Setting the flag inside the same lock as the check means that of two consumers
                // arriving together, only one owns the run and the other records its Id.
                _isRunning = true;
            }
            try
            {
                // Waits for any earlier loop to release the semaphore in its finally block before
                // projecting.
                await Slim.WaitAsync();
                do
                {
                    // Taken before Project, so events noted up to this moment are treated as
                    // covered by the pass that follows.
                    var lastRunTime = DateTime.Now;
                    await _projectionStreamer.Project(context.CancellationToken, true);
                    // Only remove up the point we ran
                    foreach (var processed in _eventsToProcess.Where(kvp => kvp.Value <= lastRunTime).ToList())
                    {
                        _eventsToProcess.TryRemove(processed.Key, out var removedDate);
                    }
                    // Logged only; the decision to run again is made by TryFinishRun under the
                    // lock.
                    if (_eventsToProcess.Count > 0)
                    {
                        _logger.LogInformation($"Still some events left to replay {_eventsToProcess.Count}");
                    }
                } while (!TryFinishRun());
            }
            catch (Exception e)
            {
                // Logged and rethrown so the bus records the failure; entries still in the
                // dictionary are cleared by a later run's cleanup.
                _logger.LogError(e, "Projection denormaliser consumer failed");
                throw;
            }
            finally
            {
                // Clears the flag and frees the semaphore after both normal completion and a
                // thrown exception, so the next event can start a loop.
                _isRunning = false;
                Slim.Release();
            }
        }
        
        // Returns false to keep looping while any event is recorded; otherwise it clears the flag
        // before releasing FlagLock, so a consumer arriving next either records its Id in time to
        // be seen here or finds the flag clear and runs its own projection.
        private static bool TryFinishRun()
        {
            lock (FlagLock)
            {
                if (_eventsToProcess.Count > 0)
                {
                    return false;
                }
                _isRunning = false;
                return true;
            }
        }

        // Like every overload that follows, it only forwards to Handle; the event contents are not
        // applied directly, since each pass reprojects through the streamer.
        public async Task Consume(ConsumeContext<FormCreated> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormSubmitting> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Form.FormSubmitted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormSubmissionFailed> context)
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

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Submission.SubmissionCreated> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Submission.SubmissionStarted> context)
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

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Form.FormApproved> context)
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

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Form.SubmissionFailed> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Submission.SubmissionComplete> context)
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

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Submission.SubmissionPaymentFailed> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Submission.SubmissionPaymentStarted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Submission.SubmissionPaymentSuccessful> context)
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

        public async Task Consume(ConsumeContext<FormOutputCompleted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormOutputCreated> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormOutputStarted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormOutputFailed> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormOutputRetry> context)
        {
            await Handle(context);
        }

        // History entries also trigger a full projection pass, the same as state-changing events.
        public async Task Consume(ConsumeContext<FormHistoryAdded> context)
        {
            await Handle(context);
        }
    }
}
