/*
 * Create rebuilds the process-wide logging pipeline and returns a Microsoft.Extensions.Logging
 * logger for one category. It initialises OILogController with a listener collection, registers
 * every logger the factory builds, and replaces Serilog's global Log.Logger with one that writes
 * to OILogSink. Each call repeats this whole setup.
 */
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace PriraTor.Core.Logging
{
    public class ApplicationLoggerFactory
    {
        private readonly IEventLogPropertiesListener _propertiesListener;
        private readonly IEventLoggersFactory _eventLoggersFactory;

        public ApplicationLoggerFactory(IEventLogPropertiesListener properties_listener, IEventLoggersFactory event_loggers_factory)
        {
            _propertiesListener = properties_listener;
            _eventLoggersFactory = event_loggers_factory;
        }

        public Microsoft.Extensions.Logging.ILogger Create(string category_name)
        {
            EventLogPropertiesListenerCollection propertiesListeners = new EventLogPropertiesListenerCollection();
            propertiesListeners.Add(_propertiesListener);
            
            OILogController.Initialise(propertiesListeners);

            foreach (IEventLogger logger in _eventLoggersFactory.CreateLoggers())
            {
                OILogController.RegisterLogger(logger);
            }

            // Serilog reads the switch on every event, so changing its MinimumLevel (which starts
            // at Information) changes filtering without rebuilding the logger.
            LoggingLevelSwitch loggingLevelSwitch = new LoggingLevelSwitch(LogEventLevel.Information);
            
            propertiesListeners.Add(new LogLevelSwitchEventPropertiesListener(loggingLevelSwitch));
            
            Serilog.Log.Logger = new LoggerConfiguration()
                .MinimumLevel.ControlledBy(loggingLevelSwitch)
                .WriteTo.OILogSink()
                .CreateLogger();
            
            return LoggerFactory.Instance.CreateLogger(category_name);
        }
    }
}
