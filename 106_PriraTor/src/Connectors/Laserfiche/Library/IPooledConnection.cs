/*
 * Disposable handle pairing a client instance with its connection settings.
 */
using System;

namespace PriraTor.Connectors.Laserfiche.Library
{
    internal interface IPooledConnection : IDisposable
    {
        ILaserficheClient Instance { get; }
        ConnectionSettings Parameters { get; }
    }
}
