// Missing from the shipped part: the PriraTor (routing) server service that 089 registers for
// IPriraTorServerService. Instances and pools are kept in the site's settings file (SettingsModel
// PriraTorServer / PriraTorServerPool, hence "legacy"); routes, import queues and document queues are the
// routing server's web API (163's contracts): GET api/routes, POST api/routes/{uid}/import (multipart "file"
// parts), and the document queues through 130's DocumentQueuesClient.
using System.IO.Abstractions;
using System.Net.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using PriraTor.Server.Api.Client;
using PriraTor.Server.Api.Contracts.Requests;
using PriraTor.Server.Api.Contracts.Responses;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Shared.OAuth;
using PriraTor.WebApps.Common.OAuth;
using PriraTor.WebApps.Integrations.PriraTor.Authentication;
using Stored = PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.PriraTor;

namespace PriraTor.WebApps.Integrations.PriraTor;

/// <summary>
/// Keeps routing-server instances and pools as lists in the cached settings and talks to an
/// instance's server over HTTP. The settings methods change those lists in place and then save
/// them, converting between stored and API shapes through the map overloads. Each server method
/// first resolves an id to an enabled instance. It then builds a client whose handler adds that
/// instance's authentication and can skip certificate checks, and calls the route or queue
/// endpoint. The overloads that take an address do the same for a server given directly. Uploads
/// open every file before sending and dispose all the streams in finally.
/// </summary>
public class LegacyPriraTorServerService : IPriraTorServerService
{
    private readonly SettingsManager _settingsManager;
    private readonly IAuthenticationHandlerFactory _authenticationHandlerFactory;
    private readonly ILogger<LegacyPriraTorServerService> _logger;

    public LegacyPriraTorServerService(SettingsManager settingsManager, IAuthenticationHandlerFactory authenticationHandlerFactory,
        ILogger<LegacyPriraTorServerService> logger)
    {
        _settingsManager = settingsManager;
        _authenticationHandlerFactory = authenticationHandlerFactory;
        _logger = logger;
    }

    #region Instances and pools (settings)

    /// <summary>
    /// Maps every instance, disabled ones included, into a new list of copies. Later edits to the
    /// settings leave the returned list as it was.
    /// </summary>
    public IEnumerable<Instance> GetInstances() => _settingsManager.Cached.PriraTorServer.Select(map).ToList();

    /// <summary>
    /// Returns null rather than throwing when no instance has the id; the first match wins.
    /// </summary>
    public Task<Instance> GetInstance(Guid id) =>
        Task.FromResult(_settingsManager.Cached.PriraTorServer.Where(i => i.Id == id).Select(map).FirstOrDefault());

    /// <summary>
    /// Lists disabled pools too, unlike GetPool.
    /// </summary>
    public Task<IEnumerable<Pool>> GetPools(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<Pool>>(_settingsManager.Cached.PriraTorServerPool.Select(map).ToList());

    /// <summary>A disabled pool takes no uploads, so it is not found.</summary>
    public Task<Pool> GetPool(Guid id, CancellationToken cancellationToken = default) =>
        Task.FromResult(_settingsManager.Cached.PriraTorServerPool.Where(p => p.Id == id && p.Enabled).Select(map).FirstOrDefault());

    /// <summary>
    /// Also strips the id from every pool's members, so no pool keeps pointing at a removed
    /// instance. An unknown id removes nothing, but the settings are still saved.
    /// </summary>
    public async Task RemoveInstance(Guid id)
    {
        _settingsManager.Cached.PriraTorServer.RemoveAll(i => i.Id == id);
        foreach (var pool in _settingsManager.Cached.PriraTorServerPool)
            pool.Members.Remove(id);
        // Saved once, after both the instance list and every pool have been changed.
        await _settingsManager.Save(true);
    }

    public async Task UpdateInstance(Guid id, Instance instance)
    {
        // Unlike GetInstance, an unknown id throws KeyNotFoundException here. The stored Id is
        // never changed, so the Id on the given instance is ignored.
        var stored = _settingsManager.Cached.PriraTorServer.FirstOrDefault(i => i.Id == id)
                     ?? throw new KeyNotFoundException($"No PriraTor server instance {id}");
        stored.Name = instance.Name;
        stored.Endpoint = instance.Endpoint;
        stored.Disabled = instance.Disabled;
        stored.IgnoreSslErrors = instance.IgnoreSslErrors;
        stored.Authentication = map(instance.Authentication);
        await _settingsManager.Save(true);
    }

    public async Task<Guid> CreateInstance(Instance instance)
    {
        // A new Guid is always assigned and any Id on the given instance is ignored. The caller
        // learns the new id only from the return value.
        var id = Guid.NewGuid();
        _settingsManager.Cached.PriraTorServer.Add(new Stored.PriraTorServerInstance
        {
            Id = id,
            Name = instance.Name,
            Endpoint = instance.Endpoint,
            Disabled = instance.Disabled,
            IgnoreSslErrors = instance.IgnoreSslErrors,
            Authentication = map(instance.Authentication)
        });
        await _settingsManager.Save(true);
        return id;
    }

    /// <summary>
    /// Stored to API: API-key and client-credentials OAuth authentication carry over. Any other
    /// stored kind, including OAuth with other options, or null, reads as NoAuthentication.
    /// </summary>
    private static Instance map(Stored.PriraTorServerInstance stored) => new()
    {
        Id = stored.Id,
        Name = stored.Name,
        Endpoint = stored.Endpoint,
        Disabled = stored.Disabled,
        IgnoreSslErrors = stored.IgnoreSslErrors,
        Authentication = stored.Authentication switch
        {
            Stored.ApiKeyPriraTorServerAuthentication a => new ApiKeyAuthentication { ApiKey = a.ApiKey },
            Stored.OAuthPriraTorServerAuthentication { Options: ClientCredentialsAuthenticationSettings o } => new OAuthAuthentication
            {
                Options = new ClientCredentialsOAuthOptions
                {
                    Endpoint = o.Endpoint, ClientId = o.ClientId, ClientSecret = o.ClientSecret, IgnoreSslCertificateErrors = o.IgnoreSslCertificateErrors
                }
            },
            _ => new NoAuthentication()
        }
    };

    /// <summary>
    /// The reverse mapping with the same fallback, so saving an instance whose OAuth options are
    /// not client credentials stores no authentication.
    /// </summary>
    private static Stored.PriraTorServerAuthentication map(AuthenticationBase authentication) => authentication switch
    {
        ApiKeyAuthentication a => new Stored.ApiKeyPriraTorServerAuthentication { ApiKey = a.ApiKey },
        OAuthAuthentication { Options: ClientCredentialsOAuthOptions o } => new Stored.OAuthPriraTorServerAuthentication
        {
            Options = new ClientCredentialsAuthenticationSettings
            {
                Endpoint = o.Endpoint, ClientId = o.ClientId, ClientSecret = o.ClientSecret, IgnoreSslCertificateErrors = o.IgnoreSslCertificateErrors
            }
        },
        _ => new Stored.NoPriraTorServerAuthentication()
    };

    /// <summary>
    /// Members are copied into a new list, so editing the returned list leaves the stored pool
    /// unchanged.
    /// </summary>
    private static Pool map(PriraTorServerPool pool) => new()
    {
        Id = pool.Id, Name = pool.Name, Description = pool.Description, Members = pool.Members.ToList()
    };

    #endregion

    #region Routing server API

    /// <summary>
    /// The shared gate for every server call that takes an id. An unknown id throws
    /// KeyNotFoundException and a disabled instance throws InvalidOperationException, both before
    /// any request is made.
    /// </summary>
    private async Task<Instance> enabledInstance(Guid id)
    {
        var instance = await GetInstance(id) ?? throw new KeyNotFoundException($"No PriraTor server instance {id}");
        if (instance.Disabled)
            throw new InvalidOperationException($"PriraTor server instance {instance.Name} is disabled");
        return instance;
    }

    /// <summary>
    /// Each client gets a new inner handler, and when ignoreSslErrors is set its certificate check
    /// accepts every certificate. The authenticating handler wraps it, so every request passes
    /// through authentication before reaching the network.
    /// </summary>
    private HttpMessageHandler handler(bool ignoreSslErrors, AuthenticationBase authentication)
    {
        var inner = new HttpClientHandler();
        if (ignoreSslErrors)
            inner.ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator;
        return new AuthenticatingMessageHandler(_authenticationHandlerFactory.For(authentication), inner);
    }

    /// <summary>
    /// The base address always ends in exactly one slash, so relative paths are appended instead of
    /// replacing the last segment. For example, host/app and host/app// both become host/app/, and
    /// api/routes then resolves to host/app/api/routes.
    /// </summary>
    private HttpClient client(Uri address, bool ignoreSslErrors, AuthenticationBase authentication) =>
        new(handler(ignoreSslErrors, authentication)) { BaseAddress = new Uri(address.ToString().TrimEnd('/') + "/") };

    private static async Task ensureSuccess(HttpResponseMessage response)
    {
        if (response.IsSuccessStatusCode) return;
        var body = await response.Content.ReadAsStringAsync();
        string message = null;
        // Uses the ApiError message when the body parses as one. A body that is not JSON is
        // ignored, and the message falls back to the status code and reason, for example "404 Not
        // Found".
        try { message = JsonConvert.DeserializeObject<ApiError>(body)?.Message; } catch (JsonException) { }
        throw new HttpRequestException(message ?? $"{(int)response.StatusCode} {response.ReasonPhrase}", null, response.StatusCode);
    }

    public async Task<IEnumerable<Route>> GetRoutes(Guid instanceId, CancellationToken cancellationToken)
    {
        var instance = await enabledInstance(instanceId);
        return await GetRoutes(new Uri(instance.Endpoint), instance.IgnoreSslErrors, cancellationToken, instance.Authentication);
    }

    /// <summary>
    /// Takes the address directly, so no instance lookup and no disabled check apply on this path.
    /// </summary>
    public async Task<IEnumerable<Route>> GetRoutes(Uri address, bool ignoreSslErrors = false, CancellationToken cancellationToken = default,
        AuthenticationBase authentication = null)
    {
        using var http = client(address, ignoreSslErrors, authentication);
        using var response = await http.GetAsync("api/routes", cancellationToken);
        await ensureSuccess(response);
        var routes = JsonConvert.DeserializeObject<RouteListResponse>(await response.Content.ReadAsStringAsync(cancellationToken));
        // Each Uid string is parsed as a Guid; one Uid that is not a Guid throws FormatException
        // and fails the whole listing.
        return routes.Value.Select(r => new Route { Id = Guid.Parse(r.Uid), Name = r.Name }).ToList();
    }

    public async Task UploadToRoute(Guid instanceId, Guid routeId, IFileInfo[] files, CancellationToken cancellationToken)
    {
        var instance = await enabledInstance(instanceId);
        using var http = client(new Uri(instance.Endpoint), instance.IgnoreSslErrors, instance.Authentication);
        using var content = new MultipartFormDataContent();
        // Streams are kept in a list so the finally block can dispose every one of them once the
        // post ends, whatever its outcome.
        var streams = files.Select(f => f.OpenRead()).ToList();
        try
        {
            // Each file becomes a part named "file" carrying its own file name, in the order
            // given; the index pairs each stream with its file.
            for (var i = 0; i < files.Length; i++)
                content.Add(new StreamContent(streams[i]), "file", files[i].Name);

            _logger.LogDebug("Uploading {count} files to route {routeId} on {endpoint}", files.Length, routeId, instance.Endpoint);
            using var response = await http.PostAsync($"api/routes/{routeId}/import", content, cancellationToken);
            await ensureSuccess(response);
        }
        finally
        {
            streams.ForEach(s => s.Dispose());
        }
    }

    /// <summary>
    /// Uses the same slash normalising and authenticating handler as the HTTP client, handed to the
    /// document queues client along with this service's logger.
    /// </summary>
    private DocumentQueuesClient queues(Uri address, bool ignoreSslErrors, AuthenticationBase authentication) =>
        new(new Uri(address.ToString().TrimEnd('/') + "/"), handler(ignoreSslErrors, authentication), _logger);

    /// <summary>
    /// Keeps only each queue's Id and Name.
    /// </summary>
    public async Task<IEnumerable<DocumentQueue>> GetQueues(Uri address, bool ignoreSslErrors = false, CancellationToken cancellationToken = default,
        AuthenticationBase authentication = null) =>
        (await queues(address, ignoreSslErrors, authentication).GetQueueListAsync(cancellationToken))
        .Select(q => new DocumentQueue { Id = q.Id, Name = q.Name }).ToList();

    public async Task<IEnumerable<DocumentQueue>> GetQueues(Guid instanceId, CancellationToken cancellationToken)
    {
        var instance = await enabledInstance(instanceId);
        return await GetQueues(new Uri(instance.Endpoint), instance.IgnoreSslErrors, cancellationToken, instance.Authentication);
    }

    /// <summary>
    /// All the files become one queue item; its subject is the given name, else the first file's name.
    /// </summary>
    public async Task UploadToDocumentQueue(Guid instanceId, Guid documentQueueId, IFileInfo[] files, CancellationToken cancellationToken,
        string subjectName = null)
    {
        var instance = await enabledInstance(instanceId);
        // Every file is opened here and paired with its name. The finally block disposes the
        // streams after the item request ends, whether it succeeds or throws.
        var streams = files.Select(f => new UploadFile(f.Name, f.OpenRead())).ToList();
        try
        {
            // The subject falls back from the given name, to the first file's name, to an empty
            // string when there are no files.
            await queues(new Uri(instance.Endpoint), instance.IgnoreSslErrors, instance.Authentication).CreateItemAsync(documentQueueId,
                new CreateDocumentQueueItemRequest { Subject = subjectName ?? files.FirstOrDefault()?.Name ?? string.Empty },
                streams, cancellationToken);
        }
        finally
        {
            streams.ForEach(s => s.Stream.Dispose());
        }
    }

    #endregion
}
