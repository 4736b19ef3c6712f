/*
 * Roots every request under EINVOICING/ beneath the given base URL and exposes request builders
 * for credit notes, purchase invoices and suppliers. All builders share one ClientRequestInvoker
 * and JsonHttpClient, so each property access only allocates a fresh builder.
 */
using System;
using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser
{
    public sealed class SingleUserClient : IApiClient, IDisposable
    {
        /// <summary>
        /// The HttpClient passed in is disposed along with this client, so the caller should not
        /// reuse it afterwards.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly JsonHttpClient _jsonHttpClient;
        private readonly ClientRequestInvoker _clientRequestInvoker;

        private bool _isDisposed;

        public SingleUserClient(Uri base_url, ILogger logger, HttpClient http_client)
        {
            _httpClient     = http_client;
            // The segment resolves relatively. A base ending in /api/ gives /api/EINVOICING/, but
            // /api without a slash gives /EINVOICING/. The trailing slash keeps later paths
            // beneath EINVOICING.
            _jsonHttpClient = new JsonHttpClient(new Uri(base_url, "EINVOICING/"), http_client, logger);

            _clientRequestInvoker = new ClientRequestInvoker(_jsonHttpClient, logger);
        }

        #region Client Structure

        // ../receiveCreditNote/?download=1
        public IReceiveCreditNotesRequestBuilder ReceiveCreditNotes => new ReceiveCreditNotesRequestBuilder(_clientRequestInvoker);

        // ../Purchase/?download=1
        public IReceivePurchaseInvoicesRequestBuilder ReceivePurchaseInvoices => new ReceivePurchaseInvoicesRequestBuilder(_clientRequestInvoker);

        // ../Suppliers
        public ISuppliersRequestBuilder Suppliers => new SuppliersRequestBuilder(_clientRequestInvoker);

        #endregion

        private void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call a no-op.
            if (!_isDisposed)
            {
                if (disposing)
                    _httpClient.Dispose();

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method.
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
