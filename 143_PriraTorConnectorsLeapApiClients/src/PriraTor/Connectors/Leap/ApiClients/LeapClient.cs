/*
 * Exposes the remote API as one method per endpoint, each returning a ClientResult instead of
 * throwing. Every method runs its work inside InvokeAsync, which turns the exceptions it
 * recognises into a result status. The requests go through the JsonHttpClient built in the
 * constructor and released in Dispose. GetSessionInfoAsync is the exception to the HTTP pattern:
 * it sends no request and reads the firm, staff and user ids from the payload of the access token
 * the authentication handler supplies. Null arguments of the listing calls are simply left out of
 * the query string.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using PriraTor.Connectors.Leap.ApiClients.Models;

namespace PriraTor.Connectors.Leap.ApiClients;

/// <summary>
/// The calls the Leap connector (146) makes on the Leap API (written for the build: the client was not shipped; its
/// methods are those the connector calls, each sent through JsonHttpClient and answered as a ClientResult: a 401 or
/// 403 is Unauthorised, any other failure Error, a cancelled call Cancelled).
/// </summary>
public class LeapClient : IDisposable
{
    // Claims of the access token that name the session's firm, staff member and user.
    private const string FIRM_ID_CLAIM = "firmId";
    private const string STAFF_ID_CLAIM = "staffId";
    private const string USER_ID_CLAIM = "userId";

    /// <summary>
    /// Used only by InvokeAsync's last catch branch; the other failures are returned without
    /// logging.
    /// </summary>
    private readonly ILogger _logger;
    /// <summary>
    /// In this class the handler is only asked for a token by GetSessionInfoAsync; the HTTP calls
    /// do not touch it here.
    /// </summary>
    private readonly IAuthenticationHandler _authenticationHandler;
    private readonly JsonHttpClient _client;

    public LeapClient(Uri base_address, ILogger logger, IAuthenticationHandler authentication_handler, HttpClient http_client)
    {
        _logger = logger;
        _authenticationHandler = authentication_handler;
        // Every endpoint path below is relative and is sent through this JSON client.
        _client = new JsonHttpClient(base_address, logger, http_client);
    }

    /// <summary>
    /// The firm, staff member and user of the signed-in session, read from the claims of its access token.
    /// </summary>
    public Task<ClientResult<SessionInfo>> GetSessionInfoAsync(CancellationToken cancellationToken = default)
    {
        return InvokeAsync(async () =>
        {
            var token = await _authenticationHandler.GetTokenAsync(cancellationToken).ConfigureAwait(false);
            // A JWT has the form header.payload.signature, so parts[1] is the payload. A null
            // token, or one without a dot, fails the length check and throws.
            var parts = token?.Split('.');
            if (parts == null || parts.Length < 2)
                throw new InvalidOperationException("The access token is not a JSON web token");

            // The payload is base64url-decoded and parsed as JSON without checking the signature.
            // Malformed JSON throws a Newtonsoft JsonException, which InvokeAsync reports as
            // Error.
            var claims = JObject.Parse(Base64UrlEncoder.Decode(parts[1]));

            // Any one of the three claims being missing or not a GUID throws
            // InvalidOperationException, so no partial SessionInfo is ever returned.
            return new SessionInfo
            {
                FirmId = ReadGuidClaim(claims, FIRM_ID_CLAIM),
                StaffId = ReadGuidClaim(claims, STAFF_ID_CLAIM),
                UserId = ReadGuidClaim(claims, USER_ID_CLAIM),
            };
        });
    }

    /// <summary>
    /// The parameterless GET methods take no cancellation token, so once started they cannot be
    /// cancelled by the caller.
    /// </summary>
    public Task<ClientResult<List<TaxCode>>> TaxcodesGetAsync()
        => InvokeAsync(() => _client.GetAsync<List<TaxCode>>("taxcodes"));

    public Task<ClientResult<List<TaskCodeCostRecovery>>> TaskcodesCostRecoveryGetAsync()
        => InvokeAsync(() => _client.GetAsync<List<TaskCodeCostRecovery>>("taskcodes/costrecovery"));

    public Task<ClientResult<FirmStaffJson>> FirmStaffGetAsync()
        => InvokeAsync(() => _client.GetAsync<FirmStaffJson>("firm/staff"));

    /// <summary>
    /// The query object is sent as the POST body and the answer is read back as a list.
    /// </summary>
    public Task<ClientResult<List<MatterSearchItem>>> MattersSearchPostAsync(MatterSearchQuery query)
        => InvokeAsync(() => _client.PostAsync<MatterSearchQuery, List<MatterSearchItem>>("matters/search", query));

    public Task<ClientResult<List<CloudSearchCardDetails>>> CardsSearchPostAsync(AdvancedCardSearchQuery query)
        => InvokeAsync(() => _client.PostAsync<AdvancedCardSearchQuery, List<CloudSearchCardDetails>>("cards/search", query));

    public Task<ClientResult<CardListJson>> CardGetCardsAsync()
        => InvokeAsync(() => _client.GetAsync<CardListJson>("cards"));

    /// <summary>
    /// The fees of a matter; each argument left null is not sent.
    /// </summary>
    public Task<ClientResult<List<FeeItemModel>>> FeesGetAsync(string? matterId = null, string? staffId = null, DateTime? fromDate = null, DateTime? toDate = null, int? page = null, int? pageSize = null)
    {
        // The dates use the round-trip "o" format, which keeps fractional seconds and any offset.
        // Page values are plain integer text.
        var parameters = new FetchParameters
        {
            ["matterId"] = matterId,
            ["staffId"] = staffId,
            ["fromDate"] = fromDate?.ToString("o"),
            ["toDate"] = toDate?.ToString("o"),
            ["page"] = page?.ToString(),
            ["pageSize"] = pageSize?.ToString(),
        };

        return InvokeAsync(() => _client.GetAsync<List<FeeItemModel>>(parameters.AppendTo("fees")));
    }

    public Task<ClientResult<MattersReadMatter>> GetMatterByIdAsync(Guid matterId)
        => InvokeAsync(() => _client.GetAsync<MattersReadMatter>($"matters/{matterId}"));

    /// <summary>
    /// The matters of the firm; each argument left null is not sent.
    /// </summary>
    public Task<ClientResult<MatterListResponseNew>> MattersGetAsync(long? lastRowVersion = null, bool? showDeleted = null, int? page = null, int? pageSize = null)
    {
        var parameters = new FetchParameters
        {
            ["lastRowVersion"] = lastRowVersion?.ToString(),
            ["showDeleted"] = showDeleted?.ToString().ToLowerInvariant(),
            ["page"] = page?.ToString(),
            ["pageSize"] = pageSize?.ToString(),
        };

        return InvokeAsync(() => _client.GetAsync<MatterListResponseNew>(parameters.AppendTo("matters")));
    }

    public Task<ClientResult<List<MatterDocFoldersJson>>> MatterFoldersGetAsync(Guid matterId)
        => InvokeAsync(() => _client.GetAsync<List<MatterDocFoldersJson>>($"matters/{matterId}/folders"));

    public Task<ClientResult<List<MatterDocFoldersJson>>> MatterFoldersPostAsync(Guid matterId, List<MatterDocFoldersJson> folders)
        => InvokeAsync(() => _client.PostAsync<List<MatterDocFoldersJson>, List<MatterDocFoldersJson>>($"matters/{matterId}/folders", folders));

    /// <summary>
    /// folderId is an arbitrary string and is escaped before going into the path. matterId is a
    /// GUID, whose default text format needs no escaping.
    /// </summary>
    public Task<ClientResult<SuccessResponseModel>> MatterFoldersAddDocumentsPostAsync(Guid matterId, string folderId, AddDocumentsRequest request)
        => InvokeAsync(() => _client.PostAsync<AddDocumentsRequest, SuccessResponseModel>($"matters/{matterId}/folders/{Uri.EscapeDataString(folderId)}/documents", request));

    /// <summary>
    /// Creates the document and sends its file in one multipart request: the model as JSON in the "document" part,
    /// the file in the "file" part.
    /// </summary>
    public Task<ClientResult<CreateCardDocumentResponse>> DocumentsPostAsync(DocumentCreate document, string documentPath)
    {
        return InvokeAsync(async () =>
        {
            // The file is opened inside the lambda, so a missing file throws an IOException that
            // InvokeAsync reports as Error. Both the file stream and the content are disposed only
            // after the request has finished.
            using var file = File.OpenRead(documentPath);
            using var content = new MultipartFormDataContent();
            // The model is serialised with Newtonsoft's default settings as a UTF-8 JSON part
            // named "document".
            content.Add(new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(document), System.Text.Encoding.UTF8, "application/json"), "document");

            var file_content = new StreamContent(file);
            file_content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            // The third argument sets the file name in the part's Content-Disposition header; only
            // the name is sent, not the local directory.
            content.Add(file_content, "file", Path.GetFileName(documentPath));

            return await _client.PostAsync<CreateCardDocumentResponse>("documents", content).ConfigureAwait(false);
        });
    }

    public Task<ClientResult<SuccessResponseModel>> TaskPostAsync(DiaryTaskRequest request)
        => InvokeAsync(() => _client.PostAsync<DiaryTaskRequest, SuccessResponseModel>("tasks", request));

    public Task<ClientResult<CostRecoveryReadModel>> CostRecoveryPostAsync(CostRecoveryCreateModel request)
        => InvokeAsync(() => _client.PostAsync<CostRecoveryCreateModel, CostRecoveryReadModel>("costrecovery", request));

    /// <summary>
    /// Value&lt;string&gt; gives null for a missing claim, and Guid.TryParse fails on null, so a
    /// missing claim and a malformed claim throw the same error.
    /// </summary>
    private static Guid ReadGuidClaim(JObject claims, string name)
    {
        var value = claims.Value<string>(name);
        if (!Guid.TryParse(value, out var id))
            throw new InvalidOperationException($"The access token has no valid '{name}' claim");

        return id;
    }

    /// <summary>
    /// The order of the catch clauses matters: the filtered ApiException clause must come before
    /// the general one. OperationCanceledException also covers HttpClient timeouts, so a timeout is
    /// reported as Cancelled. Exception types not listed here, such as FormatException, are not
    /// caught and reach the caller.
    /// </summary>
    private async Task<ClientResult<T>> InvokeAsync<T>(Func<Task<T>> call)
    {
        try
        {
            return ClientResult<T>.Ok(await call().ConfigureAwait(false));
        }
        catch (ApiException ex) when (ex.StatusCode is HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden)
        {
            return ClientResult<T>.Failure(ResultStatus.Unauthorised, ex.Message, ex.Error);
        }
        catch (ApiException ex)
        {
            return ClientResult<T>.Failure(ResultStatus.Error, ex.Message, ex.Error);
        }
        catch (OperationCanceledException)
        {
            // A cancelled call carries no message.
            return ClientResult<T>.Failure(ResultStatus.Cancelled, null);
        }
        catch (Exception ex) when (ex is HttpRequestException or IOException or InvalidOperationException or Newtonsoft.Json.JsonException)
        {
            _logger.LogWarning(ex, "Leap API call failed");
            return ClientResult<T>.Failure(ResultStatus.Error, ex.Message);
        }
    }

    /// <summary>
    /// Only the JSON client is disposed; the authentication handler passed to the constructor is
    /// left to its owner.
    /// </summary>
    public void Dispose()
    {
        _client.Dispose();
    }
}
