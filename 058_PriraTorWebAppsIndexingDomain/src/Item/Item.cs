/*
 * Item is an event-sourced queue item: each public method checks the current status or claim,
 * throws InvalidOperationException if the check fails, and otherwise passes an event to Apply,
 * while the handlers registered in the parameterless constructor set the properties. The status
 * runs Dequeued on creation, Enqueued after Enqueue, back to Dequeued after Dequeue, and Indexed
 * after Indexed or Merge; Reactivate returns an indexed item to Enqueued. Claims are tracked
 * separately from status, and notes are Note objects that are each routed their own added and
 * removed events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Indexing.Domain.Aggregates.Item;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item
{
    public class Item : AggregateRoot<IDomainEvent>
    {
        /// <summary>
        /// Chaining to this() registers the event handlers before the Created event is applied, so
        /// the new item gets its Id, queue, file and Dequeued status from that event.
        /// </summary>
        private Item(Guid queueId, Guid fileId, string userId, string fileName, long size) : this()
        {
            Apply(new Created(Guid.NewGuid(), queueId, fileId, userId, fileName, size));
        }

        /// <summary>
        /// Every item built from a source item starts from a SplitFrom event, which sets SourceId
        /// alongside the new Id, queue and file.
        /// </summary>
        private Item(Guid sourceId, Guid queueId, Guid fileId, string userId) : this()
        {
            Apply(new Events.SplitFrom(Guid.NewGuid(), sourceId, queueId, fileId, userId));
        }

        private readonly List<Note> _notes = new List<Note>();

        /// <summary>
        /// Status is not assigned here, so a blank item reports Enqueued, the enum's zero value,
        /// until an event sets it.
        /// </summary>
        public Item()
        {
            Id = Guid.Empty;
            Version = 0;
            EventVersion = 0;
            QueueId = Guid.Empty;
            FileId = Guid.Empty;
            Claimed = null;
            registerEvents();
        }

        public static Item Create(Guid queueId, Guid fileId, string userId, string fileName, long size)
        {
            return new Item(queueId, fileId, userId, fileName, size);
        }

        public ItemStatus Status { get; private set; }
        public Guid QueueId { get; private set; }
        public Guid FileId { get; private set; }

        public ClaimedStatus Claimed { get; private set; }
        
        public IEnumerable<Note> Notes => _notes;

        private void registerEvents()
        {
            Handle<Created>(onItemCreated);
            Handle<Events.SplitFrom>(onItemSplitFrom);
            Handle<Events.Dequeued>(onDequeued);
            Handle<Events.Enqueued>(onEnqueued);
            Handle<Events.Claimed>(onItemClaimed);
            Handle<Released>(onReleased);
            Handle<Moved>(onItemMoved);
            Handle<Events.Routed>(onItemRouted);
            Handle<Events.Indexed>(onIndexed);
            Handle<Merged>(onMerged);
            Handle<Reactivated>(onReactivated);
            Handle<NoteAdded>(onNoteAdded);
            Handle<NoteRemoved>(onNoteRemoved);
        }

        private void onNoteRemoved(NoteRemoved e)
        {
            // A NoteRemoved event whose id matches no note is ignored rather than thrown.
            _notes.FirstOrDefault(n => n.Id == e.NoteId)?.Route(e);
        }

        private void onNoteAdded(NoteAdded e)
        {
            var nt = new Note();
            nt.Route(e);
            _notes.Add(nt);
        }

        public static Item SplitFrom(Guid sourceId, Guid queueId, Guid fileId, string user)
        {
            return new Item(sourceId, queueId, fileId, user);
        }

        /// <summary>
        /// DeleteFrom and RotateFrom go through the same constructor as SplitFrom, so the resulting
        /// items are indistinguishable from split items.
        /// </summary>
        public static Item DeleteFrom(Guid sourceId, Guid queueId, Guid fileId, string user)
        {
            return new Item(sourceId, queueId, fileId, user);
        }

        public static Item RotateFrom(Guid sourceId, Guid queueId, Guid fileId, string user)
        {
            return new Item(sourceId, queueId, fileId, user);
        }

        /// <summary>
        /// Any status other than Indexed can be merged, and the merged item becomes Indexed;
        /// targetItemId is carried only in the event.
        /// </summary>
        public void Merge(Guid targetItemId)
        {
            if (Status == ItemStatus.Indexed)
                throw new InvalidOperationException("Cannot merge already indexed item");

            Apply(new Merged(targetItemId));
        }

        /// <summary>
        /// The item is reactivated into the queue it is already in.
        /// </summary>
        public void Reactivate(string userId, NoteContent note = null)
        {
            Reactivate(userId, QueueId);
        }

        public void Reactivate(string userId, Guid queueId)
        {
            if (Status != ItemStatus.Indexed)
                throw new InvalidOperationException("Cannot reactivate item that has not been indexed");

            Apply(new Reactivated(userId, queueId));
        }

        public void Rename(string newName, string oldName) => Apply(new Events.Rename(newName, oldName));

        public void RemoveNote(Guid noteId, string userId)
        {
            var note = _notes.FirstOrDefault(n => n.Id == noteId);
            if (note == null)
                throw new InvalidOperationException("Note does not exist");

            if (note.Removed)
                throw new InvalidOperationException("Note already removed");

            Apply(new NoteRemoved(noteId, userId));
        }

        public void RemoveTemporaryNotes()
        {
            // Only notes that are neither sticky nor already removed are picked, so RemoveNote
            // never throws for them; ToList takes a snapshot before the removals are applied, and
            // the removals carry a null user.
            foreach (var note in Notes.Where(i => !i.IsSticky && !i.Removed).ToList())
                RemoveNote(note.Id, null);
        }

        /// <summary>
        /// The event records both the current queue and the target queue, and its handler then
        /// changes QueueId to the target.
        /// </summary>
        public void Routed(Guid targetQueue, string userId, string comments)
        {
            if (Status != ItemStatus.Dequeued)
                throw new InvalidOperationException("Cannot route an item that is not dequeued");

            Apply(new Events.Routed(QueueId, targetQueue, userId, comments));
        }

        private void onEnqueued(Events.Enqueued enqueued)
        {
            Status = ItemStatus.Enqueued;
        }

        private void onItemMoved(Moved moved)
        {
            QueueId = moved.TargetId;
        }

        private void onItemRouted(Events.Routed routed)
        {
            QueueId = routed.TargetQueueId;
        }

        private void onMerged(Merged merged)
        {
            Status = ItemStatus.Indexed;
        }

        private void onIndexed(Events.Indexed indexed)
        {
            Status = ItemStatus.Indexed;
        }

        private void onDequeued(Events.Dequeued dequeued)
        {
            Status = ItemStatus.Dequeued;
        }

        private void onItemClaimed(Events.Claimed claimed)
        {
            // The event's DateTimeOffset is converted to a NodaTime Instant, and a new claim
            // always starts unlocked.
            Claimed = new ClaimedStatus
            {
                UserId = claimed.UserId,
                Timestamp = NodaTime.Instant.FromDateTimeOffset(claimed.Timestamp),
                Locked = false
            };
        }

        private void onItemCreated(Created created)
        {
            Id = created.ItemId;
            QueueId = created.QueueId;
            FileId = created.FileId;
            Status = ItemStatus.Dequeued;
        }

        private void onItemSplitFrom(Events.SplitFrom splitFrom)
        {
            Id = splitFrom.ItemId;

            SourceId = splitFrom.SourceId;

            QueueId = splitFrom.QueueId;
            FileId = splitFrom.FileId;
            Status = ItemStatus.Dequeued;
        }

        public Guid? SourceId { get; private set; }

        private void onReleased(Released released)
        {
            Claimed = null;
        }

        private void onReactivated(Reactivated e)
        {
            Status = ItemStatus.Enqueued;
            QueueId = e.QueueId;
        }

        public void Claim(string userId)
        {
            // A claim is only checked against Enqueued status and does not change the status, so a
            // claimed item can still be dequeued and keeps its claim.
            if (Status != ItemStatus.Enqueued)
                throw new InvalidOperationException("Only items currently enqueued can be claimed for processing");

            Apply(new Events.Claimed(userId));
        }

        public void Release()
        {
            if (Claimed == null)
                throw new InvalidOperationException("Item has no claim to release");

            Apply(new Released());
        }

        public void Dequeue()
        {
            if (Status != ItemStatus.Enqueued)
                throw new InvalidOperationException("Item is not currently enqueued");

            Apply(new Events.Dequeued());
        }

        public void Move(Guid targetId, bool ignoreState = false)
        {
            // The same-queue check comes first, so moving to the current queue throws even when
            // ignoreState is true.
            if (QueueId == targetId)
                throw new InvalidOperationException("Already in queue");

            // With ignoreState true, an Enqueued or Indexed item can also be moved.
            if (!ignoreState && Status != ItemStatus.Dequeued)
                throw new InvalidOperationException("Item needs to be dequeued before it can be moved");
            Apply(new Moved(QueueId, targetId));
        }


        public void Enqueue()
        {
            if (Status != ItemStatus.Dequeued)
                throw new InvalidOperationException("Cannot enqueue item that is not dequeued.");

            Apply(new Events.Enqueued());
        }

        public void Indexed(string userId = null)
        {
            // Only a Dequeued item can be indexed; an Enqueued item must be dequeued first.
            if (Status != ItemStatus.Dequeued)
                throw new InvalidOperationException("Item not indexed, as it has not been dequeued prior.");

            Apply(new Events.Indexed(userId));
        }

        [Obsolete("Should be invoked by a domain service, rather than on an aggregate.")]
        public void Process(ProcessPayload payload)
        {
            // A claim by the processing user is released before the status check, so if the item
            // then turns out not to be Enqueued, the Released event has already been applied when
            // the exception is thrown.
            if (Claimed != null)
            {
                if (Claimed.UserId != payload.User)
                    throw new InvalidOperationException("Cannot process item, as item has been claimed by a different user.");

                Release();
            }

            if (Status != ItemStatus.Enqueued)
                throw new InvalidOperationException("Cannot process item, as it is not currently enqueued");

            Apply(new Events.Process(payload));
        }

        public Guid AddNote(NoteContent content, string userId, bool sticky = true)
        {
            // Notes are refused only on indexed items; sticky defaults to true, which keeps the
            // note through RemoveTemporaryNotes, and the generated id is returned so the caller
            // can remove the note later.
            if (Status == ItemStatus.Indexed)
                throw new InvalidOperationException("Cannot add note to indexed item");

            var noteId = Guid.NewGuid();
            Apply(new NoteAdded(noteId, content, userId, sticky));
            return noteId;
        }
    }
}
