/*
 * Delegates for deferred async calls that yield a ClientResult, with or without a value.
 */
using System.Threading.Tasks;

namespace PriraTor.Connectors.Google.Drive.Library
{
    public delegate Task <ClientResult> ParamsAction();
    public delegate Task<ClientResult<T>> ParamsAction<T>();
}
