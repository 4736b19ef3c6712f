/*
 * Adapts the plugin-facing ILogging interface onto a host ILogger. Each message is prefixed with
 * the plugin id, and the plugin's debug levels are mapped onto LogLevel.
 */
using PriraTor.Interfaces;
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.Plugins
{
    public class PluginLogger : ILogging
    {
        private readonly ILogger _logger;

        private readonly string _messagePrefix;

        public PluginLogger(string plugin_id, ILogger logger)
        {
            _logger = logger;
            // For plugin id Foo, every message is written as "#Foo: " followed by the text.
            _messagePrefix = $"#{plugin_id}: ";
        }

        public void LogPluginMessage(string log_message, PluginDebugLevel log_level)
        {
            _logger.Log(TranslateLogLevel(log_level), $"{_messagePrefix}{log_message}");
        }

        /// <summary>
        /// LOG_ERROR is reported at Warning and only LOG_CRITICAL at Error; LOG_ALL maps to the
        /// most verbose level, Trace, and unlisted values fall back to Debug.
        /// </summary>
        private static LogLevel TranslateLogLevel(PluginDebugLevel log_level)
        {
            switch (log_level)
            {
                case PluginDebugLevel.LOG_ALL:
                    return LogLevel.Trace;
                case PluginDebugLevel.LOG_CRITICAL:
                    return LogLevel.Error;
                case PluginDebugLevel.LOG_ERROR:
                case PluginDebugLevel.LOG_WARNING:
                    return LogLevel.Warning;
                case PluginDebugLevel.LOG_INFORM:
                    return LogLevel.Information;
                case PluginDebugLevel.LOG_DEBUG:
                    return LogLevel.Debug;
                default:
                    return LogLevel.Debug;
            }
        }

        public void LogUserErrorMessage(string error_message)
        {
            // A user error from plugin Foo is logged at Warning as "#Foo: (user error) " followed
            // by the message.
            LogPluginMessage($"(user error) {error_message}", PluginDebugLevel.LOG_WARNING);
        }
    }
}
