/*
 * Catches process managers up with the event store by handling every event recorded after the
 * persisted checkpoint, in batches of up to 1000, until a count finds none left. Each pass creates
 * its own tagged lifetime scope and unit of work, so nothing but the local counters carries across
 * batches. Unlike the replay path, each event goes through the submission, payment and form-output
 * receivers in turn before the next event is handled. A failing pass is logged and rolled back
 * rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using PriraTor.WebApps.Forms.Process_Managers.FormOutput;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Process_Managers;

public class FormsProcessManagerStreamer
{
    private readonly ILifetimeScope _scope;
    private readonly ILogger _logger;
    private readonly IEventStorage<IDomainEvent> _storage;
    /// <summary>
    /// Events fetched per pass; one commit covers each batch.
    /// </summary>
    private long BatchSize = 1000;

    public FormsProcessManagerStreamer(ILifetimeScope scope, IEventStorage<IDomainEvent> storage, ILogger<FormsProcessManagerStreamer> logger)
    {
        _scope = scope;
        _storage = storage;
        _logger = logger;
    }

    public async Task Project(CancellationToken cancellationToken)
    {
        _logger.LogDebug("Streaming Process Manager events");

        long replayedEvents = 0L;
        long? totalEvents = default;

        var timer = new Stopwatch();
        timer.Start();

        // The loop ends when no events remain or the token is cancelled; a failing batch is rolled
        // back and retried on the next pass from the same checkpoint.
        while (true)
        {

            // Disposed asynchronously at the end of every pass, including on break or a
            // propagating exception.
            await using var scope = _scope.BeginLifetimeScope("PriraTor.WebApps.Forms.ProcessManager");
            using (var uow = scope.Resolve<IFormsManagerUnitOfWork>())
            {
                try
                {
                    await uow.Begin();
                    var lastEvent = await uow.GetLastHandled();

                    // The token is passed only to this call, so cancellation is observed when the
                    // count runs.
                    var newEvents = await _storage.GetEventCountSince(lastEvent, cancellationToken);

                    if (totalEvents == null)
                        _logger.LogDebug("Total events: {total}", newEvents);

                    totalEvents = totalEvents ?? newEvents;

                    if (newEvents == 0)
                        break;

                    var batchEvents = (await _storage.GetEventsSince(lastEvent, BatchSize)).ToList();

                    // Runs before SetLastHandled, so an exception in any receiver leaves the
                    // checkpoint where it was.
                    await handle(scope, batchEvents);

                    uow.SetLastHandled(batchEvents.Last().Id);
                    replayedEvents += batchEvents.LongCount();
                    await uow.Commit(true);
                }
                // Once the token is cancelled (the host stopping), the failure ends the loop instead of a retry.
                catch (Exception e) when (!cancellationToken.IsCancellationRequested)
                {
                    _logger.LogError(e, "Failed to stream process manager events");
                    await uow.Rollback();
                }
            }
        }

        timer.Stop();

        // A run that found nothing logs at Debug, so only runs that did work appear at Information
        // level.
        if (replayedEvents > 0)
            _logger.LogInformation("Streamed {events} events in {elapsed} ({rate:F2}/s)", replayedEvents, timer.Elapsed, replayedEvents / timer.Elapsed.TotalSeconds);
        else
            _logger.LogDebug("Streamed {events} events in {elapsed} ({rate:F2}/s)", replayedEvents, timer.Elapsed, replayedEvents / timer.Elapsed.TotalSeconds);
    }

    /// <summary>
    /// Resolves the three receivers once per batch and awaits them in a fixed order for each event,
    /// so a receiver sees an event only after the receivers before it have handled that event.
    /// </summary>
    private async Task handle(IComponentContext scope, System.Collections.Generic.IEnumerable<IDomainEvent> events)
    {
        var createHandler = scope.Resolve<SubmissionProcessManagerReceiver>();
        var paymentHandler = scope.Resolve<PaymentProcessManagerReceiver>();
        var formOutputHandler = scope.Resolve<FormOutputProcessManagerReceiver>();

        foreach (var e in events)
        {
            await createHandler.Handle(e);
            await paymentHandler.Handle(e);
            await formOutputHandler.Handle(e);
        }
    }
}
