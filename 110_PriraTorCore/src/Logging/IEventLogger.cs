// Interface the code implements and calls; written from its implementors (FileLogger.cs, ConsoleLogger.cs, RawFileLogger.cs).
using Microsoft.Extensions.Logging;
using PriraTor.Core.IO;
using PriraTor.DateAndTime;
using PriraTor.IO;
using PriraTor.Primitives.Extensions;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace PriraTor.Core.Logging;

public interface IEventLogger
{
    string Id { get; }
    bool LogEvent(LogEventDetails event_details);
    void OnDisabled();
    bool OnEnabled();
    void PostEnabled();
}
