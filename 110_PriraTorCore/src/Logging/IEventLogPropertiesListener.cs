// Interface the code implements and calls; written from its implementors (LogLevelSwitchEventPropertiesListener.cs, NullEventLogPropertiesListener.cs, EventLogPropertiesListenerCollection.cs).
using Microsoft.Extensions.Logging;
using Serilog.Core;
using Serilog.Events;

namespace PriraTor.Core.Logging;

public interface IEventLogPropertiesListener
{
    void OnDefaultSeverityChanged(LogLevel severity);
    void OnLoggerEnabledChanged(string logger_id, bool enabled);
    void OnLoggerSeverityChanged(string logger_id, LogLevel severity);
}
