/*
 * A REST client for an ECM service that turns each operation into a relative request under the
 * "rest/" path and wraps the outcome in a ClientResult. Every public method runs its body through
 * ClientCall, so exceptions from HTTP, JSON, file IO or ThrowErrorIfNotSuccessful come back as
 * Cancel or Error results rather than escaping. List queries share GetLimit for the row count and
 * BuildUrlPath for the query string, with empty filters dropped. Downloads chain record, then
 * attachments, then the first attachment's stream written to disk, while uploads send a two-part
 * form of JSON metadata and file bytes. The only state kept across calls is the default row limit
 * and the pagination flag from the constructor.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Integrations.Authentication.Abstractions;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.InterfaceApi;
using PriraTor.Connectors.Sdk.Core.Connector;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library;

public partial class AltusEcmClient : JsonHttpClient, IAltusEcmClient
{
    /// <summary>
    /// Default row limit that GetLimit falls back to when a caller passes no positive limit; zero
    /// or less means no limit parameter is sent.
    /// </summary>
    internal int _maxResults;
    internal bool _paginated;

    public AltusEcmClient(
        Uri base_url,
        ILogger logger,
        IAuthenticationHandler authentication_handler,
        int max_results = 0,
        bool paginated = false) : base(new Uri(base_url, "rest/"), logger, authentication_handler)
    {
        // Added to the shared serialiser settings, so it takes part in the error-body parse in
        // ThrowErrorIfNotSuccessful and the metadata serialisation in PrepareUpload.
        _serialiserSettings.Converters.Add(new MessageHolderConverter());
        _maxResults = max_results;
        _paginated = paginated;
    }

    #region Exception Handling Extension Methods

    /// <summary>
    /// Maps a caught exception to a non-generic result: cancellation becomes a Cancel result with
    /// no log entry, and anything else is logged as a warning and becomes an Error carrying the
    /// exception message.
    /// </summary>
    private Task<ClientResult> ProcessException(Exception ex, ParamsAction func)
    {
        return ex switch
        {
            OperationCanceledException operationCanceledException => Task.FromResult(ClientResult.Cancel(
                operationCanceledException.Message)),
            _ => ProcessExceptionDefault()
        };

        Task<ClientResult> ProcessExceptionDefault()
        {
            _logger.LogWarning(ex, ex.ToString());
            return Task.FromResult(ClientResult.Error(ex.Message));
        }
    }

    /// <summary>
    /// Same mapping as the non-generic overload, producing a typed result so callers keep their
    /// TResult.
    /// </summary>
    private Task<ClientResult<TResult>> ProcessException<TResult>(Exception ex, ParamsAction<TResult> func)
    {
        return ex switch
        {
            OperationCanceledException operationCanceledException => Task.FromResult(
                ClientResult<TResult>.Cancel(operationCanceledException.Message)),
            _ => ProcessExceptionDefault()
        };

        Task<ClientResult<TResult>> ProcessExceptionDefault()
        {
            _logger.LogWarning(ex, ex.ToString());
            return Task.FromResult(ClientResult<TResult>.Error(ex.Message));
        }
    }

    /// <summary>
    /// Runs one operation and converts any exception it throws into a result, which lets the public
    /// methods return ClientResult values instead of throwing.
    /// </summary>
    private async Task<ClientResult<TResult>> ClientCall<TResult>(ParamsAction<TResult> func)
    {
        try
        {
            return await func().ConfigureAwait(false);
        }
        catch (AggregateException e)
        {
            // Flatten collapses nested aggregates, and InnerException then gives the first wrapped
            // exception, so a cancellation hidden inside an AggregateException still maps to
            // Cancel rather than Error.
            var exception = e.Flatten().InnerException;
            return await ProcessException(exception!, func).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            return await ProcessException(ex, func).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Non-generic twin of the typed ClientCall with the same unwrapping of AggregateException.
    /// </summary>
    private async Task<ClientResult> ClientCall(ParamsAction func)
    {
        try
        {
            return await func().ConfigureAwait(false);
        }
        catch (AggregateException ex)
        {
            var exception = ex.Flatten().InnerException;
            return await ProcessException(exception!, func).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            return await ProcessException(ex, func).ConfigureAwait(false);
        }
    }
    #endregion

    /// <summary>
    /// On a non-success status the body is read, parsed into an error model and attached to the
    /// thrown ApiException; inside a ClientCall that exception becomes an Error result holding its
    /// message.
    /// </summary>
    public override async Task ThrowErrorIfNotSuccessful(HttpResponseMessage response, CancellationToken cancellation_token = default)
    {
        if (response.IsSuccessStatusCode)
            return;

        // The body is read under the cancellation token, so a cancelled read surfaces as
        // OperationCanceledException and maps to a Cancel result.
        var content = await CancellationWrapper(response.Content.ReadAsStringAsync(), cancellation_token).ConfigureAwait(false);
        object? exception_model = null;
        // A 401 body is parsed by DeserialiseUnauthorisedResponse, while every other status is
        // parsed as an IMessageHolder; if the body is not valid JSON the deserialiser throws
        // first, and that exception replaces the ApiException.
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            exception_model = DeserialiseUnauthorisedResponse(content);
        }
        else
        {
            exception_model = JsonConvert.DeserializeObject<Models.IMessageHolder>(content, _serialiserSettings);
        }

        var log_message =
            $"{nameof(JsonHttpClient)}: Request was unsuccessful. StatusCode={response.StatusCode} Content='{content}'";
        _logger.LogWarning(log_message);

        throw new ApiException(response.StatusCode, response.ReasonPhrase, exception_model);
    }

    /// <summary>
    /// Builds a multipart body with a "meta" part holding the record as JSON and a "file" part
    /// holding the stream; the stream is read when the content is sent, so it must stay open until
    /// the post completes.
    /// </summary>
    internal MultipartFormDataContent PrepareUpload(Models.Create.Record request, Stream stream, string? mime_type = null, string? file_name = null)
    {
        var json_content = new StringContent(JsonConvert.SerializeObject(request, _serialiserSettings));
        json_content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        var file_content = new StreamContent(stream);
        file_content.Headers.ContentType = new MediaTypeHeaderValue(mime_type);

        var form_data = new MultipartFormDataContent
        {
            { json_content, "meta" }
        };
        // With no file name given, the record's Summary is used as the part's file name.
        form_data.Add(file_content, "file", file_name ?? request.Summary);

        // MultipartFormDataContent writes the boundary parameter in quotes; removing them makes
        // the Content-Type header carry it unquoted.
        var mime_part_header = form_data.Headers.ContentType!.Parameters.First(i => i.Name == "boundary");
        mime_part_header.Value = mime_part_header.Value!.Replace("\"", "");

        return form_data;
    }
    
    /// <summary>
    /// Picks the row limit as text: a positive argument wins, then a positive default, else an
    /// empty string. For example GetLimit(10) gives "10", GetLimit(0) with a default of 50 gives
    /// "50", and both zero give "", which BuildUrlPath then omits.
    /// </summary>
    private string GetLimit(int max_results = 0)
    {
        if (max_results > 0)
            return max_results.ToString();

        if (_maxResults > 0)
            return _maxResults.ToString();

        return "";
    }

    /// <summary>
    /// Appends a query string of the pairs whose values are non-empty (or all pairs when
    /// include_empty_values is true); only values are escaped, keys go in as written. Example:
    /// "users" with searchtext "a b", rowstart "" and rowcount "25" becomes
    /// "users?searchtext=a%20b&amp;rowcount=25", and when every value is empty the path comes back
    /// unchanged.
    /// </summary>
    private static string BuildUrlPath(string path, Dictionary<string, string> query_params, bool include_empty_values = false)
    {
        var non_empty_pairs = query_params.Where(kvp => include_empty_values || !string.IsNullOrEmpty(kvp.Value));
        if (non_empty_pairs.Any())
        {
            var query_string = non_empty_pairs.Select(kvp => kvp.Key + "=" + Uri.EscapeDataString(kvp.Value));
            path += "?" + string.Join("&", query_string);
        }

        return path;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    public void Disconnect()
    {
    }

    /// <summary>
    /// Fetches the "hello" endpoint as plain text, returning the response body as the result value.
    /// </summary>
    public Task<ClientResult<string>> HelloAsync(CancellationToken cancellation_token = default)
    {
        return ClientCall(async () => ClientResult<string>.Ok(await GetTextAsync("hello", cancellation_token).ConfigureAwait(false)));
    }

    /// <summary>
    /// rowstart is always empty, so BuildUrlPath leaves it out and the request carries only the
    /// search text and, when set, the row count.
    /// </summary>
    public Task<ClientResult<List<User>>> SearchUsersAsync(string query = "", int max_results = 0, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var limit = GetLimit(max_results);
            var query_params = new Dictionary<string, string>
            {
                { "searchtext", query },
                { "rowstart", "" },
                { "rowcount", limit }
            };
            // The response is copied into a new list; a null response body would make Cast throw,
            // which ClientCall turns into an Error result.
            return ClientResult<List<User>>.Ok(new List<User>((await GetAsync<List<User>>(BuildUrlPath("users", query_params), cancellation_token).ConfigureAwait(false)).Cast<User>()));
        });
    }

    public Task<ClientResult<User>> GetUserAsync(string user_id, CancellationToken cancellation_token = default)
    {
        // The id is concatenated into the path unescaped, so it must already be a valid path
        // segment; characters such as "/" or "?" would change the request.
        return ClientCall(async () => ClientResult<User>.Ok(await GetAsync<User>("users/userid/" + user_id, cancellation_token).ConfigureAwait(false)));
    }

    public Task<ClientResult<User>> GetUserByEmailAsync(string email_address, CancellationToken cancellation_token = default)
    {
        // The address is placed in the path unescaped, with the same rule as the user id lookup.
        return ClientCall(async () => ClientResult<User>.Ok(await GetAsync<User>("users/emailadd/" + email_address, cancellation_token).ConfigureAwait(false)));
    }

    /// <summary>
    /// Follows the same query shape as SearchUsersAsync against the "groups" endpoint.
    /// </summary>
    public Task<ClientResult<List<Group>>> GetGroupsAsync(string query = "", int max_results = 0, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var limit = GetLimit(max_results);
            var args = new Dictionary<string, string>
            {
                { "searchtext", query },
                { "rowstart", "" },
                { "rowcount", limit }
            };
            return ClientResult<List<Group>>.Ok(new List<Group>((await GetAsync<List<Group>>(BuildUrlPath("groups", args), cancellation_token).ConfigureAwait(false)).Cast<Group>()));
        });
    }

    public Task<ClientResult<List<string>>> GetGroupsMembersEmailsAsync(string group_id, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // The group id is concatenated into the path as given and the response is returned as
            // a list of addresses.
            return ClientResult<List<string>>.Ok(await GetAsync<List<string>>("groups/" + group_id + "/memberemails", cancellation_token).ConfigureAwait(false));
        });
    }

    /// <summary>
    /// Same searchtext, rowstart and rowcount shape as the user and group searches, against
    /// "roles".
    /// </summary>
    public Task<ClientResult<List<Role>>> GetRolesAsync(string query = "", int max_results = 0, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var limit = GetLimit(max_results);
            var args = new Dictionary<string, string>
            {
                { "searchtext", query },
                { "rowstart", "" },
                { "rowcount", limit }
            };
            return ClientResult<List<Role>>.Ok(new List<Role>((await GetAsync<List<Role>>(BuildUrlPath("roles", args), cancellation_token).ConfigureAwait(false)).Cast<Role>()));
        });
    }

    public Task<ClientResult<Role>> GetRoleByIdAsync(string role_id, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () => { return ClientResult<Role>.Ok(await GetAsync<Role>("roles/" + role_id, cancellation_token).ConfigureAwait(false)); });
    }

    /// <summary>
    /// Unlike the other searches this endpoint takes "query", "rolefilter" and "maxresult" and has
    /// no row start, so an empty role filter or limit is simply omitted.
    /// </summary>
    public Task<ClientResult<List<Security>>> GetSecuritiesAsync(string query, string role_filter = "", int max_results = 0, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var limit = GetLimit(max_results);
            var args = new Dictionary<string, string>
            {
                { "query", query },
                { "rolefilter", role_filter },
                { "maxresult", limit }
            };
            return ClientResult<List<Security>>.Ok(new List<Security>((await GetAsync<List<Security>>(BuildUrlPath("security", args), cancellation_token).ConfigureAwait(false))!.Cast<Security>()));
        });
    }

    /// <summary>
    /// Each of the three filters is sent only when non-empty, so calling with all defaults returns
    /// the unfiltered parameter list up to the limit.
    /// </summary>
    public Task<ClientResult<List<Parameter>>> GetParametersAsync(string group_code = "", string param_code = "", string search_desc = "", int max_results = 0, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var limit = GetLimit(max_results);
            var args = new Dictionary<string, string>
            {
                { "groupcode", group_code },
                { "paramcode", param_code },
                { "searchdesc", search_desc },
                { "rowstart", "" },
                { "rowcount", limit }
            };
            return ClientResult<List<Parameter>>.Ok(new List<Parameter>((await GetAsync<List<Parameter>>(BuildUrlPath("params", args), cancellation_token).ConfigureAwait(false)).Cast<Parameter>()));
        });
    }

    /// <summary>
    /// Fixed lookup endpoints under "params/" need no arguments and return the service's lists as
    /// received.
    /// </summary>
    public Task<ClientResult<AltusEcmDictionary>> GetDocumentTypesAsync(CancellationToken cancellation_token = default)
    {
        return ClientCall(async () => ClientResult<AltusEcmDictionary>.Ok(await GetAsync<AltusEcmDictionary>("params/doctype", cancellation_token).ConfigureAwait(false)));
    }

    public Task<ClientResult<List<string>>> GetSummariesAsync(CancellationToken cancellation_token = default)
    {
        return ClientCall(async () => { return ClientResult<List<string>>.Ok(await GetAsync<List<string>>("params/summary", cancellation_token).ConfigureAwait(false)); });
    }

    public Task<ClientResult<AltusEcmDictionary>> GetDocumentStatusesAsync(CancellationToken cancellation_token = default)
    {
        return ClientCall(async () => { return ClientResult<AltusEcmDictionary>.Ok(await GetAsync<AltusEcmDictionary>("params/docstatus", cancellation_token).ConfigureAwait(false)); });
    }

    public Task<ClientResult<AltusEcmDictionary>> GetContentTypesAsync(CancellationToken cancellation_token = default)
    {
        return ClientCall(async () => { return ClientResult<AltusEcmDictionary>.Ok(await GetAsync<AltusEcmDictionary>("params/contenttype", cancellation_token).ConfigureAwait(false)); });
    }

    /// <summary>
    /// activeonly is the bool's ToString, "True" or "False", so it is never empty and is always
    /// sent, unlike the other parameters.
    /// </summary>
    public Task<ClientResult<List<Folder>>> SearchFoldersAsync(string search_term = "", bool active_only = true, int max_results = 0, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var limit = GetLimit(max_results);
            var query_params = new Dictionary<string, string>
            {
                { "searchstring", search_term },
                { "activeonly", $"{active_only}" },
                { "rowstart", "" },
                { "rowcount", limit }
            };
            return ClientResult<List<Folder>>.Ok(new List<Folder>((await GetAsync<List<Folder>>(BuildUrlPath("folders", query_params), cancellation_token).ConfigureAwait(false)).Cast<Folder>()));
        });
    }
    
    /// <summary>
    /// An empty parent id is dropped from the query, giving a plain "folders/hierarchy" request.
    /// </summary>
    public Task<ClientResult<List<Folder>>> GetFoldersAsync(string parent_id = "", CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var query_params = new Dictionary<string, string>
            {
                { "parentrecid", parent_id }
            };
            return ClientResult<List<Folder>>.Ok(new List<Folder>((await GetAsync<List<Folder>>(BuildUrlPath("folders/hierarchy", query_params), cancellation_token).ConfigureAwait(false)).Cast<Folder>()));
        });
    }

    public Task<ClientResult<Folder>> GetFolderAsync(string folder_id, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () => { return ClientResult<Folder>.Ok(await GetAsync<Folder>("folders/folderid/" + folder_id, cancellation_token).ConfigureAwait(false)); });
    }

    /// <summary>
    /// Uses the same "folders/hierarchy" endpoint as GetFoldersAsync but with the filter and row
    /// parameters instead of a parent id.
    /// </summary>
    public Task<ClientResult<List<Folder>>> GetUserFavouriteFoldersAsync(string folder_number = "", string folder_name = "", string keywords = "", int max_results = 0, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var limit = GetLimit(max_results);
            var query_params = new Dictionary<string, string>
            {
                { "filterfolderno", folder_number },
                { "filterfoldername", folder_name },
                { "filterkeyword", keywords },
                { "rowstart", "" },
                { "rowcount", limit }
            };
            return ClientResult<List<Folder>>.Ok(new List<Folder>((await GetAsync<List<Folder>>(BuildUrlPath("folders/hierarchy", query_params), cancellation_token).ConfigureAwait(false)).Cast<Folder>()));
        });
    }

    public Task<ClientResult<List<Folder>>> SearchUserFavouriteFoldersAsync(string search_term = "", int max_results = 0, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var limit = GetLimit(max_results);
            var query_params = new Dictionary<string, string>
            {
                { "searchstring", search_term },
                { "rowstart", "" },
                { "rowcount", limit }
            };
            return ClientResult<List<Folder>>.Ok(new List<Folder>((await GetAsync<List<Folder>>(BuildUrlPath("folders/fav-search", query_params), cancellation_token).ConfigureAwait(false)).Cast<Folder>()));
        });
    }

    /// <summary>
    /// Keywords go into the path unescaped; with the empty default the request is
    /// "folders/keywords/".
    /// </summary>
    public Task<ClientResult<List<Folder>>> SearchFoldersByKeywordsAsync(string keywords = "", CancellationToken cancellation_token = default)
    {
        return ClientCall(async () => { return ClientResult<List<Folder>>.Ok(new List<Folder>((await GetAsync<List<Folder>>("folders/keywords/" + keywords, cancellation_token).ConfigureAwait(false)).Cast<Folder>())); });
    }

    /// <summary>
    /// Record search against "docs" with the same searchstring and row parameters as the folder
    /// searches.
    /// </summary>
    public Task<ClientResult<List<Record>>> SearchRecordsAsync(string search_term = "", int max_results = 0, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var limit = GetLimit(max_results);
            var query_params = new Dictionary<string, string>
            {
                { "searchstring", search_term },
                { "rowstart", "" },
                { "rowcount", limit }
            };
            return ClientResult<List<Record>>.Ok(new List<Record>((await GetAsync<List<Record>>(BuildUrlPath("docs", query_params), cancellation_token).ConfigureAwait(false)).Cast<Record>()));
        });
    }
    
    public Task<ClientResult<Record>> GetRecordAsync(string record_id, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () => { return ClientResult<Record>.Ok(await GetAsync<Record>("docs/" + record_id, cancellation_token).ConfigureAwait(false)); });
    }

    /// <summary>
    /// Each attachment is stamped with the record id it was fetched for, because the attachment
    /// download below builds its URL from ParentRecId.
    /// </summary>
    public Task<ClientResult<List<Attachment>>> GetAttachmentsAsync(string record_id, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var attachments = await GetAsync<List<Attachment>>("docs/" + record_id + "/attachments", cancellation_token).ConfigureAwait(false);
            foreach (var attachment in attachments)
                attachment.ParentRecId = record_id;

            return ClientResult<List<Attachment>>.Ok(new List<Attachment>(attachments.Cast<Attachment>()));
        });
    }

    /// <summary>
    /// Looks the record up by id, returns a failed lookup unchanged as a string-typed result, and
    /// otherwise hands the record to the Record overload; each step runs in its own ClientCall.
    /// </summary>
    public Task<ClientResult<string>> DownloadFileAsync(string file_id, string output_directory, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var rec = await GetRecordAsync(file_id, cancellation_token).ConfigureAwait(false);
            return rec.Success == false ?
                rec.AsType<string>() :
                await DownloadFileAsync(rec.Value!, output_directory, cancellation_token).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Only the first attachment is downloaded; a record with none yields an Error result rather
    /// than an empty path.
    /// </summary>
    public Task<ClientResult<string>> DownloadFileAsync(Record record, string output_directory, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var attachments = await GetAttachmentsAsync(record.RecId, cancellation_token).ConfigureAwait(false);
            if (!attachments.Success)
            {
                return attachments.AsType<string>();
            }
            if (!attachments.Value!.Any())
            {
                return ClientResult<string>.Error("No Attachments Found");
            }
            var attachment = attachments.Value!.First();

            return await DownloadFileAsync(attachment, output_directory, cancellation_token).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Writes one attachment into output_directory and returns the full path. Example: Name
    /// "report.final.pdf" gives the base name "report.final"; the extension comes from the MIME
    /// type mapping, or else from the name, and any leading dot is trimmed, giving
    /// "report.final.pdf". A name with no extension and an unmapped type ends in a bare ".".
    /// </summary>
    public Task<ClientResult<string>> DownloadFileAsync(Attachment attachment, string output_directory, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var filename = Path.GetFileNameWithoutExtension(attachment.Name) ?? "Import File";
            var extension = MimeTypeMapper.Instance.QueryExtension(attachment.MimeType) ?? Path.GetExtension(attachment.Name) ?? "";
            var file_path = Path.Combine(output_directory, filename + "." + extension.TrimStart('.'));

            // FileMode.Create overwrites an existing file of the same name; if the copy fails, the
            // partly written file is left on disk and the error comes back as a result.
            using (var file_stream = new FileStream(file_path, FileMode.Create, FileAccess.ReadWrite))
            {
                // The URL is docs/{ParentRecId}/attachments/{ServerPath}, so an attachment not
                // obtained through GetAttachmentsAsync needs ParentRecId set by the caller.
                using var http_stream = await GetStreamAsync("docs/" + attachment.ParentRecId + "/attachments/" + attachment.ServerPath, cancellation_token).ConfigureAwait(false);
                await CancellationWrapper(http_stream.CopyToAsync(file_stream), cancellation_token).ConfigureAwait(false);
            }

            return ClientResult<string>.Ok(file_path);
        });
    }

    /// <summary>
    /// Uploads a local file as a new record and returns the id the service reports. The sent file
    /// name joins the Summary, stripped of its extension, with the local file's extension: a local
    /// "scan.PDF" with Summary "Invoice.docx" is sent as "Invoice.PDF", and a null Summary gives
    /// ".PDF". The MIME type is looked up from that same extension.
    /// </summary>
    public Task<ClientResult<string>> UploadFileAsync(string file_path, Models.Create.Record? record = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            record ??= new Models.Create.Record();
            var extension = Path.GetExtension(file_path).TrimStart('.');
            var file_name = Path.GetFileNameWithoutExtension(record.Summary ?? "") + "." + extension;
            var mime_type = MimeTypeMapper.Instance.QueryMimeType(extension);

            using var file_stream = new FileStream(file_path, FileMode.Open, FileAccess.Read);
            var upload = PrepareUpload(record, file_stream, mime_type, file_name);
            var response = await PostAsync<PostResponse>("docs", upload, cancellation_token).ConfigureAwait(false);

            // The response messages are keyed by Parameter, so a duplicate or null parameter makes
            // ToDictionary throw and the call ends as an Error result; a success needs a
            // "documentId" entry.
            if (response.Messages.ToDictionary(k => k.Parameter, v => v.Message).TryGetValue("documentId", out string value))
            {
                return ClientResult<string>.Ok(value);
            }

            return ClientResult<string>.Error("Upload returned no id");
        });
    }
}
