/*
 * Adapts the plugin ILogging interface to a Microsoft.Extensions.Logging ILogger, prefixing each
 * message with the plugin id and mapping plugin debug levels onto LogLevel.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Interfaces;

namespace PriraTor.Plugins.Manifest
{
    public class PluginLogger : ILogging
    {
        /// <summary>
        /// `plugin_id` will appear in logged messages.
        /// </summary>
        public PluginLogger(string plugin_id, ILogger logger)
        {
            _logger = logger;
            // For id Foo and message "started" the logged text is "#Foo: started".
            _messagePrefix = "#" + plugin_id + ": ";
        }

        public void LogPluginMessage(string log_message, PluginDebugLevel log_level)
        {
            _logger.Log(TranslateLogLevel(log_level), _messagePrefix + log_message);
        }

        /// <summary>
        /// Severities shift down one step: critical logs as Error, error and warn both as Warning,
        /// and unrecognised values as Debug.
        /// </summary>
        private static LogLevel TranslateLogLevel(PluginDebugLevel log_level)
        {
            // Translate PriraTor PluginDebugLevel to Microsoft .net LogLevel.
            return log_level switch
            {
                PluginDebugLevel.PI_DBG_TRACE => LogLevel.Trace,
                PluginDebugLevel.PI_DBG_CRITICAL => LogLevel.Error,
                PluginDebugLevel.PI_DBG_WARN or PluginDebugLevel.PI_DBG_ERROR => LogLevel.Warning,
                PluginDebugLevel.PI_DBG_INFO => LogLevel.Information,
                PluginDebugLevel.PI_DBG_DEBUG => LogLevel.Debug,
                _ => LogLevel.Debug,
            };
        }

        public void LogUserErrorMessage(string error_message)
        {
            // Through the mapping below, user errors are logged at Warning.
            LogPluginMessage("(user error) " + error_message, PluginDebugLevel.PI_DBG_ERROR);
        }

        private readonly ILogger _logger;
        private readonly string _messagePrefix;
    }
}
