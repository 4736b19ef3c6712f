using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// Log Manager singleton class.
    /// This static class is responsible for Logging configuration, single instancing and taking message server calls to relay message to the log.
    /// </summary>
    public static class OILogController
    {
        /// <summary>
        /// Instance of the log object.
        /// </summary>
        public static EventLogManager _instance;

        /// <summary>
        /// Create a new log context.
        /// </summary>
        /// <param name="properties_listener">
        /// The properties Listener.
        /// </param>
        public static void Initialise(IEventLogPropertiesListener properties_listener)
        {
            // Replaces any previous manager without closing it; the default minimum severity
            // starts at Information.
            _instance = new EventLogManager(properties_listener, LogLevel.Information);            
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        /// <exception cref="NullReferenceException">_instance is null and has not been set by calling OILogController.Initialise()</exception>
        public static EventLogManager Instance => _instance ?? throw new NullReferenceException("_instance is null and has not been set by calling OILogController.Initialise()");

        /// <summary>
        /// The lock object.
        /// </summary>
        private static readonly object _logLock = new object();

        /// <summary>
        /// Enables or disables the requested logger.
        /// </summary>
        /// <param name="enabled">
        /// Indicate if the requested logger is enabled.
        /// </param>
        /// <param name="logger_id">
        /// Identifys the requested logger.
        /// </param>
        public static void SetLoggerEnabled(string logger_id, bool enabled)
        {
            lock(_logLock)
            {
                // Does nothing if not initialised, unlike Log and Statistics, which throw.
                _instance?.SetLoggerEnabled(logger_id, enabled);
            }
        }

        /// <summary>
        /// Gets the statistics for the event logging subsystem
        /// </summary>
        public static EventStatistics Statistics
        {
            get
            {
                lock (_logLock)
                {
                    return Instance.Statistics;
                }
            }
        }

        /// <summary>
        /// Used by message logging subsystem to relay messages from all over the system.
        /// This thread blocking call ensures that all message lines relayed in the corrext order in a multitasking environment.
        /// </summary>
        /// <param name="message">
        /// Formatted string of message data ready for the log.
        /// </param>
        /// <param name="severity">
        /// The severity.
        /// </param>
        internal static void Log(string message, LogLevel severity)
        {
            lock (_logLock)
            {
                // The lock serialises writes from all threads so lines reach the manager in call
                // order; a null message is logged as empty text.
                Instance.LogMessage(message ?? string.Empty, severity);
            }
        }

        /// <summary>
        /// Relay a log message that already exists it just feeds the new logs with old messages
        /// </summary>
        /// <param name="message">Log event message</param>
        /// <param name="severity">Log event severity level</param>
        /// <param name="event_time">Time at which the log event was raised</param>
        internal static void RelogMessage(string message, LogLevel severity, DateTime event_time)
        {
            lock (_logLock)
            {
                // Keeps the given event time instead of stamping the current time, so replayed
                // lines keep their original timestamps.
                Instance.RelogMessage(message ?? string.Empty, severity, event_time);
            }
        }

        /// <summary>
        /// Registers the logger.
        /// </summary>
        /// <param name="logger">
        /// The logger.
        /// </param>
        public static void RegisterLogger(IEventLogger logger)
        {
            // Not taken under the lock, unlike the other calls that reach the manager.
            Instance.AttachLogger(logger, Instance.MinSeverityLevelDefault, false, false);
        }

        /// <summary>
        /// Close the log manager, detach any loggers and free the storage associated with the insatnce.
        /// </summary>
        public static void Close()
        {
            lock(_logLock)
            {
                try
                {
                    // Any failure while closing is swallowed, and then the instance is not
                    // cleared.
                    _instance?.CloseLogs();
                    _instance = null;
                }
                catch
                {
                }
            }
        }
    }
}
