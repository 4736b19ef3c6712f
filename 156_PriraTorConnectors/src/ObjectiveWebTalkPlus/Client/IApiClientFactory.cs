/*
 * Creates an EcmHttpClient from connection settings; the ActionResult and out error message report
 * the outcome.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.ObjectiveEcmApi;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client;

internal interface IApiClientFactory
{
    ActionResult CreateApiClient (IContext context, ISettings connection_settings, out EcmHttpClient objective_client, out string error_message);
}
