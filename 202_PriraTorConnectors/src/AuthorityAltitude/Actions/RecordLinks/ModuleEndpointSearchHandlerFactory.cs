/*
 * Creates endpoint search handlers that share the one client given at construction, each bound to
 * its own endpoint path.
 */
using Ixlevan.AuthorityAltitude.WebApi;

namespace PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;

internal class ModuleEndpointSearchHandlerFactory
{
    private readonly ODataQueryClient _client;

    public ModuleEndpointSearchHandlerFactory(ODataQueryClient client)
    {
        _client = client;
    }

    public ModuleEndpointSearchHandler Create(string endpoint_path)
    {
        return new ModuleEndpointSearchHandler(_client, endpoint_path);
    }
}
