/*
 * Drives the Item aggregate in memory, without a store. Each test builds an item with Create or
 * the enqueued helper and calls its steps. It then checks Status, QueueId, Claimed and Notes
 * together with the events from GetChanges. A step refused from the wrong state throws
 * InvalidOperationException and adds no event, which the counts of GetChanges confirm. Replaying
 * the raised events into a new Item through LoadFromHistory gives back the same state and version.
 */
using PriraTor.WebApps.Indexing.Domain.Item;
using Events = PriraTor.WebApps.Indexing.Domain.Item.Events;

namespace WebApps.Tests.IndexingDomain;

/// <summary>
/// The indexing item aggregate: each step checks the item's state, raises its event, and the
/// events alone rebuild the item.
/// </summary>
public class ItemTests
{
    /// <summary>
    /// A single source queue id shared by all tests, so moves and routes can be checked against it.
    /// </summary>
    private static readonly Guid Inbox = Guid.NewGuid();

    /// <summary>
    /// Returns an item with two events, Created and Enqueued, in Inbox.
    /// </summary>
    private static Item enqueued()
    {
        var item = Item.Create(Inbox, Guid.NewGuid(), "alice", "scan.pdf", 1024);
        item.Enqueue();
        return item;
    }

    [Fact]
    public void An_item_is_claimed_released_dequeued_and_indexed_and_its_events_rebuild_it()
    {
        var item = Item.Create(Inbox, Guid.NewGuid(), "alice", "scan.pdf", 1024);
        // A new item starts Dequeued and is in no working state until Enqueue.
        Assert.Equal(ItemStatus.Dequeued, item.Status);

        item.Enqueue();
        item.Claim("bob");
        Assert.Equal("bob", item.Claimed.UserId);
        item.Release();
        // Release clears the claim to null.
        Assert.Null(item.Claimed);
        item.Dequeue();
        // Indexed takes an optional user; the refused call at 181 passes none.
        item.Indexed("bob");
        Assert.Equal(ItemStatus.Indexed, item.Status);

        var changes = item.GetChanges().ToList();
        Assert.Equal(new[] { typeof(Events.Created), typeof(Events.Enqueued), typeof(Events.Claimed), typeof(Events.Released), typeof(Events.Dequeued), typeof(Events.Indexed) },
            changes.Select(e => e.GetType()));
        // Each event takes the next version, counting from 1 in the order raised, so six steps end
        // at version 6.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, changes.Select(e => e.Version));

        // A bare item made by the parameterless constructor gets all of its state from the
        // replayed events.
        var replayed = new Item();
        replayed.LoadFromHistory(changes);
        Assert.Equal(item.Id, replayed.Id);
        Assert.Equal(Inbox, replayed.QueueId);
        Assert.Equal(ItemStatus.Indexed, replayed.Status);
        Assert.Equal(6, replayed.Version);
    }

    [Fact]
    public void Steps_out_of_order_are_refused_and_raise_nothing()
    {
        // A newly created, dequeued item takes none of these steps.
        var created = Item.Create(Inbox, Guid.NewGuid(), "alice", "scan.pdf", 1024);
        Assert.Throws<InvalidOperationException>(() => created.Claim("bob"));
        Assert.Throws<InvalidOperationException>(() => created.Release());
        Assert.Throws<InvalidOperationException>(() => created.Dequeue());
        Assert.Throws<InvalidOperationException>(() => created.Move(Inbox));
        Assert.Throws<InvalidOperationException>(() => created.Reactivate("bob", Inbox));

        var waiting = enqueued();
        // An enqueued item refuses a move, indexing and routing; these are taken from the dequeued
        // state.
        Assert.Throws<InvalidOperationException>(() => waiting.Move(Guid.NewGuid()));
        Assert.Throws<InvalidOperationException>(() => waiting.Indexed());
        Assert.Throws<InvalidOperationException>(() => waiting.Routed(Guid.NewGuid(), "bob", null));

        // The refusals raised nothing: the created item holds only Created, and the enqueued one
        // holds Created and Enqueued.
        Assert.Single(created.GetChanges());
        Assert.Equal(2, waiting.GetChanges().Count());
    }

    [Fact]
    public void A_dequeued_item_is_moved_or_routed_to_another_queue()
    {
        var target = Guid.NewGuid();
        var moved = Item.Create(Inbox, Guid.NewGuid(), "alice", "scan.pdf", 1024);
        // A new item is already dequeued, so it can be moved. The Moved event records Inbox as
        // source and the given target, and QueueId follows the target.
        moved.Move(target);
        var move = Assert.IsType<Events.Moved>(moved.GetChanges().Last());
        Assert.Equal((Inbox, target), (move.SourceId, move.TargetId));
        Assert.Equal(target, moved.QueueId);

        var routed = Item.Create(Inbox, Guid.NewGuid(), "alice", "scan.pdf", 1024);
        // Routing also names the user, and the event stores source, target and user.
        routed.Routed(target, "bob", "wrong team");
        var route = Assert.IsType<Events.Routed>(routed.GetChanges().Last());
        Assert.Equal((Inbox, target, "bob"), (route.SourceQueueId, route.TargetQueueId, route.UserId));
        Assert.Equal(target, routed.QueueId);
    }

    [Fact]
    public void A_merged_item_counts_as_indexed_until_it_is_reactivated_into_a_queue()
    {
        var item = enqueued();
        // A merge sets the status to Indexed. From then on a second merge and new notes are
        // refused.
        item.Merge(Guid.NewGuid());
        Assert.Equal(ItemStatus.Indexed, item.Status);
        Assert.Throws<InvalidOperationException>(() => item.Merge(Guid.NewGuid()));
        Assert.Throws<InvalidOperationException>(() => item.AddNote(new NoteContent { Title = "late" }, "bob"));

        var other = Guid.NewGuid();
        // Reactivate is the only way back: the item is enqueued again in the queue passed in, not
        // in its old one.
        item.Reactivate("bob", other);
        Assert.Equal(ItemStatus.Enqueued, item.Status);
        Assert.Equal(other, item.QueueId);
    }

    [Fact]
    public void Temporary_notes_are_removed_and_sticky_notes_stay()
    {
        var item = enqueued();
        // AddNote returns the new note's id. Without the sticky argument the note is kept by
        // RemoveTemporaryNotes.
        var sticky = item.AddNote(new NoteContent { Title = "keep" }, "bob");
        var temporary = item.AddNote(new NoteContent { Title = "drop" }, "bob", sticky: false);

        // Only notes added with sticky: false are marked Removed. Both notes stay in Notes with a
        // Removed flag.
        item.RemoveTemporaryNotes();

        Assert.False(item.Notes.Single(n => n.Id == sticky).Removed);
        Assert.True(item.Notes.Single(n => n.Id == temporary).Removed);
        // A note already removed, or an id that was never added, is refused.
        Assert.Throws<InvalidOperationException>(() => item.RemoveNote(temporary, "bob"));
        Assert.Throws<InvalidOperationException>(() => item.RemoveNote(Guid.NewGuid(), "bob"));
    }

    [Fact]
    public void Processing_releases_the_processing_users_claim_and_refuses_another_users()
    {
        var item = enqueued();
        item.Claim("bob");
        // Once bob holds the claim, processing by any other user is refused.
        Assert.Throws<InvalidOperationException>(() => item.Process(new PriraTor.WebApps.Indexing.Domain.Processor.ProcessPayload { User = "carol" }));

        // Processing by the claiming user releases the claim. The Process event carries the
        // payload's ActionId.
        item.Process(new PriraTor.WebApps.Indexing.Domain.Processor.ProcessPayload { User = "bob", ActionId = "approve" });

        Assert.Null(item.Claimed);
        var process = Assert.IsType<Events.Process>(item.GetChanges().Last());
        Assert.Equal("approve", process.ProcessAction.ActionId);
    }

    [Fact]
    public void Renaming_raises_the_new_and_old_names_for_the_read_model()
    {
        var item = enqueued();
        // The new name comes first, then the old one; both go into the event with the item id.
        item.Rename("invoice.pdf", "scan.pdf");

        var rename = Assert.IsType<Events.Rename>(item.GetChanges().Last());
        Assert.Equal(("invoice.pdf", "scan.pdf", item.Id), (rename.NewName, rename.OldName, rename.AggregateId));
    }
}
