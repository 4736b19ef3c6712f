using System.Collections.Generic;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// Creates the event loggers used by the server.  Implements the <see cref="IEventLoggersFactory" />.
    /// </summary>
    /// <seealso cref="IEventLoggersFactory" />
    internal class ServerEventLoggersFactory : IEventLoggersFactory
    {
        public ServerEventLoggersFactory()
        {

        }

        public IEnumerable<IEventLogger> CreateLoggers()
        {
            // The server logs only to the console.
            yield return new ConsoleLogger("Console");
        }
    }
}
