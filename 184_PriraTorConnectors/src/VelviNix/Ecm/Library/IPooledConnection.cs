/*
 * A disposable pairing of an ECM client with the parameters it connected with.
 */
using System;

namespace PriraTor.Connectors.VelviNix.Ecm.Library;

interface IPooledConnection : IDisposable
{
    IEcmClient Instance { get; }
    ConnectionParams Parameters { get; }
}
