/*
 * Declares two small interfaces: one exposes authority server endpoint options, and one creates ID
 * counter clients with optionally configured factory options.
 */
using System;
using System.Net.Http;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.LineItems;

namespace PriraTor.AuthorityServer
{
	public interface IAuthorityServerEndpointOptionsAccessor
	{
		AuthorityServerEndpointOptions EndpointOptions { get; }
	}

	public interface IIdCounterClientFactory
	{
		IDCounterClient CreateIdCounterClient(Action<AuthorityServerClientFactoryOptions>? configure = null);
	}

}
