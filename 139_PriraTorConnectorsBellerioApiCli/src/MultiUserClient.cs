/*
 * Public entry point that wires one HttpClient into a JsonHttpClient and a ClientRequestInvoker,
 * then hands that invoker to request builders for credit notes, purchase invoices and suppliers. A
 * new builder is created on each property access, and all builders share the same invoker.
 */
using System;
using System.Net.Http;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser;

public sealed class MultiUserClient : IApiClient, IDisposable
{
    private readonly HttpClient _httpClient;
    private readonly JsonHttpClient _jsonHttpClient;
    private readonly ClientRequestInvoker _clientRequestInvoker;
    /// <summary>
    /// Makes repeated Dispose calls no-ops.
    /// </summary>
    private bool _isDisposed = false;

    public MultiUserClient(Uri base_url, ILogger logger, HttpClient http_client)
    {
        _httpClient = http_client;
        // Every request resolves under oauth2/. A base of .../api/ gives .../api/oauth2/, but a
        // base without the trailing slash, .../api, gives .../oauth2/.
        _jsonHttpClient = new JsonHttpClient(base_uri: new Uri(base_url, "oauth2/"),
                                             http_client: http_client,
                                             logger: logger);
        _clientRequestInvoker = new ClientRequestInvoker(_jsonHttpClient, logger);
    }

    public IReceiveCreditNotesRequestBuilder ReceiveCreditNotes
    {
        get
        {
            return new ReceiveCreditNotesRequestBuilder(_clientRequestInvoker);
        }
    }

    public IReceivePurchaseInvoicesRequestBuilder ReceivePurchaseInvoices
    {
        get
        {
            return new ReceivePurchaseInvoicesRequestBuilder(_clientRequestInvoker);
        }
    }

    public ISuppliersRequestBuilder Suppliers
    {
        get
        {
            return new SuppliersRequestBuilder(_clientRequestInvoker);
        }
    }

    private void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                // Disposes the HttpClient that was passed in, so the caller must not use it
                // afterwards.
                _httpClient.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
