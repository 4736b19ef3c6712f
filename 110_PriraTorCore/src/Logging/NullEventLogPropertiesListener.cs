using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// Null object pattern for event log properties listener.  Implements the <see cref="IEventLogPropertiesListener" />.
    /// </summary>
    /// <seealso cref="IEventLogPropertiesListener" />
    public class NullEventLogPropertiesListener : IEventLogPropertiesListener
    {
        /// <summary>
        /// Raised when the is logger enabled changed.
        /// </summary>
        /// <param name="logger_id">
        /// The logger.
        /// </param>
        /// <param name="enabled">
        /// The enabled.
        /// </param>
        public void OnLoggerEnabledChanged(string logger_id, bool enabled)
        {
        }

        /// <summary>
        /// Raised when the is logger enabled changed.
        /// </summary>
        /// <param name="logger_id">
        /// The logger.
        /// </param>
        /// <param name="severity">
        /// The enabled.
        /// </param>
        public void OnLoggerSeverityChanged(string logger_id, LogLevel severity)
        {
        }

        /// <summary>
        /// Raised when the is logger enabled changed.
        /// </summary>
        /// <param name="severity">
        /// The enabled.
        /// </param>
        public void OnDefaultSeverityChanged(LogLevel severity)
        {
        }
    }
}
