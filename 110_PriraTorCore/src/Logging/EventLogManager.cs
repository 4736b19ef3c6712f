/*
 * Routes every log message to a set of attached targets and remembers enough history to replay to
 * targets enabled later. LogMessage or RelogMessage fills in an event, reusing the oldest context
 * entry when that cache is full. LogEvent then numbers the event, counts it in Statistics, caches
 * it and passes it to each enabled target that accepts its severity. The first 250 events go to
 * the start-up cache; after that, each event goes to a rolling 250-event context cache, and the
 * first 20 errors are also copied to a 20-entry error cache. Enabling a target replays these
 * caches, and each enable or severity change is reported to the properties listener.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Logging
{
    public class EventLogManager
    {
        private readonly IEventLogPropertiesListener _propertiesListener;
        private readonly List<EventLoggerDetails> _logTargets;
        private readonly EventCache _contextEvents;
        private readonly EventCache _startupEvents;
        private readonly EventCache _errorEvents;
        /// <summary>
        /// Indices start at 1 because 0 marks a recycled event, and in ReplayCache and
        /// NeedsToReplayCache a 0 bound means no bound was given.
        /// </summary>
        private int _nextEventIndex;
        private bool _isClosed;

        public EventLogManager(IEventLogPropertiesListener properties_listener, LogLevel min_severity_level_default)
        {
            _propertiesListener = properties_listener;
            _logTargets = new List<EventLoggerDetails>();
            // Default cache size....
            _contextEvents = new EventCache(250);
            _startupEvents = new EventCache(250);
            _errorEvents = new EventCache(20);
            _nextEventIndex = 1;
            Statistics = new EventStatistics();
            MinSeverityLevelDefault = min_severity_level_default;
        }

        /// <summary>
        /// Only events whose level equals Error are included, so Critical events are left out;
        /// start-up errors come before the copies held in the error cache.
        /// </summary>
        public IEnumerable<LogEventDetails> InitialErrors => _startupEvents.Events
            .Where(e => e.SeverityLevel == LogLevel.Error)
            .Concat(_errorEvents.Events);
        
        /// <summary>
        ///     Gets or sets the aggregate information about the messages logged so far.
        /// </summary>
        public EventStatistics Statistics { get; set; }

        public LogLevel MinSeverityLevelDefault { get; set; }

        /// <summary>
        ///     <para>Get or set the maximum number of events that will be recorded in-memory.</para>
        ///     <para>
        ///         Once a sufficient number of events occur beyond this until they overwrite the earliest entries, they will
        ///         limit the ability to apply any remembered events to the log file..
        ///     </para>
        /// </summary>
        public int CacheSize
        {
            // Only the context cache is resized, and lowering the value immediately discards its
            // oldest events.
            get => _contextEvents.Capacity;
            set => _contextEvents.Capacity = value;
        }
        
        public bool AttachLogger(IEventLogger event_logger, LogLevel min_severity_level, bool logger_enabled, bool skip_remembered_events = false)
        {
            try
            {
                // The target is added disabled so that SetLoggerEnabled sees a change and, when
                // logger_enabled is true, runs the full sequence of OnEnabled, replay and
                // PostEnabled. If enabling throws, as FileLogger does with no path set, the error
                // is logged and false is returned, but the target stays attached and disabled.
                EventLoggerDetails newLogTarget = new EventLoggerDetails { LoggerId = event_logger.Id, EventLogger = event_logger, MinSeverity = min_severity_level, SkipRememberedEvents = skip_remembered_events, Enabled = false };
                _logTargets.Add(newLogTarget);

                SetLoggerEnabled(event_logger.Id, logger_enabled);

                return true;
            }
            catch (Exception exc)
            {
                LogMessage(exc.ToString(), LogLevel.Error);
                return false;
            }
        }

        internal bool RemoveLogger(string logger_id)
        {
            try
            {
                // Disabling calls the target's OnDisabled and notifies the listener before the
                // target is dropped; an unknown id returns false.
                EventLoggerDetails foundLogger = this[logger_id];
                if (foundLogger != null)
                {
                    SetLoggerEnabled(foundLogger, false);
                    _logTargets.Remove(foundLogger);
                    return true;
                }
            }
            catch (Exception exc)
            {
                LogMessage(exc.ToString(), LogLevel.Error);
            }

            return false;
        }

        internal void CloseLogs()
        {
            // Targets are disabled directly here rather than through SetLoggerEnabled, so the
            // properties listener is not notified. The event index and Statistics are kept.
            if (!_isClosed)
            {
                // Disable all log targets...
                foreach (EventLoggerDetails l in _logTargets)
                {
                    if (l.Enabled)
                    {
                        l.Enabled = false;
                        l.EventLogger.OnDisabled();
                    }
                }

                // Remove log targets...
                _logTargets.Clear();
                _contextEvents.Clear();
                _startupEvents.Clear();
                _errorEvents.Clear();

                _isClosed = true;
            }
        }

        public bool GetLoggerEnabled(string logger_id)
        {
            return this[logger_id]?.Enabled ?? false;
        }

        private void SetLoggerEnabled(EventLoggerDetails logger, bool logger_enabled)
        {
            // Nothing happens for an unknown target or when the state already matches, so
            // listeners hear only about real changes.
            if (logger != null && logger.Enabled != logger_enabled)
            {
                if (logger_enabled)
                {
                    // If OnEnabled returns false, the target stays disabled and the listener is
                    // not told.
                    if (logger.EventLogger.OnEnabled())
                    {
                        // Enabled is set before the replay because WriteEventToLog skips disabled
                        // targets. PostEnabled runs after the replay so any messages it logs land
                        // after the replayed history.
                        logger.Enabled = true;
                        ApplyRememberedEvents(logger);
                        logger.EventLogger.PostEnabled();
                    }
                    else
                        return;
                }
                else
                {
                    logger.EventLogger.OnDisabled();
                    logger.Enabled = false;
                }

                _propertiesListener.OnLoggerEnabledChanged(logger.LoggerId, logger.Enabled);
            }
        }

        public void SetLoggerEnabled(string logger_id, bool logger_enabled)
        {
            SetLoggerEnabled(this[logger_id], logger_enabled);
        }

        public void SetAllEnabled(bool logger_enabled)
        {
            _logTargets.ForEach(t => SetLoggerEnabled(t, logger_enabled));
        }

        public LogLevel GetLoggerSeverity(string logger_id)
        {
            return this[logger_id]?.MinSeverity ?? MinSeverityLevelDefault;
        }

        public void SetLoggerSeverity(string logger_id, LogLevel logger_severity)
        {
            SetLoggerSeverity(this[logger_id], logger_severity);
        }

        private void SetLoggerSeverity(EventLoggerDetails log_target, LogLevel logger_severity)
        {
            if (log_target != null && log_target.MinSeverity != logger_severity)
            {
                log_target.MinSeverity = logger_severity;
                _propertiesListener.OnLoggerSeverityChanged(log_target.LoggerId, log_target.MinSeverity);
            }
        }

        public void SetMinSeverityOnAll(LogLevel logger_severity)
        {
            // Decided to set it on all cached ones too..
            _logTargets.ForEach(t => t.MinSeverity = logger_severity);
            
            if (MinSeverityLevelDefault != logger_severity)
            {
                MinSeverityLevelDefault = logger_severity;
                _propertiesListener.OnDefaultSeverityChanged(logger_severity);
            }
        }

        /// <summary>
        /// Returns the most verbose level that any enabled target accepts, never less verbose than
        /// the default. Lower LogLevel values are more verbose, so a default of Information with
        /// enabled targets at Warning and Debug gives Debug. The loop runs over an array snapshot
        /// of the targets.
        /// </summary>
        public LogLevel GetEffectiveMinSeverity()
        {
            EventLoggerDetails[] logTargets = _logTargets.ToArray();
            LogLevel minSeverityLevel = MinSeverityLevelDefault;
            foreach (EventLoggerDetails t in logTargets)
            {
                if (t.Enabled && t.MinSeverity < minSeverityLevel)
                {
                    minSeverityLevel = t.MinSeverity;
                }
            }

            return minSeverityLevel;

        }

        /// <summary>
        /// The lookup ignores case under the current culture and returns null for an unknown id.
        /// When ids are duplicated, the earliest attached target is the one found.
        /// </summary>
        public EventLoggerDetails this[string logger_id] =>
            _logTargets.FirstOrDefault(t => string.Equals(t.LoggerId, logger_id, StringComparison.CurrentCultureIgnoreCase));

        /// <summary>
        /// Replays cached history to a newly enabled target unless it opted out. It returns false
        /// if a replay throws or if the target refuses a marker line.
        /// </summary>
        private bool ApplyRememberedEvents(EventLoggerDetails logger)
        {
            if (logger.SkipRememberedEvents)
            {
                return true;
            }

            // A gap exists only when both caches are full and the context cache's first index is
            // more than one past the start-up cache's last. Start-up holding 1 to 250 with context
            // holding 251 to 500 is contiguous, but after event 501 the context starts at 252 and
            // event 251 is lost.
            bool canProvideMissingEvents = _startupEvents.IsFull && _contextEvents.IsFull && _contextEvents[0].Index > _startupEvents[_startupEvents.Count - 1].Index + 1;

            // If we might have missed some events...
            if (canProvideMissingEvents)
            {
                // Determine if we need to apply the start-up cache items
                bool needToApplyStartupEvents = NeedsToReplayCache(logger, _startupEvents);
                // The start-up block is replayed only if it holds at least one event at or above
                // the target's severity. It is framed by marker lines sent straight to the target,
                // which are neither numbered nor cached.
                if (needToApplyStartupEvents)
                {
                    if (!logger.EventLogger.LogEvent(new LogEventDetails("->Replaying start-up log...", LogLevel.Information)) ||
                        !ReplayCache(logger, _startupEvents) ||
                        !logger.EventLogger.LogEvent(new LogEventDetails("->Finished replaying start-up log", LogLevel.Information)))
                    {
                        return false;
                    }
                }

                if (_errorEvents.Count > 0)
                {
                    // Only errors numbered before the first context event are replayed here, so no
                    // error is written twice when the context cache follows.
                    int index = _contextEvents[0].Index;
                    // See if we need to apply the error events
                    bool needToApplyErrorEvents = NeedsToReplayCache(logger, _errorEvents, stop_before_index: index);
                    if (needToApplyErrorEvents
                        && (!logger.EventLogger.LogEvent(new LogEventDetails("->Replaying error log...", LogLevel.Information)) ||
                            !ReplayCache(logger, _errorEvents, stop_before_index: index) ||
                            !logger.EventLogger.LogEvent(new LogEventDetails("->Finished replaying error log", LogLevel.Information))))
                    {
                        return false;
                    }
                }
            }
            // We still have all the startup events and they haven't been applied, so the whole cache should just apply easy
            else
            {
                // With no gap, the start-up and context events form one unbroken run, so they are
                // replayed in order without markers.
                if (!ReplayCache(logger, _startupEvents))
                {
                    return false;
                }
            }

            return ReplayCache(logger, _contextEvents);
        }

        private bool ReplayCache(EventLoggerDetails logger, EventCache event_cache, int start_after_index = 0, int stop_before_index = 0)
        {
            try
            {
                // A stop bound of 0 means "through the last cached event." With indices 251 to 500
                // it becomes 501, so the strict comparison still includes 500. An empty cache
                // keeps the bound at 0 and selects nothing.
                if (stop_before_index == 0)
                {
                    if (event_cache.Count > 0)
                    {
                        stop_before_index = event_cache[event_cache.Count - 1].Index + 1;
                    }
                }

                // ToList collects the matching events before any is written. A write can log new
                // messages (FileLogger does this when it rotates), which shift the context cache,
                // and reading by index during that would skip or repeat entries.
                Enumerable.Range(0, event_cache.Count)
                    .Select(i => event_cache[i])
                    .Where(e => e.Index > start_after_index && e.Index < stop_before_index)
                    .ToList()
                    .ForEach(e => WriteEventToLog(logger, e));

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same index window as ReplayCache plus the target's minimum severity, so it
        /// answers whether a replay would write anything. An empty cache gives false.
        /// </summary>
        private static bool NeedsToReplayCache(EventLoggerDetails logger, EventCache event_cache, int start_after_index = 0, int stop_before_index = 0)
        {
            if (stop_before_index == 0)
            {
                if (event_cache.Count > 0)
                {
                    stop_before_index = event_cache[event_cache.Count - 1].Index + 1;
                }
            }

            return Enumerable.Range(0, event_cache.Count)
                .Select(i => event_cache[i])
                .Any(e => e.Index > start_after_index && e.Index < stop_before_index && e.SeverityLevel >= logger.MinSeverity);
        }

        /// <summary>
        /// Live and replayed events both pass through here, so a target receives only events at or
        /// above its own MinSeverity, and only while it is enabled. The target's return value is
        /// not checked.
        /// </summary>
        private void WriteEventToLog(EventLoggerDetails logger, LogEventDetails event_details)
        {
            // Pass this event directly to the appropriate loggers
            if (logger.Enabled)
            {
                // If this message doesn't adhere to the log target's minimum severity requirements then ignore it
                if (event_details.SeverityLevel >= logger.MinSeverity)
                {
                    logger.EventLogger.LogEvent(event_details);
                }
            }
        }

        /// <summary>
        ///     Logs the specified event.
        /// </summary>
        internal bool LogEvent( LogEventDetails event_details)
        {
            try
            {
                // Assign this event an index number.
                event_details.Index = _nextEventIndex;
                _nextEventIndex = SafeIncrement(_nextEventIndex);

                // Update our log statistics accordingly...

                switch (event_details.SeverityLevel)
                {
                    // Critical and None have no counter, so they are numbered and cached but not
                    // counted.
                    case LogLevel.Error:
                        Statistics.ErrorCount = SafeIncrement(Statistics.ErrorCount);
                        break;
                    case LogLevel.Warning:
                        Statistics.WarningCount = SafeIncrement(Statistics.WarningCount);
                        break;
                    case LogLevel.Information:
                        Statistics.NormalInfoCount = SafeIncrement(Statistics.NormalInfoCount);
                        break;
                    case LogLevel.Debug:
                        Statistics.DebugCount = SafeIncrement(Statistics.DebugCount);
                        break;
                    case LogLevel.Trace:
                        Statistics.TraceCount = SafeIncrement(Statistics.TraceCount);
                        break;
                }

                // If we've reached capacity in our start-up cache, then start adding to the context cache as well
                if (_startupEvents.IsFull)
                {
                    // Cache this event
                    _contextEvents.Add(event_details);

                    // If this is an error and the error cache isn't full yet, take a copy
                    if (event_details.SeverityLevel == LogLevel.Error && !_errorEvents.IsFull)
                    {
                        // The start-up and error caches store Clone results, while the context
                        // cache keeps the object itself, which NewOrRecycleEvent later resets and
                        // reuses. Storing clones keeps the long-lived copies from sharing that
                        // instance.
                        _errorEvents.Add(event_details.Clone());
                    }
                }
                else
                {
                    // Cache this event
                    _startupEvents.Add(event_details.Clone());
                }

                // Pass this event directly to the appropriate loggers (only really used if we're sure they've been opened prior)
                _logTargets.ForEach(l => WriteEventToLog(l, event_details));
                
                // Targets are written after caching, so the event is already remembered if a
                // target re-enables itself during this write. Any exception yields false instead
                // of propagating.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Wraps to 1 rather than to a negative number or 0, which keeps 0 free as the no-bound
        /// value; 2,147,483,647 becomes 1.
        /// </summary>
        private static int SafeIncrement(int old_value) => old_value < int.MaxValue ? old_value + 1 : 1;

        public bool LogMessage(string message_text, LogLevel severity_level = LogLevel.Information)
        {
            try
            {
                // When the context cache is full, this reuses its oldest entry, leaving the cache
                // one short until LogEvent adds the event back at the end.
                LogEventDetails eventDetails = _contextEvents.NewOrRecycleEvent();
                eventDetails.Text = message_text;
                eventDetails.SeverityLevel = severity_level;

                return LogEvent(eventDetails);
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal bool RelogMessage(string message_text, LogLevel severity_level, DateTime event_time)
        {
            try
            {
                // Works like LogMessage but keeps the supplied EventTime, so a re-logged message
                // keeps its original time while receiving a new index.
                LogEventDetails eventDetails = _contextEvents.NewOrRecycleEvent();
                eventDetails.Text = message_text;
                eventDetails.SeverityLevel = severity_level;
                eventDetails.EventTime = event_time;

                return LogEvent(eventDetails);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public IEnumerable<string> TargetIds => _logTargets.Select(t => t.LoggerId);
    }
}
