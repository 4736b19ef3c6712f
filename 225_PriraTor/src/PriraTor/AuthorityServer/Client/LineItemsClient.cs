// Written for the build: see HttpClientOptions.cs. Its calls follow the authority server's line items routes
// (004 LineItemsController, api/v1/lineitems), whose answers come in the WebApiResult envelope.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.AuthorityServer.Contracts.Response;

namespace PriraTor.AuthorityServer.Client
{
    /// <summary>
    /// Line item grid profiles on the authority server; callers dispose it after use.
    /// </summary>
    public interface ILineItemsClient : IDisposable
    {
        Task<ApiResult<IEnumerable<GridProfile>>> GetAllGridProfilesAsync();
        Task<ApiResult<GridProfile>> GetGridProfileAsync(Guid profile_id);
        Task<ApiResult<GridProfile>> CreateGridProfileAsync(GridProfile grid_profile);
        Task<ApiResult<GridProfile>> UpdateGridProfileAsync(Guid profile_id, GridProfile grid_profile);
        Task<ApiResult<GridProfile>> DeleteGridProfileAsync(Guid profile_id, GridProfile grid_profile);
        /// <summary>
        /// Each date is added as a query parameter only when it is present.
        /// </summary>
        Task<ApiResult<IEnumerable<InputDocument>>> GetInputDocumentsAsync(Guid profile_id, DateTimeOffset? created_after, DateTimeOffset? modified_after);
        Task<ApiResult<InputDocument>> CreateInputDocumentAsync(Guid profile_id, InputDocument input_document);
        Task<ApiResult<InputDocument>> UpdateInputDocumentAsync(Guid profile_id, InputDocument input_document);
        Task<ApiResult<InputDocument>> DeleteInputDocumentAsync(Guid profile_id, InputDocument input_document);
        Task<ApiResult<IEnumerable<OutputDocument>>> GetOutputDocumentsAsync(Guid profile_id, DateTimeOffset? created_after, DateTimeOffset? modified_after);
        Task<ApiResult<OutputDocument>> CreateOutputDocumentAsync(Guid profile_id, OutputDocument output_document);
        Task<ApiResult<OutputDocument>> UpdateOutputDocumentAsync(Guid profile_id, OutputDocument output_document);
        Task<ApiResult<OutputDocument>> DeleteOutputDocumentAsync(Guid profile_id, OutputDocument output_document);
    }

    /// <summary>
    /// Every call goes through Envelope, so the WebApiResult wrapper is unwrapped and a refusal
    /// becomes a failed result. Grid profiles sit under one base route, with input and output
    /// documents beneath each profile.
    /// </summary>
    public class LineItemsClient : AuthorityServerClientBase, ILineItemsClient
    {
        /// <summary>
        /// Root of all routes in this client; profile ids and document routes are appended to it.
        /// </summary>
        private const string BASE = "api/v1/lineitems/profiles";

        public LineItemsClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }

        /// <summary>
        /// GET with no body.
        /// </summary>
        public Task<ApiResult<IEnumerable<GridProfile>>> GetAllGridProfilesAsync() => Envelope<IEnumerable<GridProfile>>(HttpMethod.Get, BASE);

        /// <summary>
        /// The Guid goes in its default hyphenated form.
        /// </summary>
        public Task<ApiResult<GridProfile>> GetGridProfileAsync(Guid profile_id) => Envelope<GridProfile>(HttpMethod.Get, $"{BASE}/{profile_id}");

        /// <summary>
        /// The profile is the POST body, and the envelope's result becomes Value.
        /// </summary>
        public Task<ApiResult<GridProfile>> CreateGridProfileAsync(GridProfile grid_profile) => Envelope<GridProfile>(HttpMethod.Post, BASE, grid_profile);

        /// <summary>
        /// The id in the route comes from the argument, not from the profile.
        /// </summary>
        public Task<ApiResult<GridProfile>> UpdateGridProfileAsync(Guid profile_id, GridProfile grid_profile) => Envelope<GridProfile>(HttpMethod.Put, $"{BASE}/{profile_id}", grid_profile);

        // The profile is named so callers can say which one went; the server needs only its id.
        public Task<ApiResult<GridProfile>> DeleteGridProfileAsync(Guid profile_id, GridProfile grid_profile) => Envelope<GridProfile>(HttpMethod.Delete, $"{BASE}/{profile_id}");

        /// <summary>
        /// Since appends either a query string or nothing.
        /// </summary>
        public Task<ApiResult<IEnumerable<InputDocument>>> GetInputDocumentsAsync(Guid profile_id, DateTimeOffset? created_after, DateTimeOffset? modified_after) =>
            Envelope<IEnumerable<InputDocument>>(HttpMethod.Get, $"{BASE}/{profile_id}/inputdocuments{Since(created_after, modified_after)}");

        /// <summary>
        /// POSTs to the profile's input document collection.
        /// </summary>
        public Task<ApiResult<InputDocument>> CreateInputDocumentAsync(Guid profile_id, InputDocument input_document) =>
            Envelope<InputDocument>(HttpMethod.Post, $"{BASE}/{profile_id}/inputdocuments", input_document);

        /// <summary>
        /// The document's Meta.Uid goes into the path as it stands. A null Meta or Uid leaves the
        /// path ending in "inputdocuments/".
        /// </summary>
        public Task<ApiResult<InputDocument>> UpdateInputDocumentAsync(Guid profile_id, InputDocument input_document) =>
            Envelope<InputDocument>(HttpMethod.Put, $"{BASE}/{profile_id}/inputdocuments/{input_document.Meta?.Uid}", input_document);

        /// <summary>
        /// Only the route is sent; the document itself is not part of the request.
        /// </summary>
        public Task<ApiResult<InputDocument>> DeleteInputDocumentAsync(Guid profile_id, InputDocument input_document) =>
            Envelope<InputDocument>(HttpMethod.Delete, $"{BASE}/{profile_id}/inputdocuments/{input_document.Meta?.Uid}");

        /// <summary>
        /// Same shape as the input document calls, but under outputdocuments.
        /// </summary>
        public Task<ApiResult<IEnumerable<OutputDocument>>> GetOutputDocumentsAsync(Guid profile_id, DateTimeOffset? created_after, DateTimeOffset? modified_after) =>
            Envelope<IEnumerable<OutputDocument>>(HttpMethod.Get, $"{BASE}/{profile_id}/outputdocuments{Since(created_after, modified_after)}");

        public Task<ApiResult<OutputDocument>> CreateOutputDocumentAsync(Guid profile_id, OutputDocument output_document) =>
            Envelope<OutputDocument>(HttpMethod.Post, $"{BASE}/{profile_id}/outputdocuments", output_document);

        /// <summary>
        /// The route uses the document's Meta.Uid, the same way as the input document update.
        /// </summary>
        public Task<ApiResult<OutputDocument>> UpdateOutputDocumentAsync(Guid profile_id, OutputDocument output_document) =>
            Envelope<OutputDocument>(HttpMethod.Put, $"{BASE}/{profile_id}/outputdocuments/{output_document.Meta?.Uid}", output_document);

        public Task<ApiResult<OutputDocument>> DeleteOutputDocumentAsync(Guid profile_id, OutputDocument output_document) =>
            Envelope<OutputDocument>(HttpMethod.Delete, $"{BASE}/{profile_id}/outputdocuments/{output_document.Meta?.Uid}");

        /// <summary>
        /// Each date that is given is written in round-trip "O" form, escaped, under a snake_case
        /// name. One date gives "?created_after=…"; both are joined with "&amp;"; neither gives an
        /// empty string, leaving the path unchanged.
        /// </summary>
        private static string Since(DateTimeOffset? created_after, DateTimeOffset? modified_after)
        {
            var parts = new List<string>();
            if (created_after is { } created)
                parts.Add("created_after=" + Uri.EscapeDataString(created.ToString("O")));
            if (modified_after is { } modified)
                parts.Add("modified_after=" + Uri.EscapeDataString(modified.ToString("O")));
            return parts.Count == 0 ? string.Empty : "?" + string.Join("&", parts);
        }

        /// <summary>
        /// A refusal in the envelope (ok false, e.g. a row version conflict) is an unsuccessful result with its message.
        /// </summary>
        private async Task<ApiResult<T>> Envelope<T>(HttpMethod method, string path, object? body = null)
        {
            // Any body, when given, goes out as JSON; the answer is read as the envelope around T.
            var result = await SendAsync<WebApiResult<T>>(method, path, body).ConfigureAwait(false);
            // Fails on a failed status, an empty body, or ok false. A failed status sets the HTTP
            // message, which wins. At HTTP success the envelope's message is used, so a 200
            // refusal keeps StatusCode 200 with the server's own text.
            if (!result.Success || result.Value is null || !result.Value.ok)
                return new ApiResult<T> { Success = false, StatusCode = result.StatusCode, ErrorMessage = result.ErrorMessage ?? result.Value?.ErrorMessage };
            // Value is the envelope's result, which can still be null when the server sends ok
            // true with no result.
            return new ApiResult<T> { Success = true, StatusCode = result.StatusCode, Value = result.Value.result };
        }
    }
}
