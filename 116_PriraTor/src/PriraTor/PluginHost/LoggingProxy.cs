// Missing from the shipped part: the logging counterpart of SystemSettingsProxy, which Plugin hands to the plug-in.
using PriraTor.Interfaces;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// Proxy for a plugin's logging, forwarding each call to the current target
    /// </summary>
    internal sealed class LoggingProxy : ILogging
    {
        public ILogging? Target { get; set; }

        public void LogPluginMessage(string log_message, PluginDebugLevel log_level)
        {
            Target!.LogPluginMessage(log_message, log_level);
        }

        public void LogUserErrorMessage(string error_message)
        {
            Target!.LogUserErrorMessage(error_message);
        }
    }
}
