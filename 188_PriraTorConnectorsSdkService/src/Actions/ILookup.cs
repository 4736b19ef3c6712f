/*
 * The lookup action, which fetches a set of values from the connection settings, client
 * authorisation and lookup settings alone, without any node id or query.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.Sdk.Service.Actions
{
    public interface ILookup : IActionProvider
    {
        Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token);
    }
}
