// Missing from the shipped part: the context Plugin attaches by default. Settings go through PluginSettings
// (the current scope's setting handlers); log messages go to the host's logger, and user error messages
// are kept on the current scope, where the services read them back (ConsumeUserErrorMessages).
using PriraTor.Interfaces;
using Microsoft.Extensions.Logging;

namespace PriraTor.PluginHost
{
    internal sealed class DefaultPluginContext : IPluginContext, ILogging
    {
        private readonly string _pluginId;
        private readonly ILogger _logger;

        public DefaultPluginContext(string plugin_id, ILogger logger)
        {
            _pluginId = plugin_id;
            _logger = logger;
            SystemSettings = new PluginSettings(logger);
        }

        public ISystemSettings SystemSettings { get; }

        public ILogging Logging => this;

        public void LogPluginMessage(string log_message, PluginDebugLevel log_level)
        {
            var level = log_level switch
            {
                PluginDebugLevel.PI_DBG_TRACE => LogLevel.Trace,
                PluginDebugLevel.PI_DBG_DEBUG => LogLevel.Debug,
                PluginDebugLevel.PI_DBG_INFO => LogLevel.Information,
                PluginDebugLevel.PI_DBG_WARN => LogLevel.Warning,
                PluginDebugLevel.PI_DBG_ERROR => LogLevel.Error,
                _ => LogLevel.Critical,
            };
            _logger.Log(level, "Plugin {PluginId}: {Message}", _pluginId, log_message);
        }

        public void LogUserErrorMessage(string error_message)
        {
            PluginScope.Current?.UserErrorMessages.Add(error_message);
            _logger.LogError("Plugin {PluginId}: {Message}", _pluginId, error_message);
        }
    }
}
