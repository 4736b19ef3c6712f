/*
 * Records a page removed from a batch: the page itself, its index within its document, its index
 * within the document's pages and within the batch, when and why it was deleted, and the owning
 * document's Guid.
 */
using System;
using NodaTime;

#nullable enable annotations

namespace PriraTor.Core.Documents
{
    public class DeletedDocumentPage
    {
        public required DocumentPage Page { get; init; }
        
        public required int DocumentIndex { get; init; }
        
        public required int DocumentPageIndex { get; init; }
        
        public required int BatchPageIndex { get; init; }
        
        public required Instant DeletedDate { get; init; }
        
        public required String Reason { get; init; }
        
        public required Guid DocumentGuid { get; init; }
    }
}
