/*
 * Declares a parameterless asynchronous operation that yields a ClientResult of T.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Apis;

namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients
{
    public delegate Task<ClientResult<T>> ParamsAction<T>();
}
