/*
 * Fetches pages and a page's metadata definitions from the service. GetPages goes through the
 * generated API client, maps each summary to a Page and wraps any SwaggerException in
 * PriraTorApiException. GetMetadataDefinitions builds its request by hand, adds the impersonation
 * and key headers itself, and deserializes the body with the definition converter. Both send on
 * the base class's HttpClient, so a handler given to the constructor carries every request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.API;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Pages;

public class PageClient : Client
{
    private readonly string _endpoint;
    private readonly string _impersonation;
    private readonly string _key;
    private readonly ILogger _logger;

    public PageClient(string endpoint, string key = null, string impersonation = null, ILogger logger = null,
        HttpMessageHandler handler = null) : base(handler)
    {
        _endpoint = endpoint;
        _key = key;
        _impersonation = impersonation;

        // A missing logger becomes the no-op logger, so the debug and error calls below never need
        // a null check.
        _logger = logger ?? NullLogger.Instance;
    }

    protected override ILogger Logger => _logger;

    public async Task<IEnumerable<Page>> GetPages(CancellationToken ct = default)
    {
        _logger.LogDebug("Requesting pages for current user");

        SwaggerResponse<ObservableCollection<PageSummary>> response;
        try
        {
            // Here the key and impersonation go through ApiConfiguration, not through the header
            // helpers that GetMetadataDefinitions uses.
            var client = new API.PageClient(new ApiConfiguration(_endpoint)
            {
                Key = _key,
                Impersonate = _impersonation,
            }, HttpClient);
            response = await client.GetPagesAsync(ct)
                .ConfigureAwait(false);
        }
        catch (SwaggerException e)
        {
            _logger.LogError(e, "Request was unsuccessful");
            throw new PriraTorApiException(e);
        }

        // Only Id, Name and Type are kept. ToList maps eagerly, so enumerating the result again
        // does not repeat the work.
        var pages = response.Result.Select<PageSummary, Page>(model => new()
        {
            Id = model.Id,
            Name = model.Name,
            Type = model.Type,
        }).ToList();
        return pages;
    }

    /// <summary>The page's metadata definitions (the forms dispatcher calls it without a token).</summary>
    public Task<IEnumerable<MetadataDefinitionModel>> GetMetadataDefinitions(string pageId) =>
        GetMetadataDefinitions(pageId, CancellationToken.None);

    public async Task<IEnumerable<MetadataDefinitionModel>> GetMetadataDefinitions(string pageId, CancellationToken ct)
    {
        _logger.LogDebug($"Requesting Metadata definition for page {pageId}");
        var uriBuilder = new UriBuilder(_endpoint);
        try
        {
            // Any trailing slash on the base path is dropped before the route is appended, so a
            // path of /base/ or /base both give /base/api/pages/42/fields/metadata.
            uriBuilder.Path = uriBuilder.Path.TrimEnd('/') + $"/api/pages/{pageId}/fields/metadata";

            HttpResponseMessage response;
            using (var message = new HttpRequestMessage(HttpMethod.Get, uriBuilder.Uri))
            {
                if (_impersonation != null)
                {
                    addImpersonation(message);
                }

                if (_key != null)
                {
                    addAuthKey(message);
                }

                response = await HttpClient.SendAsync(message, ct)
                    .ConfigureAwait(false);
            }

            // A non-success status code throws here, so only a successful body reaches the
            // deserializer.
            response.EnsureSuccessStatusCode();
            var content = await response.Content.ReadAsStringAsync();

            // The converter handles each element because the abstract base type cannot be created
            // by default; a body of null gives null.
            var definitions = JsonConvert.DeserializeObject<MetadataDefinitionModel[]>(
                content, new MetadataDefinitionModelConverter());

            return definitions;
        }
        catch (Exception e)
        {
            // Any failure, including the status check and cancellation, is logged and then
            // rethrown unchanged with its stack.
            _logger.LogError(e, "Request was unsuccessful");
            throw;
        }
    }

    private void addImpersonation(HttpRequestMessage message)
    {
        var impersonation = _impersonation;
        if (string.IsNullOrEmpty(impersonation))
        {
            return;
        }

        _logger.LogDebug("Impersonation value provided: {0}", impersonation);
        message.Headers.Add("X-NORVETRA-Impersonate", impersonation);
    }

    private void addAuthKey(HttpRequestMessage message)
    {
        var key = _key;
        if (key == null)
        {
            return;
        }

        _logger.LogDebug("API key provided");
        // Sends Authorization: Key followed by the key; the debug log records only that a key
        // exists.
        message.Headers.Authorization = new("Key", key);
    }
}
