/*
 * Keeps a Serilog LoggingLevelSwitch in step with the log controller. The constructor and each
 * change callback re-read the effective minimum severity from OILogController.Instance and write
 * the converted level to the switch. The logger id, enabled flag and severity passed to the
 * callbacks are ignored, because the whole level is recomputed each time.
 */
using Microsoft.Extensions.Logging;
using Serilog.Core;
using Serilog.Events;

namespace PriraTor.Core.Logging
{
    internal class LogLevelSwitchEventPropertiesListener : IEventLogPropertiesListener
    {
        private readonly LoggingLevelSwitch _levelSwitch;

        public LogLevelSwitchEventPropertiesListener(LoggingLevelSwitch level_switch)
        {
            _levelSwitch = level_switch;
            // Sets the switch during construction, so OILogController.Instance must already be
            // available; it throws while the controller is uninitialised.
            RefreshLogLevel();
        }

        public void OnDefaultSeverityChanged(LogLevel severity)
        {
            RefreshLogLevel();
        }

        public void OnLoggerEnabledChanged(string logger_id, bool enabled)
        {
            RefreshLogLevel();
        }

        public void OnLoggerSeverityChanged(string logger_id, LogLevel severity)
        {
            RefreshLogLevel();
        }

        public void RefreshLogLevel()
        {
            LogLevel logEventSeverity = OILogController.Instance.GetEffectiveMinSeverity();
            _levelSwitch.MinimumLevel = ConvertLogLevel(logEventSeverity);
        }

        /// <summary>
        /// Maps Microsoft log levels to Serilog levels, for example Critical to Fatal and Trace to
        /// Verbose. Any other value, including None, falls back to Information.
        /// </summary>
        private static LogEventLevel ConvertLogLevel(LogLevel log_level)
        {
            switch(log_level)
            {
                case LogLevel.Critical: return LogEventLevel.Fatal;
                case LogLevel.Error: return LogEventLevel.Error;
                case LogLevel.Warning: return LogEventLevel.Warning;
                case LogLevel.Information: return LogEventLevel.Information;
                case LogLevel.Debug: return LogEventLevel.Debug;
                case LogLevel.Trace: return LogEventLevel.Verbose;
                default:
                    return LogEventLevel.Information;
            }
        }
    }
}
