/*
 * MediatR request for a single item by its id; whichever handler receives it answers with an
 * IItem.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.Domain.Processor.Actions;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Shared.Paging;
using MediatR;
using Microsoft.EntityFrameworkCore;
using NodaTime;

namespace PriraTor.WebApps.Indexing.Queries;

public class ItemQuery : IRequest<IItem>
{
    public Guid ItemId { get; }

    public ItemQuery(Guid itemId)
    {
        ItemId = itemId;
    }
}
