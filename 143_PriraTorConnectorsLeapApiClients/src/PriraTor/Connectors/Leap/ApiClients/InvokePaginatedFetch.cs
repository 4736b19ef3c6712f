/*
 * Delegate type that asynchronously returns a ClientResult-wrapped list of T fetched from
 * FetchParameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Leap.ApiClients
{
    internal delegate Task<ClientResult<IList<T>>> FetchAsyncDelegate<T>(FetchParameters dictionary);
}
