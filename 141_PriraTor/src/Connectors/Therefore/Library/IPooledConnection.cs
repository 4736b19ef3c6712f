/*
 * Exposes a pooled client instance with its connection parameters, and is disposable.
 */
using System.Security;
using PriraTor.Connectors.Shared.Core.Extensions;

namespace PriraTor.Connectors.Therefore.Library;

internal interface IPooledConnection : IDisposable
{
    IThereforeClient Instance { get; }
    ConnectionParams Parameters { get; }
}
