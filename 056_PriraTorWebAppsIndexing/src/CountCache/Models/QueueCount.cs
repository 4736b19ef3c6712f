/*
 * Per-queue counter whose increment and decrement methods change the value atomically through
 * Interlocked and return the new value, while the Count setter is a plain assignment.
 */
using System.Threading;

namespace PriraTor.WebApps.Indexing.CountCache.Models
{
    public class QueueCount
    {
        public System.Guid QueueId { get; set; }
        private int _count;
        public int Count
        {
            get => _count;
            set => _count = value;
        }

        public int IncrementQueueCount() => Interlocked.Increment(ref _count);
        public int DecrementQueueCount() => Interlocked.Decrement(ref _count);
    }
}
