/*
 * Lets several properties listeners act as one: each notification is passed to every added
 * listener, in the order they were added.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Logging
{
    internal class EventLogPropertiesListenerCollection : IEventLogPropertiesListener
    {
        public void Add(IEventLogPropertiesListener listener)
        {
            // There is no duplicate check, so a listener added twice is notified twice. An
            // exception from one listener stops the notification before later listeners receive
            // it.
            _propertiesListeners.Add(listener);
        }
        
        private readonly List<IEventLogPropertiesListener> _propertiesListeners = new List<IEventLogPropertiesListener>();
        
        public void OnDefaultSeverityChanged(LogLevel severity)
        {
            _propertiesListeners.ForEach(listener => listener.OnDefaultSeverityChanged(severity));
        }

        public void OnLoggerEnabledChanged(string logger_id, bool enabled)
        {
            _propertiesListeners.ForEach(listener => listener.OnLoggerEnabledChanged(logger_id, enabled));
        }

        public void OnLoggerSeverityChanged(string logger_id,LogLevel severity)
        {
            _propertiesListeners.ForEach(listener => listener.OnLoggerSeverityChanged(logger_id, severity));
        }
    }
}
