/*
 * Supplies a daily document identifier from the shared counter service, padded to a fixed width.
 * GetPreview shows the next number without taking it. GetValue takes a number on its first call
 * and keeps it, so later previews and values all return that same claimed identifier.
 */
using System.Threading.Tasks;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Documents;

#nullable enable annotations

namespace PriraTor.Core.Documents
{
    internal sealed class GlobalDailyDocumentIdentifier : IDocumentIdentifier
    {
        private readonly IGlobalCountersService _globalCounters;

        private readonly int _padding;

        private string? _value;

        public GlobalDailyDocumentIdentifier(IGlobalCountersService global_counters, int padding)
        {
            _globalCounters = global_counters;
            _padding = padding;
        }

        public string GetPreview()
        {
            if (_value != null)
            {
                return _value;
            }
            
            return Task.Run(() => _globalCounters.PreviewNextDailyDocumentIdentifier(_padding)).GetAwaiter().GetResult();
        }

        public string GetValue()
        {
            if (_value != null)
            {
                return _value;
            }
            
            // Runs the service call on the thread pool and blocks until it returns. Caching the
            // result stops later calls from drawing another number.
            _value = Task.Run(() => _globalCounters.GetNextDailyDocumentIdentifier(_padding)).GetAwaiter().GetResult();
            return _value;
        }

        public string GetCachedValue()
        {
            // Null until GetValue has run, since previews are never stored.
            return _value;
        }
    }
}
