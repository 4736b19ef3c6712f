// Written for the build: see HttpClientOptions.cs. The other clients that the factory builds;
// each holds the configured connection and is disposed after use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.AuthorityServer.Contracts.Response;

namespace PriraTor.AuthorityServer.Client
{
    /// <summary>
    /// Fetches config profile updates and saves the files they name.
    /// </summary>
    public class ConfigProfileClient : AuthorityServerClientBase
    {
        public ConfigProfileClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }

        /// <summary>
        /// The request goes out as the POST body. A successful empty answer gives a null Value that
        /// still counts as success.
        /// </summary>
        public Task<ApiResult<IList<ConfigProfileUpdate>>> GetUpdatesAsync(ConfigProfileUpdateRequest request) =>
            SendAsync<IList<ConfigProfileUpdate>>(HttpMethod.Post, "api/v1/config/updates", request);

        /// <summary>
        /// Saves the file at the server-relative path (as the updates name it) to the target path.
        /// </summary>
        public Task<ApiResult> DownloadFileAsync(string source_path, string target_path) =>
            DownloadAsync(source_path.TrimStart('/'), target_path);
    }

    /// <summary>
    /// Reads all counters, or increments one and returns the counter the server answers with.
    /// </summary>
    public class IDCounterClient : AuthorityServerClientBase
    {
        public IDCounterClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }

        public Task<ApiResult<IList<IDCounter>>> GetAllCountersAsync() =>
            SendAsync<IList<IDCounter>>(HttpMethod.Get, "api/v1/counters");

        /// <summary>
        /// Not wrapped in an envelope, so the HTTP status alone decides success.
        /// </summary>
        public Task<ApiResult<IDCounter>> IncrementCounterAsync(IDCounterIncrementRequest request) =>
            SendAsync<IDCounter>(HttpMethod.Put, "api/v1/counters/increment", request);
    }

    /// <summary>
    /// All four licensing calls are POSTs. Three unwrap the WebApiResult envelope through
    /// SendEnvelopeAsync; Release reads an envelope that has no payload.
    /// </summary>
    public class LicensingClient : AuthorityServerClientBase
    {
        public LicensingClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }

        /// <summary>
        /// The server's envelope decides the outcome: a refusal (ok false) is an unsuccessful result with its message.
        /// </summary>
        public Task<ApiResult<LicenseKey>> GetFileAsync(LicensingGetFileRequest request) =>
            SendEnvelopeAsync<LicenseKey>(HttpMethod.Post, "api/v1/licensing/GetFile", request);

        public Task<ApiResult<ClientDetails>> GrabLicenseAsync(LicensingGrabRequest request) =>
            SendEnvelopeAsync<ClientDetails>(HttpMethod.Post, "api/v1/licensing/Grab", request);

        public Task<ApiResult<ClientDetails>> HeartbeatAsync(LicensingHeartbeatRequest request) =>
            SendEnvelopeAsync<ClientDetails>(HttpMethod.Post, "api/v1/licensing/Heartbeat", request);

        /// <summary>
        /// A refusal at HTTP success becomes an error carrying the server's message.
        /// </summary>
        public async Task<ApiResult> ReleaseLicenseAsync(LicensingReleaseRequest request)
        {
            var result = await SendAsync<WebApiResult>(HttpMethod.Post, "api/v1/licensing/Release", request).ConfigureAwait(false);
            // A successful answer with an empty body leaves Value null, which does not match here,
            // so it stays a success.
            if (result.Success && result.Value is { ok: false } refused)
                return ApiResult.Error(refused.ErrorMessage);
            // HTTP failures and accepted releases are returned as they stand.
            return result;
        }

        /// <summary>
        /// Three outcomes. A failed status keeps its status and message. A success with an empty
        /// body, or with ok false, fails with the envelope's message, which is null when the body
        /// was empty. Otherwise Value is the envelope's result.
        /// </summary>
        private async Task<ApiResult<T>> SendEnvelopeAsync<T>(HttpMethod method, string path, object body)
        {
            var result = await SendAsync<WebApiResult<T>>(method, path, body).ConfigureAwait(false);
            if (!result.Success)
                return new ApiResult<T> { Success = false, StatusCode = result.StatusCode, ErrorMessage = result.ErrorMessage };
            // Example: a 200 answer whose envelope says ok false gives Success false while
            // StatusCode stays 200, so the status alone does not show a refusal.
            if (result.Value is null || !result.Value.ok)
                return new ApiResult<T> { Success = false, StatusCode = result.StatusCode, ErrorMessage = result.Value?.ErrorMessage };
            return new ApiResult<T> { Success = true, StatusCode = result.StatusCode, Value = result.Value.result };
        }
    }

    /// <summary>
    /// Lock calls return the locks as the server answers them; release calls return status only.
    /// </summary>
    public class ResourceLockClient : AuthorityServerClientBase
    {
        public ResourceLockClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }

        public Task<ApiResult<ResourceLockData>> LockAsync(ResourceLockData claim) =>
            SendAsync<ResourceLockData>(HttpMethod.Post, "api/v1/locks/lock", claim);

        /// <summary>
        /// The claims are written as a JSON array, so a lazy sequence is enumerated while the
        /// request is serialized.
        /// </summary>
        public Task<ApiResult<IEnumerable<ResourceLockData>>> LockManyAsync(IEnumerable<ResourceLockData> claims) =>
            SendAsync<IEnumerable<ResourceLockData>>(HttpMethod.Post, "api/v1/locks/lock-many", claims);

        /// <summary>
        /// Same shape as LockManyAsync, but on its own route.
        /// </summary>
        public Task<ApiResult<IEnumerable<ResourceLockData>>> LockAllAsync(IEnumerable<ResourceLockData> claims) =>
            SendAsync<IEnumerable<ResourceLockData>>(HttpMethod.Post, "api/v1/locks/lock-all", claims);

        /// <summary>
        /// On success no answer body is read for releases.
        /// </summary>
        public Task<ApiResult> ReleaseAsync(ResourceLockData resource_lock) =>
            SendAsync(HttpMethod.Post, "api/v1/locks/release", resource_lock);

        public Task<ApiResult> ReleaseManyAsync(IEnumerable<ResourceLockData> resource_locks) =>
            SendAsync(HttpMethod.Post, "api/v1/locks/release-many", resource_locks);
    }

    /// <summary>
    /// Reads the server's description.
    /// </summary>
    public class ServerClient : AuthorityServerClientBase
    {
        public ServerClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }

        /// <summary>
        /// The server's description, from its licensing status.
        /// </summary>
        public async Task<ApiResult<ServerInfo>> GetServerInfoAsync()
        {
            var status = await SendAsync<LicensingStatus>(HttpMethod.Get, "api/v1/licensing/status").ConfigureAwait(false);
            // Success needs both an HTTP success and a Server in the status. A 200 with no Server
            // gives Success false with a null ErrorMessage, because the base sets a message only
            // on a failed status.
            return new ApiResult<ServerInfo>
            {
                Success = status.Success && status.Value?.Server != null,
                StatusCode = status.StatusCode,
                ErrorMessage = status.ErrorMessage,
                Value = status.Value?.Server,
            };
        }
    }

    /// <summary>
    /// Lists tables, downloads a table's rows as CSV, and replaces a table's rows.
    /// </summary>
    public class TableClient : AuthorityServerClientBase
    {
        public TableClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }

        public async Task<ApiResult<IEnumerable<TableMetadata>>> GetAllTablesAsync()
        {
            var result = await SendAsync<WebApiResult<IList<TableMetadata>>>(HttpMethod.Get, "api/v1/tables").ConfigureAwait(false);
            // If ok is true but the result is null, callers get an empty list, so a success always
            // carries a list. On failure the HTTP message wins; otherwise the envelope's message
            // is used.
            return result.Success && result.Value is { ok: true }
                ? ApiResult.Ok<IEnumerable<TableMetadata>>(result.Value.result ?? [])
                : ApiResult.Error<IEnumerable<TableMetadata>>(result.ErrorMessage ?? result.Value?.ErrorMessage);
        }

        /// <summary>The table's rows as the server's CSV, saved to the target path.</summary>
        public Task<ApiResult> DownloadTableToFileAsync(int table_id, string target_path) =>
            DownloadAsync($"api/v1/tables/{table_id}/csv", target_path);

        public async Task<ApiResult> UpdateWholeTableAsync(int table_id, IEnumerable<TableRow> rows)
        {
            // The rows are copied with ToList, so the sequence is enumerated once, here, before
            // sending.
            var result = await SendAsync<WebApiResult>(HttpMethod.Post, $"api/v1/tables/{table_id}/table", rows.ToList()).ConfigureAwait(false);
            // Only a refusal inside the envelope is turned into an error. HTTP failures and empty
            // bodies pass through unchanged.
            return result.Success && result.Value is { ok: false } refused ? ApiResult.Error(refused.ErrorMessage) : result;
        }
    }

    /// <summary>
    /// Checks and increments named throughput counters.
    /// </summary>
    public class ThroughputClient : AuthorityServerClientBase
    {
        public ThroughputClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }

        /// <summary>
        /// EscapeDataString keeps the name as one path segment; for example, a/b becomes a%2Fb. The
        /// check is a PUT with no body.
        /// </summary>
        public Task<ApiResult<ThroughputStatusResponse>> CheckCounterAsync(string counter_name) =>
            SendStatusAsync(HttpMethod.Put, $"api/v1/throughput/{Uri.EscapeDataString(counter_name)}", null);

        /// <summary>
        /// Same route as the check, but a POST that carries the payload.
        /// </summary>
        public Task<ApiResult<ThroughputStatusResponse>> IncrementCounterAsync(string counter_name, ThroughputStatus payload) =>
            SendStatusAsync(HttpMethod.Post, $"api/v1/throughput/{Uri.EscapeDataString(counter_name)}", payload);

        /// <summary>The server answers a refused count in the status itself (ok false).</summary>
        private async Task<ApiResult<ThroughputStatusResponse>> SendStatusAsync(HttpMethod method, string path, object? body)
        {
            var result = await SendAsync<ThroughputStatusResponse>(method, path, body).ConfigureAwait(false);
            // A refusal keeps the response in Value, so callers can still read its status fields,
            // and StatusCode stays the HTTP one.
            if (result.Success && result.Value is { ok: false } refused)
                return new ApiResult<ThroughputStatusResponse> { Success = false, StatusCode = result.StatusCode, ErrorMessage = refused.ErrorMessage, Value = refused };
            return result;
        }
    }
}
