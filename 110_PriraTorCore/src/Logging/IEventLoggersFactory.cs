// Interface the code implements and calls; written from its implementors (ServerEventLoggersFactory.cs).
using System.Collections.Generic;

namespace PriraTor.Core.Logging;

public interface IEventLoggersFactory
{
    IEnumerable<IEventLogger> CreateLoggers();
}
