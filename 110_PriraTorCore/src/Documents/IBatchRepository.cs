/*
 * Stores a batch's content and state, keyed by Guid: Initialise takes the batch, StoreDocuments
 * and StorePageRenders save its documents and page renders, StoreUpdatedPageRender replaces one
 * page's render, SaveState and LoadState write and read a primary item context, AvailableStates
 * lists the Guids that have state, and LocalBatchFolder gives a batch's folder path.
 */
using System;
using System.Collections.Generic;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents;

public interface IBatchRepository
{
    bool Initialise(Batch batch);
    StoreResult StoreDocuments(Batch batch, List<InputDocument> documents);
    List<DocumentPage> StorePageRenders(Batch batch, IEnumerable<DocumentPage> pages);
    bool SaveState(PrimaryItemContextStorageModel primary_item_context);
    PrimaryItemContextStorageModel LoadState(Guid guid);
    IEnumerable<Guid> AvailableStates();
    /// <summary>True when the batch's folder is gone afterwards (deleted now, or never made).</summary>
    bool Delete(Guid batch_guid);
    void StoreUpdatedPageRender(Batch batch, DocumentPage page, IFilePageReference page_reference);
    string LocalBatchFolder(Guid guid);
}
