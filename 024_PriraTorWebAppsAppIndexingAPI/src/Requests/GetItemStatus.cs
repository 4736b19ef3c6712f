/*
 * Asks a MediatR handler for a processor's status model, keyed by processor id; the item id
 * defaults to null and the enqueued flag to false, and all three stay settable.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Model;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetItemStatus: IRequest<ItemProcessorStatusModel>
    {
        public GetItemStatus(Guid processorId, Guid? itemId = null, bool enqueued=false)
        {
            ProcessorId = processorId;
            ItemId = itemId;
            Enqueued = enqueued;
        }

        public Guid ProcessorId { get; set; }
        
        public Guid? ItemId { get; set; }
        
        public bool Enqueued { get; set; }
    }
}
