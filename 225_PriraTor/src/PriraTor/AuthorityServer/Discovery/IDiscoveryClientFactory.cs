/*
 * Creates discovery clients; the optional callback adjusts per-client options, as
 * ConnectionManagerFactory does for timeout and retry.
 */
using System;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Http;
using PriraTor.AuthorityServer.Http.Resilience;
using PriraTor.AuthorityServer.LineItems;

namespace PriraTor.AuthorityServer.Discovery
{
	public interface IDiscoveryClientFactory
	{
		IDiscoveryClient CreateDiscoveryClient(Action<AuthorityServerClientFactoryOptions>? configure = null);
	}
}
