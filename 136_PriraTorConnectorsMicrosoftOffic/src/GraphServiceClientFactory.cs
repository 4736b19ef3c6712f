/*
 * Builds a Graph client whose HTTP pipeline runs the supplied authorisation handler, then the
 * compression, retry, redirect and logging handlers, in list order. Authentication is done by that
 * handler, so the Graph client gets a provider that leaves requests untouched.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.MessagingHandlers;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    internal class GraphServiceClientFactory
    {
        private readonly ILogger _logger;

        public GraphServiceClientFactory(ILogger logger)
        {
            _logger = logger;
        }

        public GraphServiceClient Create(AuthorisationHandler authorisation_handler)
        {
            var http_client = GraphClientFactory.Create(
                new List<System.Net.Http.DelegatingHandler>
                {
                    authorisation_handler,
                    new CompressionHandler(),
                    new RetryHandler(),
                    new RedirectHandler(),
                    new LoggingHandler(_logger)
                });

            var http_provider = new SimpleHttpProvider(http_client);

            return new GraphServiceClient(new NullAuthenticationProvider(), http_provider);
        }
    }
}
