/*
 * Asks a handler to remove one note, identified by its note id, from an item; returns nothing.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class RemoveNoteRequest : IRequest
    {
        public RemoveNoteRequest(Guid itemId, Guid noteId)
        {
            ItemId = itemId;
            NoteId = noteId;
        }

        public Guid ItemId { get; }
        
        public Guid NoteId { get; }
    }
}
