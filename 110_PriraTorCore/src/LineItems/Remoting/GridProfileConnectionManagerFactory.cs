/*
 * Holds the logger, client factory, offline handler and warning handler once and creates a
 * GridProfileConnectionManager per profile id. Every manager it creates shares those same
 * instances and differs only in the profile it targets.
 */
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.LineItems;

namespace PriraTor.Core.LineItems.Remoting
{
    public class GridProfileConnectionManagerFactory
    {
        private readonly ILogger _logger;
        private readonly ILineItemsClientFactory _clientFactory;
        private readonly IServerOfflineHandler _offlineHandler;
        private readonly IGridProfileWarningHandler _warningHandler;

        public GridProfileConnectionManagerFactory(ILogger logger, ILineItemsClientFactory client_factory,
            IServerOfflineHandler offline_handler, IGridProfileWarningHandler warning_handler)
        {
            _logger = logger;
            _clientFactory = client_factory;
            _offlineHandler = offline_handler;
            _warningHandler = warning_handler;
        }

        /// <summary>
        /// Returns a new manager on each call, even for the same id, so managers never share
        /// Offline state.
        /// </summary>
        public GridProfileConnectionManager Create(Guid profile_id)
        {
            return new GridProfileConnectionManager(profile_id, _logger, _clientFactory, _offlineHandler, _warningHandler);
        }
    }
}
