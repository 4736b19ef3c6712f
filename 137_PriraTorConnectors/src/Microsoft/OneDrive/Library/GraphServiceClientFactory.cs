using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.Microsoft.OneDrive.Library
{
    /// <summary>
    /// Builds the Graph client OneDriveClient talks through: the authorisation handler (bearer token, one renewal on
    /// 401) first, then compression, retry and redirect. With no authentication handler (the upload-session client)
    /// requests go out without a token.
    /// </summary>
    internal class GraphServiceClientFactory
    {
        private readonly ILogger _logger;

        public GraphServiceClientFactory(ILogger logger)
        {
            _logger = logger;
        }

        public GraphServiceClient Create(IOAuth2AuthenticationHandler authentication_handler)
        {
            var handlers = new List<System.Net.Http.DelegatingHandler>();

            if (authentication_handler is not null)
                handlers.Add(new AuthorisationHandler(_logger, authentication_handler));

            handlers.Add(new CompressionHandler());
            handlers.Add(new RetryHandler());
            handlers.Add(new RedirectHandler());

            var http_provider = new SimpleHttpProvider(GraphClientFactory.Create(handlers));

            // The token is set by the handler chain, so the client gets no authentication provider.
            return new GraphServiceClient(authenticationProvider: null, http_provider);
        }
    }
}
