/*
 * Replays stored domain events into a read projection until it catches up. Project gets the last
 * event the projector handled and counts newer events in storage. It then fetches pages of up to
 * 1000 events after that marker, passes each page to the projector, and re-reads the marker before
 * the next page. The Entity Framework context below exposes the read-model tables.
 */
using System.Diagnostics;
using System.Threading;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using System.Linq;
using System;

namespace PriraTor.WebApps.Indexing.ReadModel {

   public class IndexingProjectionStreamer
    {
        private readonly ILogger<IndexingProjectionStreamer> _logger;

        private readonly IReadProjector _projector;

        private readonly IEventStorage<IDomainEvent> _storage;

        public IndexingProjectionStreamer(IEventStorage<IDomainEvent> storage, IReadProjector projector,  ILogger<IndexingProjectionStreamer> logger)
        {
            _storage = storage;
            _projector = projector;
            _logger = logger;
        }

        public async Task Project(CancellationToken cancellationToken, bool reportRate = false)
        {
            _logger.LogDebug("Starting projection stream");

            var lastEvent = await _projector.LastEvent();
            _logger.LogTrace("Last event {eventId}", lastEvent);

            var batch = 1;

            // The total is counted once, so progress figures and the stop test use this fixed
            // number even if more events arrive during the replay.
            var eventCount = await _storage.GetEventCountSince(lastEvent, cancellationToken);
            if (eventCount == 0)
            {
                _logger.LogTrace("No events to play. Projection complete");
                return;
            }

            // reportRate raises the progress messages from Trace to Information.
            _logger.Log( reportRate ? LogLevel.Information : LogLevel.Trace , "Reported {events} to catch up on", eventCount);

            var executedCount = 0;
            var sw = new Stopwatch();
            sw.Start();
            while (true)
            {
                // Each page holds at most 1000 events after the current marker, and an empty page
                // ends the loop.
                var events = (await _storage.GetEventsSince(lastEvent, 1000)).ToList();
                if (!events.Any())
                {
                    break;
                }
                await _projector.Handle(events, lastEvent);
                executedCount += events.Count;

                // This stops once the pages fetched so far cover the counted total. With 2500
                // events, batches 1 and 2 continue (2500 < 1000 and 2500 < 2000 are false) and
                // batch 3 breaks (2500 < 3000).
                if (eventCount < batch * 1000)
                {
                    break;
                }

                var rate = executedCount / sw.Elapsed.TotalSeconds;
                _logger.Log(reportRate ? LogLevel.Information : LogLevel.Trace, "Replayed {events} of {totalEvents} ({progress:P2} @ {rate:F2}/s) Remaining {remaining}",
                    executedCount, eventCount,  executedCount / (double)eventCount, rate, TimeSpan.FromSeconds((eventCount - executedCount ) / rate));

                batch++;
                // The projector, not this class, owns the marker, so the next fetch starts after
                // whatever Handle just recorded.
                lastEvent = await _projector.LastEvent();
            }

            sw.Stop();
            _logger.Log(reportRate ? LogLevel.Information : LogLevel.Trace, "Streamed {events} new events in {elapsed}", executedCount, sw.Elapsed);
        }
    }

    public class IndexingReadContext : DbContext
    {
        public DbSet<QueueDto> Queues { get; set; }
        public DbSet<ItemDto> Items { get; set; }
        public DbSet<PreProcessorDto> PreProcessors { get; set; }
        public DbSet<PreProcessorJobDto> Jobs { get; set; }
        public DbSet<ProcessorDto> Processors { get; set; }
        public DbSet<ProcessorV2Dto> ProcessorsV2 { get; set; }
        public DbSet<ListItemDto> ListItems { get; set; }
        public DbSet<NoteDto> Notes { get; set; }
        public DbSet<MetadataValueDto> MetadataValues { get; set; }


        public IndexingReadContext(DbContextOptions options) : base(options)
        {
        }

        /// <summary>
        /// No mappings are configured here, so each DbSet's DTO is mapped by EF Core's default
        /// conventions.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder builder)
        {
        }
    }
}
