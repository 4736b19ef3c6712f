/*
 * Pairs a batch document with the time it was marked completed.
 */
using NodaTime;

namespace PriraTor.Core.Documents
{
    public class CompletedDocumentResult
    {
        public required Instant DateCompleted { get; init; }

        public required BatchDocument Document { get; init; }
    }
}
