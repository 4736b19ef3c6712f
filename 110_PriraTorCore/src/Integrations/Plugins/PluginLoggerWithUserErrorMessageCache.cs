/*
 * Wraps a PluginLogger so that every message is still forwarded to it, while user error messages
 * are also collected in a list the caller can read afterwards.
 */
using System.Collections.Generic;
using PriraTor.Interfaces;
using PriraTor.Integrations.Plugins;

namespace PriraTor.Core.Integrations.Plugins
{
    public class PluginLoggerWithUserErrorMessageCache : ILogging
    {
        private readonly PluginLogger _logger;

        public PluginLoggerWithUserErrorMessageCache(PluginLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// If not null, will contain all of the user error messages logged
        /// </summary>
        public IList<string> UserErrorMessages { get; set; }

        public void LogPluginMessage(string log_message, PluginDebugLevel log_level)
        {
            _logger.LogPluginMessage(log_message, log_level);
        }

        public void LogUserErrorMessage(string error_message)
        {
            // The list is created on first use, so UserErrorMessages stays null until a user error
            // arrives; a list assigned beforehand is appended to instead.
            UserErrorMessages ??= new List<string>();
            UserErrorMessages.Add(error_message);

            _logger.LogUserErrorMessage(error_message);
        }
    }
}
