/*
 * A Serilog sink that forwards each rendered event to OILogController.Log. It translates the
 * Serilog level back to a Microsoft log level through a static lookup table. Log takes the
 * controller's lock, so events from any thread are relayed one at a time.
 */
using Serilog.Core;
using Serilog.Events;
using System;
using System.Collections.Generic;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// Serilog <see cref="ILogEventSink"/> implementation that adds OI Log Sinks to the Serilog logger.
    /// </summary>
    /// <seealso cref="ILogEventSink" />
    public class OILogSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;
        public OILogSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent log_event)
        {
            // Levels that are missing from the table are relayed as Debug.
            if (!_logLevels.TryGetValue(log_event.Level, out var olLogEvent))
            {
                olLogEvent = Microsoft.Extensions.Logging.LogLevel.Debug;
            }

            var message = log_event.RenderMessage(_formatProvider);

            // For Error events that carry an exception, an empty rendered message is replaced by
            // the exception's text, so the entry is never blank. Fatal maps to Critical and
            // therefore does not take this branch.
            if (olLogEvent == Microsoft.Extensions.Logging.LogLevel.Error 
                && log_event.Exception != null)
            {
                OILogController.Log(!string.IsNullOrEmpty(message) ? message : log_event.Exception.ToString(), Microsoft.Extensions.Logging.LogLevel.Error);
            }
            else
            {
                OILogController.Log(message, olLogEvent);
            }
        }

        /// <summary>
        /// This table is the inverse of the mapping in LogLevelSwitchEventPropertiesListener, so a
        /// level converted there and back returns unchanged.
        /// </summary>
        private static readonly Dictionary<LogEventLevel, Microsoft.Extensions.Logging.LogLevel> _logLevels =
            new Dictionary<LogEventLevel, Microsoft.Extensions.Logging.LogLevel>
        {
            {LogEventLevel.Fatal, Microsoft.Extensions.Logging.LogLevel.Critical},
            {LogEventLevel.Error, Microsoft.Extensions.Logging.LogLevel.Error},
            {LogEventLevel.Warning, Microsoft.Extensions.Logging.LogLevel.Warning},
            {LogEventLevel.Information, Microsoft.Extensions.Logging.LogLevel.Information},
            {LogEventLevel.Debug, Microsoft.Extensions.Logging.LogLevel.Debug},
            {LogEventLevel.Verbose, Microsoft.Extensions.Logging.LogLevel.Trace},
        };
    }
}
