/*
 * Builds an EcmHttpClient from settings plus a ClientAuthorisation on the service side, reporting
 * the outcome as an ActionResult.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.ObjectiveEcmApi;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Service;

internal interface IApiClientFactory
{
    ActionResult CreateApiClient (IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, out EcmHttpClient objective_client);
}
