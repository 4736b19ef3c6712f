/*
 * Contract for storing a batch's documents and page renders, and for saving, listing, loading and
 * deleting saved item state keyed by Guid, with a local folder resolved per batch Guid.
 */
using System;
using System.Collections.Generic;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Serialisers
{
    public interface IBatchManager
    {
        bool Initialise(Batch batch);
        StoreResult StoreDocuments(Batch batch, List<InputDocument> documents);
        List<DocumentPage> StorePageRenders(Batch batch, IEnumerable<DocumentPage> pages);
        bool SaveState(PrimaryItemContextStorageModel primary_item_context);
        PrimaryItemContextStorageModel LoadState(Guid guid);
        IEnumerable<Guid> AvailableStates();
        void Delete(Guid batch_guid);
        void StoreUpdatedPageRender(Batch batch, DocumentPage page, IFilePageReference page_reference);
        string LocalBatchFolder(Guid guid);
    }
}
