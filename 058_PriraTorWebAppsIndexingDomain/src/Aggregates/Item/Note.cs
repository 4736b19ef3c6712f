/*
 * Note entity whose state is set by events. The internal constructor registers two handlers:
 * NoteAdded copies in the note id and sticky flag, and NoteRemoved marks the note removed.
 */
using System;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.Item.Events;

namespace PriraTor.WebApps.Indexing.Domain.Aggregates.Item
{
    public class Note : EntityBase
    {
        internal Note() : base(null)
        {
            Handle<NoteAdded>(added =>
            {
                Id = added.NoteId;
                IsSticky = added.Sticky;
            });

            Handle<NoteRemoved>(removed =>
            {
                Removed = true;
            });
        }

        public Guid Id { get; set; }

        public bool Removed { get; set; }

        public bool IsSticky { get; set; }
    }
}
