// Written for the build: see HttpClientOptions.cs.
using System;
using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Client
{
    /// <summary>
    /// Line item grid profiles on the authority server; callers dispose it after use.
    /// </summary>
    public interface ILineItemsClient : IDisposable
    {
    }

    public class LineItemsClient : AuthorityServerClientBase, ILineItemsClient
    {
        public LineItemsClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }
    }
}
