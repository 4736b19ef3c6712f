/*
 * Creates line-items clients, with an optional callback to adjust that client's factory options.
 */
using System;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Http;

namespace PriraTor.AuthorityServer.LineItems
{
	public interface ILineItemsClientFactory
	{
		ILineItemsClient CreateLineItemsClient(Action<AuthorityServerClientFactoryOptions>? configure = null);
	}
}
