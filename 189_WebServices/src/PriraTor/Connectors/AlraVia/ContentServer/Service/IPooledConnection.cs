using System;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Cws;

namespace PriraTor.Connectors.AlraVia.ContentServer.Service
{
    /// <summary>
    /// A signed-in session taken from the ConnectionPool; disposing it hands the session back (PooledConnection).
    /// </summary>
    internal interface IPooledConnection : IDisposable
    {
        ContentServerClient Instance { get; }

        Session Session { get; }

        SessionParameters Parameters { get; }

        bool IsDisposed { get; }
    }
}
