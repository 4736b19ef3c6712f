/*
 * Rebuilds process-manager state by replaying stored domain events in batches of up to 10000,
 * starting from a persisted checkpoint, until none remain. Each pass opens its own tagged Autofac
 * lifetime scope and unit of work and reads the last handled event. It then runs the whole batch
 * through the submission receiver, then the payment receiver, then the form-output receiver.
 * Finally it stores the new checkpoint and commits. Nothing is caught, so any exception leaves the
 * loop and reaches the caller.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Process_Managers.FormOutput;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Process_Managers;

public class FormsProcessManagerReplay
{
    private readonly IEventStorage<IDomainEvent> _storage;
    private readonly ILifetimeScope _ctx;
    private readonly ILogger _logger;
    /// <summary>
    /// Upper bound on events fetched per pass. Each pass commits once, so this also sets how much
    /// work one commit covers.
    /// </summary>
    private int BatchSize = 10000;

    public FormsProcessManagerReplay(IEventStorage<IDomainEvent> storage, ILifetimeScope ctx, ILogger<FormsProcessManagerReplay> logger)
    {
        _storage = storage;
        _ctx = ctx;
        _logger = logger;
    }

    public async Task Replay(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Starting PM Bootstrap");

        long replayedEvents = 0L;
        // Set from the first count only, so progress is measured against the backlog seen at the
        // start.
        long? totalEvents = default;

        var timer = new Stopwatch();
        timer.Start();

        while (true)
        {
            // Both usings end with the iteration, so every batch gets fresh scoped services, and a
            // break disposes the unit of work without committing it.
            using var scope = _ctx.BeginLifetimeScope("PriraTor.WebApps.Forms.ProcessManager");
            using var uow = scope.Resolve<IFormsManagerUnitOfWork>();
            await uow.Begin();
            var lastEvent = await uow.GetLastHandled();

            var newEvents = await _storage.GetEventCountSince(lastEvent, cancellationToken);

            if (totalEvents == null)
                _logger.LogInformation("Total events: {total}", newEvents);

            totalEvents = totalEvents ?? newEvents;

            if (newEvents == 0)
                break;

            var batchEvents = (await _storage.GetEventsSince(lastEvent, BatchSize)).ToList();

            await handleSubmissions(scope, batchEvents);
            await handlePayments(scope, batchEvents);
            await handleOutputs(scope, batchEvents);

            // The checkpoint is advanced on the same unit of work as the receivers' changes before
            // Commit, so the next pass starts after the last event of this batch.
            uow.SetLastHandled(batchEvents.Last().Id);
            replayedEvents += batchEvents.LongCount();
            await uow.Commit(false);

            // Example: 25000 events replayed in 50 s gives 500/s. With 100000 total that logs
            // 25.00% and a remaining time of 75000 / 500 = 150 s.
            var rate = replayedEvents / timer.Elapsed.TotalSeconds;
            _logger.LogInformation("Replayed {events} of {totalEvents} ({progress:P2} @ {rate:F2}/s) Remaining {remaining}",
                replayedEvents, totalEvents, replayedEvents / (double?) totalEvents, rate, TimeSpan.FromSeconds((totalEvents.Value - replayedEvents) / rate));
        }

        timer.Stop();
        _logger.LogInformation("Replayed {events} events in {elapsed} ({rate:F2}/s)", replayedEvents, timer.Elapsed, replayedEvents / timer.Elapsed.TotalSeconds);
    }

    private async Task handlePayments(IComponentContext scope, System.Collections.Generic.IEnumerable<IDomainEvent> batchEvents)
    {
        var paymentReceiver = scope.Resolve<PaymentProcessManagerReceiver>();

        foreach (var e in batchEvents)
        {
            await paymentReceiver.Handle(e);
        }
    }


    private async Task handleSubmissions(IComponentContext scope, System.Collections.Generic.IEnumerable<IDomainEvent> batchEvents)
    {
        var submissionReceiver = scope.Resolve<SubmissionProcessManagerReceiver>();

        foreach (var e in batchEvents)
        {
            await submissionReceiver.Handle(e);
        }
    }

    private async Task handleOutputs(IComponentContext scope, System.Collections.Generic.IEnumerable<IDomainEvent> batchEvents)
    {
        var formOutputReceiver = scope.Resolve<FormOutputProcessManagerReceiver>();

        foreach (var e in batchEvents)
        {
            await formOutputReceiver.Handle(e);
        }
    }
}
