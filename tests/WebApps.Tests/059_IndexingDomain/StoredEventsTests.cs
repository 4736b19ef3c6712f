/*
 * Round-trips indexing events through the SQLite store. One repository commits a Processor, a
 * ProcessorV2 with a queued stage and an Item with a note. A second repository loads the
 * ProcessorV2, runs its stage and commits. A third repository reads everything back. The asserts
 * check that payload metadata, user and action, stage output and note content survive storage and
 * replay.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Tests.IndexingDomainEvents;

/// <summary>
/// The indexing events carry payloads whose metadata is written through the metadata converter;
/// stored in the SQLite event store and read back, they rebuild the aggregates with their data.
/// </summary>
public class StoredEventsTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own file under the temp directory.
    /// </summary>
    private readonly string _dbFile = Path.Combine(Path.GetTempPath(), $"indexing-events-{Guid.NewGuid():N}.db3");

    public void Dispose()
    {
        // Pools are cleared first so that no pooled connection still holds the file when it is
        // deleted.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        File.Delete(_dbFile);
    }

    /// <summary>
    /// Each call opens a new storage on the file, so each repository starts from what was
    /// committed.
    /// </summary>
    private Repository<IDomainEvent> repository() => NullBus.Repository(new SqliteEventStorage<IDomainEvent>(_dbFile));

    /// <summary>
    /// Each aggregate gets its own invoice number, so metadata swapped between events would fail
    /// the asserts.
    /// </summary>
    private static MetadataCollection invoice(string number) =>
        new(new IMetaDataItem[] { new SingleMetadataItem("invoice", number) });

    /// <summary>
    /// The cast throws if the stored item came back as another metadata type.
    /// </summary>
    private static string value(IMetadataCollection metadata, string id) => ((SingleMetadataItem)metadata[id]).Value;

    [Fact]
    public async Task Payloads_notes_and_stage_output_are_stored_and_read_back()
    {
        // The store is bootstrapped before the first repository touches the file.
        await new SqliteEventBootstrapper(_dbFile).Bootstrap(CancellationToken.None);

        var processor = Processor.Create(Guid.NewGuid(), new ProcessPayload { Metadata = invoice("INV-1"), User = "bob", ActionId = "approve" });
        var v2 = ProcessorV2.Run(Guid.NewGuid(), Guid.NewGuid(), new ProcessorV2Payload { Metadata = invoice("INV-2"), Stages = new MetadataCollection() }, "bob", Guid.NewGuid());
        var stage = Guid.NewGuid();
        // The stage is only queued before the commit; it is started later by the worker.
        v2.QueueStage(stage);
        var item = Item.Create(Guid.NewGuid(), Guid.NewGuid(), "bob", "scan.pdf", 10);
        var note = item.AddNote(new NoteContent { Title = "Checked", Metadata = invoice("INV-4"), Priority = NotePriority.Warning }, "bob");

        var repo = repository();
        repo.Add(processor);
        repo.Add(v2);
        repo.Add(item);
        await repo.UnitOfWork.Commit(CancellationToken.None);

        // The stage runs later, in its own unit of work, as the web app's stage handlers run it.
        var worker = repository();
        var running = worker.Get<ProcessorV2>(v2.Id);
        // The job id from StartStage is passed straight to SucceedStage, so both events are
        // committed together.
        running.SucceedStage(stage, running.StartStage(stage), metadata: invoice("INV-3"), stageName: "ocr");
        await worker.UnitOfWork.Commit(CancellationToken.None);

        var reader = repository();
        var readProcessor = reader.Get<Processor>(processor.Id);
        Assert.Equal(("INV-1", "bob", "approve"), (value(readProcessor.Payload.Metadata, "invoice"), readProcessor.Payload.User, readProcessor.Payload.ActionId));

        var readV2 = reader.Get<ProcessorV2>(v2.Id);
        Assert.Equal("INV-2", value(readV2.Payload.Metadata, "invoice"));
        // The stage's output comes back as one CollectionMetadataItem whose Id is the stage name.
        var output = Assert.IsType<CollectionMetadataItem>(Assert.Single(readV2.Payload.Stages));
        Assert.Equal("ocr", output.Id);
        Assert.True(readV2.CurrentStage.IsComplete);

        // The NoteAdded event is read from storage itself, not from a rebuilt item, so its content
        // is checked as stored.
        var added = new SqliteEventStorage<IDomainEvent>(_dbFile).GetEvents(item.Id)
            .OfType<PriraTor.WebApps.Indexing.Domain.Item.Events.NoteAdded>().Single();
        Assert.Equal((note, "Checked", NotePriority.Warning), (added.NoteId, added.Content.Title, added.Content.Priority));
        Assert.Equal("INV-4", value(added.Content.Metadata, "invoice"));
    }
}
