/*
 * Minimal connector context that exposes only a logger; any GetService call throws
 * NotSupportedException.
 */
using System;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors
{
    internal class BasicContext : IContext
    {
        public ILogger Logger { get; }

        public BasicContext(ConnectorLogger logger)
        {
            Logger = logger;
        }

        public T GetService<T>()
        {
            throw new NotSupportedException();
        }
    }
}
