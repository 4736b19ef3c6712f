/*
 * Rebuilds the forms process-manager projection whenever any of the listed form, submission,
 * payment or output events arrives. Every Consume overload forwards to Handle, which reads only
 * the event's type and Id. The bus may deliver events at the same time, so they all share static
 * state. A run that finds a projection already in progress only records the event Id with a
 * timestamp and returns. The active run keeps calling FormsProcessManagerStreamer.Project until no
 * recorded Id is newer than the start of its last pass.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Events;
using PriraTor.WebApps.Forms.Domain.Events.Form;
using PriraTor.WebApps.Forms.Domain.Events.Outputs;
using PriraTor.WebApps.Forms.Domain.Events.Payments;
using PriraTor.WebApps.Forms.Domain.Events.Submission;
using PriraTor.WebApps.Forms.Process_Managers;
using MassTransit;
using Microsoft.Extensions.Logging;
using SubmissionPaymentSkipped = PriraTor.WebApps.Forms.Domain.Events.SubmissionPaymentSkipped;

namespace PriraTor.WebApps.Web.Bus.Listeners
{
    internal class FormsProcessManagerDenormaliser :
        IConsumer<SubmissionCreated>,
        IConsumer<SubmissionStarted>,
        IConsumer<SubmissionPaymentRequired>,
        IConsumer<PriraTor.WebApps.Forms.Domain.Events.Submission.SubmissionPaymentStarted>,
        IConsumer<SubmissionPaymentSkipped>,
        IConsumer<SubmissionPaymentFailed>,
        IConsumer<Forms.Domain.Events.Submission.SubmissionComplete>,
        IConsumer<Forms.Domain.Events.Form.SubmissionFailed>,
        IConsumer<SubmissionManuallyReview>,
        IConsumer<SubmissionAutomaticallyApprove>,
        IConsumer<PaymentFailed>,
        IConsumer<PaymentSuccessful>,
        IConsumer<PaymentCreated>,
        IConsumer<PaymentStarted>,
        IConsumer<Forms.Domain.Events.Form.FormSubmitted>,
        IConsumer<Forms.Domain.Events.Form.FormApproved>,
        IConsumer<FormOutputFailed>,
        IConsumer<FormOutputCompleted>,
        IConsumer<FormOutputCreated>,
        IConsumer<FormOutputStarted>,
        IConsumer<FormOutputRetry>

    {
        /// <summary>
        /// Does the actual projection work; Handle awaits Project once per pass, passing the
        /// consumed message's cancellation token.
        /// </summary>
        private readonly FormsProcessManagerStreamer _projectionStreamer;
        private readonly ILogger _logger;
        /// <summary>
        /// Static, so it is shared by every consumer instance the bus creates; it is true while a
        /// projection loop is active, and Handle reads it under Gate to choose between starting a
        /// loop and only recording the event.
        /// </summary>
        private static bool _isRunning = false;
        /// <summary>
        /// A count of one lets just one caller at a time past WaitAsync into the projection loop,
        /// and the finally block releases it.
        /// </summary>
        private static readonly SemaphoreSlim Slim = new SemaphoreSlim(1);
        /// <summary>
        /// Lock object for the _isRunning check in Handle and the empty check in FinishIfNoneLeft,
        /// so a recorded event and the end of a run cannot slip past each other unseen.
        /// </summary>
        private static readonly object Gate = new object();
        /// <summary>
        /// Event Ids noted while a run was busy, mapped to the local time they were noted; TryAdd
        /// keeps the first time if the same Id is delivered twice.
        /// </summary>
        private static ConcurrentDictionary<string, DateTime> _eventsToProcess = new ConcurrentDictionary<string, DateTime>();

        public FormsProcessManagerDenormaliser(FormsProcessManagerStreamer projectionStreamer,
            ILogger<FormsProcessManagerDenormaliser> logger)
        {
            _projectionStreamer = projectionStreamer;
            _logger = logger;
        }

        /// <summary>
        /// Either records the event for the run already in progress or becomes that run; the loop
        /// exits only through FinishIfNoneLeft or an exception.
        /// </summary>
        private async Task Handle(ConsumeContext<IDomainEvent> context)
        {
            _logger.LogTrace($"Handling event {context.Message.GetType()} - {context.Message.Id}:");
            // Use a semaphore as the event we're listening for (i.e item moved) could fire globally
            // and we only want to have one running at any one time to avoid concurrency issues.
            lock (Gate)
            {
                if (_isRunning)
                {
                    _logger.LogDebug("Already projecting. Returning as notified");
                    // The running loop sees this entry in its next cleanup or in FinishIfNoneLeft,
                    // so the event is covered without this consumer projecting.
                    _eventsToProcess.TryAdd(context.Message.Id.ToString(), DateTime.Now);
                    return;
                }
            }
            try
            {
                _isRunning = true;
                // Waits here if an earlier loop has not yet reached its finally block and released
                // the semaphore.
                await Slim.WaitAsync();
                do
                {
                    // Taken before the pass, so any event noted at or before this moment counts as
                    // covered by the projection that follows.
                    var lastRunTime = DateTime.Now;
                    await _projectionStreamer.Project(context.CancellationToken);
                    // Only remove up the point we ran
                    foreach (var processed in _eventsToProcess.Where(kvp => kvp.Value <= lastRunTime).ToList())
                    {
                        _eventsToProcess.TryRemove(processed.Key, out var removedDate);
                    }
                    if (_eventsToProcess.Count > 0)
                    {
                        _logger.LogInformation($"Still some events left to replay {_eventsToProcess.Count}");
                    }
                } while (!FinishIfNoneLeft());
            }
            catch (Exception e)
            {
                // Rethrown so the bus sees the consume as failed; any Ids still recorded stay in
                // the dictionary and are cleared by the cleanup of a later run.
                _logger.LogError(e, "Projection denormaliser consumer failed");
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the semaphore is always released and a later
                // event can start a new loop.
                _isRunning = false;
                Slim.Release();
            }
        }

        /// <summary>
        /// Returns false while events are still recorded so Handle runs another pass; the flag is
        /// cleared inside the same lock a new consumer takes, so that consumer either records its
        /// Id before this check or finds the flag cleared and starts its own run.
        /// </summary>
        private static bool FinishIfNoneLeft()
        {
            lock (Gate)
            {
                if (_eventsToProcess.Count > 0)
                {
                    return false;
                }
                _isRunning = false;
                return true;
            }
        }

        /// <summary>
        /// Like every overload below, it only forwards the context to Handle, because each pass
        /// reprojects from the streamer rather than applying this single event.
        /// </summary>
        public async Task Consume(ConsumeContext<SubmissionCreated> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionStarted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionPaymentRequired> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<PriraTor.WebApps.Forms.Domain.Events.Submission.SubmissionPaymentStarted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionPaymentSkipped> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionPaymentFailed> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<PriraTor.WebApps.Forms.Domain.Events.Submission.SubmissionComplete> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Form.SubmissionFailed> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionManuallyReview> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<SubmissionAutomaticallyApprove> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<PaymentFailed> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<PaymentSuccessful> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<PaymentCreated> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<PaymentStarted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Form.FormSubmitted> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<Forms.Domain.Events.Form.FormApproved> context)
        {
            await Handle(context);
        }

        public async Task Consume(ConsumeContext<FormOutputFailed> context)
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

        public async Task Consume(ConsumeContext<FormOutputRetry> context)
        {
            await Handle(context);
        }
    }
}
