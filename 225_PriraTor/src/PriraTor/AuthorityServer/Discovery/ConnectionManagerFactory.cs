/*
 * Builds one ConnectionManager per profile set. It asks the client factory for a discovery client,
 * wraps that client in a DiscoveryProfileSetClient bound to the set UID, and pairs it with the
 * shared warning handler.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Discovery
{
	public class ConnectionManagerFactory
	{
		private readonly ILogger _logger;
		private readonly IDiscoveryClientFactory _clientFactory;
		private readonly IServerOfflineHandler _offlineHandler;
		private readonly IWarningHandler _warningHandler;

		public ConnectionManagerFactory(ILogger logger, IDiscoveryClientFactory client_factory, IServerOfflineHandler offline_handler, IWarningHandler warning_handler)
		{
			_logger = logger;
			_clientFactory = client_factory;
			_offlineHandler = offline_handler;
			_warningHandler = warning_handler;
		}

		private IDiscoveryProfileSetClient CreateClientWithOfflineRetry(Guid profile_set_uid)
		{
			var client = _clientFactory.CreateDiscoveryClient(options =>
			{
				// With the no-retry singleton as the offline handler, the client keeps the
				// factory's default options. Any other handler gets a 100-second timeout and a
				// retry strategy that consults that handler.
				if (!ReferenceEquals(_offlineHandler, ServerOfflineNoRetryHandler.Instance))
				{
					options.RequestTimeout = TimeSpan.FromSeconds(100);
					options.RetryStrategy = new Http.Resilience.ServerOfflineRetryStrategy(_offlineHandler);
				}
			});

			return new DiscoveryProfileSetClient(profile_set_uid, client);
		}

		public ConnectionManager Create(Guid profile_set_uid) => new ConnectionManager(CreateClientWithOfflineRetry(profile_set_uid), _warningHandler);
	}
}
