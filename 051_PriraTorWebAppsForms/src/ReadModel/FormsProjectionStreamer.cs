/*
 * Catches the forms projector up with the event store. It reads the projector's last event and
 * counts the stored events after it, then feeds those events to the projector in pages of up to
 * 1000. After each page it asks the projector again for its last event, so the next fetch starts
 * where the projector ended. Progress is logged at Information level when reportRate is set,
 * otherwise at Trace.
 */
using System.Diagnostics;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.ReadModel;

/// <summary>
/// This is a dedicated service for replaying events from the event store into the forms projector,
/// in batches, starting after the last event the projector has played.
/// </summary>
public class FormsProjectionStreamer
{
    private readonly ILogger<FormsProjectionStreamer> _logger;
    private readonly IEventStorage<IDomainEvent> _storage;
    private readonly IFormsProjector _projector;

    public FormsProjectionStreamer(ILogger<FormsProjectionStreamer> logger, IFormsProjector projector, IEventStorage<IDomainEvent> storage)
    {
        _logger = logger;
        _projector = projector;
        _storage = storage;
    }

    public async Task Project(CancellationToken cancellationToken, bool reportRate = false)
    {
        _logger.LogDebug("Starting projection stream");
        var lastEvent = await _projector.LastEvent();
        _logger.LogTrace("Last event {eventId}", lastEvent);
        var batch = 1;
        var eventCount = await _storage.GetEventCountSince(lastEvent, cancellationToken);

        if (eventCount == 0)
        {
            _logger.LogTrace("No events to play. Projection complete");
            return;
        }

        _logger.Log(reportRate ? LogLevel.Information : LogLevel.Trace, "Reported {events} to catch up on", eventCount);
        var executedCount = 0;
        Stopwatch sw = new Stopwatch();
        sw.Start();
        while (true)
        {
            var events = (await _storage.GetEventsSince(lastEvent, 1000L)).ToList();
            if (!events.Any()) break;
            await _projector.Handle(events, lastEvent);

            executedCount += events.Count;
            // Stops once the count taken at the start is covered. With 2500 events, batches 1 and
            // 2 continue (2500 is not below 1000 or 2000), and batch 3 ends the loop since 2500 <
            // 3000.
            if (eventCount < batch * 1000) break;
            var rate = executedCount / sw.Elapsed.TotalSeconds;
            // Rate is events played per second since the stopwatch started. Remaining time is the
            // events still uncounted divided by that rate.
            _logger.Log(reportRate ? LogLevel.Information : LogLevel.Trace, "Replayed {events} of {totalEvents} ({progress:P2} @ {rate:F2}/s) Remaining {remaining}",
                executedCount, eventCount, executedCount / (double)eventCount, rate, TimeSpan.FromSeconds((eventCount - executedCount) / rate));
            batch++;
            // The next page starts after whatever the projector now reports, so the projector's
            // Handle must record the events it played.
            lastEvent = await _projector.LastEvent();
        }

        sw.Stop();
        _logger.Log(reportRate ? LogLevel.Information : LogLevel.Trace, "Streamed {events} new events in {elapsed}", executedCount, sw.Elapsed);
    }
}
