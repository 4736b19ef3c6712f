/*
 * Try-style creation: the bool reports success and the client comes back through out.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Ecm.Library;

namespace PriraTor.Connectors.VelviNix.Ecm.Client;

public interface IEcmClientFactory
{
    bool CreateClient(IContext context, ISettings connection_settings, out IEcmClient client);
}
