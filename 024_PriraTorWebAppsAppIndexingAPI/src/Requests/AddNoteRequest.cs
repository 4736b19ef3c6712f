/*
 * Immutable MediatR request that pairs an item id with a note and is answered with an ItemNote.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests;

public class AddNoteRequest : IRequest<ItemNote>
{
    public Guid ItemId { get;  }
    public ItemNote Note { get;  }

    public  AddNoteRequest(Guid itemId, ItemNote note)
    {
        ItemId = itemId;
        Note = note;
    }
}
