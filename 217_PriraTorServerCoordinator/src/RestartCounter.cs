using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Server.Coordinator
{
    /// <summary>
    /// A rate-based restart counter that can be used to determined when a process _should_
    /// be restarted. This is particulary useful in the scenario of the Worker failing with an
    /// AccessViolationException, but the Worker remaining and the Coordinator also exiting 
    /// (although the Coordinator exits not because of the AccessViolationException but for
    /// other - acceptable - reasons).
    /// </summary>
    internal class RestartCounter
    {
        private readonly int _maxRestartsPerPeriod;
        private readonly int _secondsPerPeriod;
        /// <summary>
        /// Holds only the start times inside the sliding window; older entries are dropped on each
        /// increment.
        /// </summary>
        private List<DateTime> _restarts;
        private long _counter;

        public RestartCounter(int max_restarts_per_period, int seconds_per_period)
        {
            _maxRestartsPerPeriod = max_restarts_per_period;
            _secondsPerPeriod = seconds_per_period;
            _restarts = [];
        }

        public void Increment()
        {
            // Entries that have aged out are pruned here and again whenever the count is read.
            RemoveEntriesOutsidePeriod();

            _restarts.Add(DateTime.UtcNow);
            _counter++;
        }

        private void RemoveEntriesOutsidePeriod()
        {
            var period_start = DateTime.UtcNow.AddSeconds(-_secondsPerPeriod);

            _restarts = _restarts.Where(d => d >= period_start).ToList();
        }

        public int RestartsWithinLastPeriod
        {
            get
            {
                RemoveEntriesOutsidePeriod();
                return _restarts.Count;
            }
        }

        /// <summary>
        /// Counts every start ever made and is never reduced.
        /// </summary>
        public long TotalRestarts => _counter;

        /// <summary>
        /// Strictly greater than: with 6 per 60 seconds, the seventh start within a minute trips
        /// it.
        /// </summary>
        public bool TooManyRestarts => RestartsWithinLastPeriod > _maxRestartsPerPeriod;
    }
}
