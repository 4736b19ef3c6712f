using System;
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service
{
    /// <summary>
    /// Written for the build: the service connector's IClientFactory, which its actions call (as the client Connector's
    /// CreateApiClient): the connection settings read, an authentication handler for them and the client's authorisation,
    /// and the API client from the factory. A failure is the Error status with its message, never an exception.
    /// </summary>
    internal partial class Connector
    {
        public (StatusCodes, string) CreateApiClient<TClient>(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, out TClient api_client) where TClient : HttpClientBase
        {
            try
            {
                ClientConfiguration configuration = ReadConnectionSettings(connection_settings);
                IAuthenticationHandler authentication_handler = (_authenticationHandlerFactory ?? throw new InvalidOperationException("The connector is not loaded"))
                    .Create(context, configuration, client_authorisation);

                var factory = new AuthorityClientFactory(context.Logger, configuration.ApiBaseUrl, authentication_handler, configuration.IgnoreSslCertificateErrors);

                context.Logger.LogInformation("Creating " + typeof(TClient).Name);
                api_client = factory.Create<TClient>();
                return (StatusCodes.Success, string.Empty);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                api_client = null;
                return (StatusCodes.Error, ex.Message);
            }
        }
    }
}
