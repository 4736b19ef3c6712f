/*
 * Keeps the newest events up to a capacity and drops the oldest first. It can hand back the oldest
 * entry for reuse instead of allocating a new one. A capacity of zero stores nothing, yet the
 * cache still reports itself as full.
 */
using System;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// An internal cache that provides the recycling facility. Not thread safe.
    /// </summary>
    internal class EventCache
    {
        private int _capacity;
        private readonly List<LogEventDetails> _events;

        public EventCache(int capacity = 0)
        {
            _capacity = capacity;
            _events = new List<LogEventDetails>();
        }

        public int Capacity
        {
            get => _capacity;
            set
            {
                // Shrinking below the current count drops the oldest entries at the front; with 10
                // cached and a capacity of 4, only the last 4 remain.
                _capacity = value;
                if (_capacity < _events.Count)
                    _events.RemoveRange(0, _events.Count - _capacity);
            }
        }

        public int Count => _events.Count;

        /// <summary>
        ///     Tests whether the cache has reached its capacity.
        /// </summary>
        public bool IsFull => _events.Count >= Capacity;

        public void Add(LogEventDetails log_event)
        {
            if (_capacity == 0)
            {
                return;
            }

            _events.Add(log_event);

            if (_capacity < _events.Count)
            {
                _events.RemoveRange(0, _events.Count - _capacity);
            }
        }

        public LogEventDetails this[int index] => _events[index];

        public IEnumerable<LogEventDetails> Events => _events;

        /// <summary>
        /// When the cache is full, the oldest event is removed and returned with Index, EventCode
        /// and EventTime reset, while its other fields keep old values for the caller to overwrite.
        /// A full capacity-3 cache holding indices 5, 6 and 7 returns the object for 5 and keeps 6
        /// and 7.
        /// </summary>
        public LogEventDetails NewOrRecycleEvent()
        {
            if (IsFull && _capacity > 0)
            {
                LogEventDetails eventDetails = _events[0];
                _events.RemoveAt(0);

                eventDetails.Index = 0;
                eventDetails.EventCode = 0;
                eventDetails.EventTime = DateTime.Now;
                return eventDetails;
            }

            return new LogEventDetails();
        }

        public void Clear()
        {
            _events.Clear();
        }
    }
}
